/*
 * Tests the statistics and leaderboard components. GlobalManager counts kills and hosted games and
 * reports achievements, and each unlock is confirmed by finding the matching
 * "Social.ReportProgress <key> 100" line in the host log. Stats() gives each test an empty prefs
 * store, no current weapon and a fresh manager. The leaderboard test sends its web requests
 * through a local server set as http_proxy, and the master-client test runs the server clock
 * across its wrap.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StatsTests : EngineTest
{
    static GlobalManager Stats()
    {
        PlayerPrefs.DeleteAll();
        // An empty weapon name keeps the early kills off any weapon-specific streak.
        WeaponManager.currentPlayerWeaponName = string.Empty;
        return Make("Global").AddComponent<GlobalManager>();
    }

    static bool Reported(string key) => Host.Log.Contains("Social.ReportProgress " + key + " 100");

    [Fact]
    public void KillsAndStreaksUnlockAchievements()
    {
        GlobalManager stats = Stats();
        // Nine kills unlock first blood but not the 10-kill achievement. The tenth kill unlocks
        // it, and the running total is saved under "TotalKills".
        for (int i = 0; i < 9; i++) stats.OnKill();
        Assert.True(Reported("ACHIEVEMENT_KEY_FIRST_BLOOD"));
        Assert.False(Reported("ACHIEVEMENT_KEY_10_KILLS"));
        stats.OnKill();
        Assert.True(Reported("ACHIEVEMENT_KEY_10_KILLS"));
        Assert.Equal(10, PlayerPrefs.GetInt("TotalKills"));

        // A new game clears the pistol streak.
        WeaponManager.currentPlayerWeaponName = "Deagle";
        // Four pistol kills are followed by a new game, so the next kill makes a streak of one
        // rather than five and nothing unlocks. Four more kills bring the streak to five, which
        // unlocks the achievement.
        for (int i = 0; i < 4; i++) stats.OnKill();
        stats.OnJoinGame();
        stats.OnKill();
        Assert.False(Reported("ACHIEVEMENT_KEY_CLASSIC_SHOOTER"));
        for (int i = 0; i < 4; i++) stats.OnKill();
        Assert.True(Reported("ACHIEVEMENT_KEY_CLASSIC_SHOOTER"));

        // Three hosted games unlock the host achievement.
        for (int i = 0; i < 3; i++) stats.OnHostGame();
        Assert.True(Reported("ACHIEVEMENT_KEY_HOST"));
    }

    [Fact]
    public void SignInSavesAndLoadsWithoutLoweringCounts()
    {
        GlobalManager stats = Stats();
        stats.TotalKills = 12;
        stats.HostGames = 2;
        stats.SaveData();
        stats.TotalKills = 20;
        // LoadData(true) leaves the in-memory 20 untouched and does not mark the statistics as
        // loaded.
        stats.LoadData(true);
        Assert.Equal(20, stats.TotalKills);
        Assert.False(stats.statisticsLoaded);

        // Starting the sign-in coroutine zeroes the count at once, before its first yield, and 0.2
        // s later the player is logged in.
        stats.StartCoroutine(stats.RequestRegisterData("Ana", false, false, false, true));
        Assert.Equal(0, stats.TotalKills);
        Host.Run(0.2f);
        Assert.True(stats.isLoggedIn);
        Assert.Equal("Ana", stats.PlayerName);

        // The full load restores the saved 12 kills and 2 hosted games. Because 12 is at least 10,
        // the 10-kill achievement is reported again.
        stats.LoadData(false);
        Assert.Equal((12, 2), (stats.TotalKills, stats.HostGames));
        Assert.True(stats.statisticsLoaded);
        Assert.True(Reported("ACHIEVEMENT_KEY_10_KILLS"));

        stats.LogOut();
        Assert.False(stats.isLoggedIn);
        Assert.Equal((0, string.Empty), (stats.TotalKills, stats.PlayerName));
    }

    [Fact]
    public void LeaderboardRegistersSubmitsAndListsThenShowsErrors()
    {
        using LeaderboardServer server = new LeaderboardServer(0);
        // The proxy address uses whichever port server.Port reports.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        Stats().TotalKills = 7;
        LeaderboardManager board = Make("Leaderboard").AddComponent<LeaderboardManager>();
        board.blackGUISkin = new GUISkin();
        Host.Frame();
        void Register(string username, string password)
        {
            board.ShowLeaderboard();
            Host.Type("Username", username);
            Host.Type("Password", password);
            Host.Click("Register");
            Host.Frame();
        }

        // The "!" is dropped from the registered name, and the score shown is the 7 kills set
        // above. Up to 300 s are allowed for the request to come back.
        Register("ana!", "secret");
        Assert.True(Host.RunUntil(() => Host.Shows("Rank: 1"), 300f));
        Assert.True(Host.Shows("User: ana"));
        Assert.True(Host.Shows("Score: 7"));
        Assert.Equal("ana", PlayerPrefs.GetString("LeaderboardsUsername"));

        // The same name again: the server's sentence shows, then the form comes back after 5 s.
        PlayerPrefs.DeleteAll();
        Register("ana", "other");
        Assert.True(Host.RunUntil(() => Host.Shows("The username ana is already taken."), 300f));
        // At 4.8 s after the error the form is still hidden, and by 5.1 s it is back.
        Host.Run(4.8f);
        Assert.False(Host.Shows("Username"));
        Host.Run(0.3f);
        Assert.True(Host.Shows("Username"));
    }

    [Fact]
    public void StaleMasterClientIsReplacedByTheFreshPlayerWithTheLowestId()
    {
        Room room = new Room("Room");
        PhotonPlayer master = room.Join();
        PhotonNetwork.JoinRoom(room);
        PhotonPlayer other = room.Join();
        Make("Network").AddComponent<MasterClientManager>();

        // Just past the wrap of the server time, a master 20 s behind is kept; 60 s behind is stale.
        PhotonNetwork.serverClockStart = uint.MaxValue - 5000L;
        Host.Frames(300);
        master.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "MasterClientManagerTime", PhotonNetwork.time + 4294967.296 - 20.0 } });
        other.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "MasterClientManagerTime", PhotonNetwork.time } });
        Host.Run(12f);
        Assert.Same(master, PhotonNetwork.masterClient);

        master.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "MasterClientManagerTime", PhotonNetwork.time - 60.0 } });
        other.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "MasterClientManagerTime", PhotonNetwork.time } });
        Host.Run(12f);
        // A stamp 60 s behind is stale, so the role passes to the local player, which has a fresh
        // stamp and the lower id.
        Assert.Same(PhotonNetwork.player, PhotonNetwork.masterClient);
        PhotonNetwork.Disconnect();
    }
}
