// Stand-in for the Unity engine (not the engine itself): time, logging, level loading, the screen,
// PlayerPrefs kept in a file, and WWW doing a real HTTP POST (System.Net.Http, which follows the
// http_proxy setting).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double unscaledNow;

        public static float time => (float)now;
        public static float unscaledTime => (float)unscaledNow;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledNow += dt;
            now += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            now = unscaledNow = 0d;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(string.Empty, message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        /// <summary>
        /// Draws nothing here; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(string kind, object message)
        {
            string line = kind + message;
            Host.log.Add(line);
            Console.WriteLine(line);
        }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        static string pendingLevel;
        static AsyncOperation pendingOperation;
        static int pendingFrame;

        /// <summary>
        /// Always LinuxPlayer in this stub, whatever the machine; Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// The last level loaded; the stand-in has no scenes, so loading clears the scene.
        /// </summary>
        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static void LoadLevel(string name) => Request(name, null, Time.frameCount);

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            Request(name, operation, Time.frameCount + 1);
            return operation;
        }

        static void Request(string name, AsyncOperation operation, int frame)
        {
            pendingLevel = name;
            pendingOperation = operation;
            pendingFrame = frame;
        }

        internal static void FinishLoading()
        {
            if (pendingLevel == null || Time.frameCount < pendingFrame) return;
            Scene.Clear(false);
            loadedLevelName = pendingLevel;
            if (pendingOperation != null) pendingOperation.isDone = true;
            pendingLevel = null;
            Debug.Log("Loaded level " + loadedLevelName);
        }

        internal static void Reset()
        {
            pendingLevel = null;
            loadedLevelName = string.Empty;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 800;
        /// <summary>
        /// A fixed 96 here; Unity reports the display's own dpi, or 0 when it is unknown.
        /// </summary>
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }

        /// <summary>
        /// A fixed list here, built anew on each read; Unity lists the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 },
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1280, height = 800 },
            new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 }
        };

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class QualitySettings
    {
        static int level = 3;

        /// <summary>
        /// Fixed names here; Unity returns the levels set up in the project's quality settings.
        /// </summary>
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() => level;
        /// <summary>
        /// applyExpensiveChanges is ignored here, while Unity uses it to decide whether costly
        /// changes such as anti-aliasing are applied.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }

    /// <summary>
    /// Kept in a JSON file (PLAYERPREFS_FILE, else PlayerPrefs.json beside the program); every change
    /// is written at once, so values survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        /// <summary>
        /// Drops what is held in memory; the next read comes from the file, as after a restart.
        /// </summary>
        internal static void Forget() => values = null;

        static string Get(string key, char type) => Values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;

        static void Set(string key, char type, string value)
        {
            Values[key] = type + ":" + value;
            // Unity writes PlayerPrefs to disk only on Save and when the application quits; here
            // every change goes to the file at once.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f') is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// POSTs the form's fields, url-encoded, when it is made; a coroutine can yield it until isDone.
    /// </summary>
    public class WWW
    {
        static HttpClient client;
        readonly Task request;

        public WWW(string url, WWWForm form)
        {
            // The 10-second timeout belongs to this stub; Unity's WWW has none.
            client ??= new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            request = Send(url, form);
        }

        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public bool isDone => request.IsCompleted;

        async Task Send(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
