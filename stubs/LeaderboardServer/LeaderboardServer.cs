// Stand-in for the game's leaderboard server (not that server): a small HTTP server on 127.0.0.1
// that answers the three pages LeaderboardManager posts to, in the forms it parses, keeping the
// registered players and their scores while it runs. The game reaches it as its HTTP proxy
// (http_proxy=http://127.0.0.1:PORT), so the URLs in the game stay as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class LeaderboardServer : IDisposable
{
    sealed class Entry
    {
        public string password;
        public int score;
        public int gamesWon;
        public int kills;
    }

    readonly TcpListener listener;
    readonly Dictionary<string, Entry> players = new Dictionary<string, Entry>();

    /// <summary>
    /// Listens on 127.0.0.1 at the port; 0 takes a free one.
    /// </summary>
    public LeaderboardServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(AcceptLoop);
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public void Dispose() => listener.Stop();

    async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            // The request line and headers, then a body of Content-Length bytes.
            List<byte> head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0) return;
                head.Add((byte)b);
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
            string target = lines[0].Split(' ')[1];
            string length = lines.FirstOrDefault(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
            byte[] body = new byte[length == null ? 0 : int.Parse(length.Substring(15).Trim())];
            for (int read = 0; read < body.Length;)
            {
                int n = stream.Read(body, read, body.Length - read);
                if (n <= 0) return;
                read += n;
            }

            Dictionary<string, string> form = Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('='))
                .ToDictionary(kv => WebUtility.UrlDecode(kv[0]), kv => kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty);
            string page = target.Substring(target.LastIndexOf('/') + 1);
            string answer;
            lock (players)
            {
                answer = Answer(page, form);
            }

            byte[] content = Encoding.UTF8.GetBytes(answer ?? "Not found");
            string status = answer == null ? "404 Not Found" : "200 OK";
            byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(response, 0, response.Length);
            stream.Write(content, 0, content.Length);
        }
    }

    static string Field(Dictionary<string, string> form, string name) => form.TryGetValue(name, out string value) ? value : string.Empty;

    static int Number(Dictionary<string, string> form, string name) => int.TryParse(Field(form, name), out int value) ? value : 0;

    string Answer(string page, Dictionary<string, string> form)
    {
        string username = Field(form, "username");
        switch (page)
        {
            case "register.php":
                if (username.Length == 0) return "A username is needed.";
                if (players.ContainsKey(username)) return "The username " + username + " is already taken.";
                players[username] = new Entry { password = Field(form, "password") };
                return "Done";
            case "submit_ms2.php":
                if (!players.TryGetValue(username, out Entry entry)) return "There is no player named " + username + ".";
                if (entry.password != Field(form, "password")) return "The password is wrong.";
                entry.score = Number(form, "score");
                entry.gamesWon = Number(form, "games_won");
                entry.kills = Number(form, "kills");
                return "Correct";
            case "getleaderboard_ms2.php":
                return string.Concat(players.OrderByDescending(p => p.Value.score)
                    .Select(p => p.Key + " " + p.Value.score + " " + p.Value.gamesWon + " " + p.Value.kills + " "));
            default:
                return null;
        }
    }

    public static void Main(string[] args)
    {
        using LeaderboardServer server = new LeaderboardServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("Leaderboard server on 127.0.0.1:" + server.Port + "; start the game with http_proxy=http://127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
