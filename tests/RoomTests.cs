using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomTests : EngineTest
{
    static void Kill(string victim, string killer)
    {
        EventsManager.SendEvent(new GameEventArgs(eEventType.PLAYER_DEAD) { strParam1 = victim, strParam2 = killer });
    }

    [Fact]
    public void RoundRunsFromJoinToTheWinnerAndRestarts()
    {
        PlayerPrefs.DeleteAll();
        RoomScene scene = RoomScene.Build("TDM", 10);
        GameManager game = scene.gameManager;
        Host.Frame();
        Assert.True(scene.menu.isPaused);
        Assert.Equal(new[] { "Player", "Bot 1", "Bot 2" }, game.players.Select(p => p.name));
        Assert.Equal(new[] { "Spectators", "Team A", "Team B" }, game.players.Select(p => p.teamName));

        // Teams are even, so Join puts the player on the first.
        Host.Click("Join");
        Host.Frame();
        Assert.False(scene.menu.isPaused);
        Assert.Equal("Team A", game.myPlayer.teamName);
        Assert.Equal("Player", game.myPlayer.shooter.name);
        Assert.Equal(new Vector3(-4f, 1f, 0f), game.myPlayer.shooter.transform.position);
        Assert.Equal("Deagle", WeaponManager.currentPlayerWeaponName);

        // The room woke at 0.02 s; at 3.06 s, 6.96 s are left, shown rounded up.
        Host.Run(3f);
        Assert.True(Host.Shows("00:07"));

        Kill("Bot 2", "Player");
        Host.Frame();
        Assert.Equal((1, 0), (game.Team1Score, game.Team2Score));
        Assert.Equal((1, 1), (game.myPlayer.kills, game.players[2].deaths));
        Assert.Equal(1, GlobalManager.Instance.TotalKills);

        Assert.True(Host.RunUntil(() => Host.Shows("Team A Won... Restarting"), 8f));
        Host.Run(5.5f);
        Assert.Equal((0, 0, 0), (game.Team1Score, game.myPlayer.kills, game.players[2].deaths));
        Assert.False(Host.Shows("Team A Won... Restarting"));
        Assert.Contains(Host.Log, line => line.Contains("SpGameOver") && line.Contains("win=True"));
        Assert.True(Host.Shows("00:10") || Host.Shows("00:09"));
    }

    [Fact]
    public void DeathmatchLeaderIsTheTopKillerAndBotKillsScoreNoTeam()
    {
        RoomScene scene = RoomScene.Build("DM", 60);
        Host.Click("Join");
        Host.Frame();
        Assert.Equal(new[] { "Team A", "Team A", "Team A" }, scene.gameManager.players.Select(p => p.teamName));

        Kill("Player", "Bot 2");
        Kill("Bot 1", "Bot 2");
        Host.Frame();
        Assert.True(Host.Shows("Leading Player: Bot 2"));
        Assert.Equal((0, 0), (scene.gameManager.Team1Score, scene.gameManager.Team2Score));
        Assert.Equal(0, GlobalManager.Instance.TotalKills);
    }

    [Fact]
    public void PauseMenuSetsSoundAndSensitivityAndDisconnectingOrLeavingLoadsTheMainMenu()
    {
        RoomScene scene = RoomScene.Build("TDM", 60);
        Host.Click("Sound On");
        Host.Frame();
        Assert.Equal(0f, AudioListener.volume);
        Host.Slide("Camera sensitivity", 1.5f);
        Host.Frame();
        Assert.Equal(1.5f, GameInput.Instance.rotateSensitivity);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("Sensibility"));

        PhotonNetwork.JoinRoom(new Room("Room"));
        PhotonNetwork.Disconnect();
        Assert.Contains("Disconnected from Photon", Host.Log);
        Host.Run(1.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(scene.menu == null);

        scene = RoomScene.Build("TDM", 60);
        Host.Click("Leave Room");
        Host.Frame();
        Assert.True(scene.menu != null);
        Host.Run(1.1f);
        Assert.True(scene.menu == null);
    }
}

public class StatsTests : EngineTest
{
    static GlobalManager Stats()
    {
        PlayerPrefs.DeleteAll();
        WeaponManager.currentPlayerWeaponName = string.Empty;
        return Make("Global").AddComponent<GlobalManager>();
    }

    static bool Reported(string key) => Host.Log.Contains("Social.ReportProgress " + key + " 100");

    [Fact]
    public void KillsAndStreaksUnlockAchievements()
    {
        GlobalManager stats = Stats();
        for (int i = 0; i < 9; i++) stats.OnKill();
        Assert.True(Reported("ACHIEVEMENT_KEY_FIRST_BLOOD"));
        Assert.False(Reported("ACHIEVEMENT_KEY_10_KILLS"));
        stats.OnKill();
        Assert.True(Reported("ACHIEVEMENT_KEY_10_KILLS"));
        Assert.Equal(10, PlayerPrefs.GetInt("TotalKills"));

        // A new game clears the pistol streak.
        WeaponManager.currentPlayerWeaponName = "Deagle";
        for (int i = 0; i < 4; i++) stats.OnKill();
        stats.OnJoinGame();
        stats.OnKill();
        Assert.False(Reported("ACHIEVEMENT_KEY_CLASSIC_SHOOTER"));
        for (int i = 0; i < 4; i++) stats.OnKill();
        Assert.True(Reported("ACHIEVEMENT_KEY_CLASSIC_SHOOTER"));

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
        stats.LoadData(true);
        Assert.Equal(20, stats.TotalKills);
        Assert.False(stats.statisticsLoaded);

        stats.StartCoroutine(stats.RequestRegisterData("Ana", false, false, false, true));
        Assert.Equal(0, stats.TotalKills);
        Host.Run(0.2f);
        Assert.True(stats.isLoggedIn);
        Assert.Equal("Ana", stats.PlayerName);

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
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        Stats().TotalKills = 7;
        LeaderboardManager board = Make("Leaderboard").AddComponent<LeaderboardManager>();
        board.blackGUISkin = new GUISkin();
        Host.Frame();
        board.ShowLeaderboard();
        Host.Type("Username", "ana!");
        Host.Type("Password", "secret");
        Host.Click("Register");
        Host.Frame();

        Assert.True(Host.RunUntil(() => Host.Shows("Rank: 1"), 300f));
        Assert.True(Host.Shows("User: ana"));
        Assert.True(Host.Shows("Score: 7"));
        Assert.Equal("ana", PlayerPrefs.GetString("LeaderboardsUsername"));

        // The same name again: the server's sentence shows, then the form comes back after 5 s.
        PlayerPrefs.DeleteAll();
        board.ShowLeaderboard();
        Host.Type("Username", "ana");
        Host.Type("Password", "other");
        Host.Click("Register");
        Host.Frame();
        Assert.True(Host.RunUntil(() => Host.Shows("The username ana is already taken."), 300f));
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
        Assert.Same(PhotonNetwork.player, PhotonNetwork.masterClient);
        PhotonNetwork.Disconnect();
    }
}
