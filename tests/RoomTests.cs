/*
 * Drives a whole room scene through the test host: clicks, key presses and simulated time go in,
 * and the assertions read back scores, menus, on-screen text and log lines. Kill raises the same
 * player-dead event the game uses, so deaths can be scripted without any shooting. Each test
 * builds its own scene from a mode name and a number, which the timer checks in the first test
 * show to be the round length in seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomTests : EngineTest
{
    /// <summary>
    /// The victim goes in strParam1 and the killer in strParam2. The event is sent at once, and the
    /// following Host.Frame lets the scores and HUD pick it up.
    /// </summary>
    static void Kill(string victim, string killer)
    {
        EventsManager.SendEvent(new GameEventArgs(eEventType.PLAYER_DEAD) { strParam1 = victim, strParam2 = killer });
    }

    [Fact]
    public void RoundRunsFromJoinToTheWinnerAndRestarts()
    {
        // Clears saved prefs so that kill totals from earlier runs cannot change the TotalKills
        // check below.
        PlayerPrefs.DeleteAll();
        RoomScene scene = RoomScene.Build("TDM", 10);
        GameManager game = scene.gameManager;
        Host.Frame();
        // Before joining, the pause menu is up and the local player sits with the spectators,
        // while each bot already has a team.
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

        // Once joined, Escape brings the pause menu back and hides it again.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(scene.menu.isPaused && Host.Shows("Resume"));
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(scene.menu.isPaused || Host.Shows("Resume"));

        // The room woke at 0.02 s; at 3.10 s, 6.92 s are left, shown rounded up.
        Host.Run(3f);
        Assert.True(Host.Shows("00:07"));

        // Two deaths, one on each side. The test expects both to count toward Team1Score, and only
        // the player's own kill to reach the saved total.
        Kill("Bot 2", "Player");
        Kill("Player", "Bot 1");
        Host.Frame();
        Assert.Equal((2, 0), (game.Team1Score, game.Team2Score));
        Assert.Equal((1, 1, 1), (game.myPlayer.kills, game.myPlayer.deaths, game.players[2].deaths));
        Assert.Equal(1, GlobalManager.Instance.TotalKills);

        // The win banner must appear before the rest of the 10 s round runs out. Within the next
        // 5.5 s the round restarts, which resets scores and counters and logs the game-over line
        // with the player's one kill and one death.
        Assert.True(Host.RunUntil(() => Host.Shows("Team A Won... Restarting"), 8f));
        Host.Run(5.5f);
        Assert.Equal((0, 0, 0), (game.Team1Score, game.myPlayer.kills, game.players[2].deaths));
        Assert.False(Host.Shows("Team A Won... Restarting"));
        Assert.Contains(Host.Log, line => line.Contains("SpGameOver") && line.EndsWith("win=True, kills=1, deaths=1"));
        // Either reading is accepted, because the fresh timer may already have passed a whole
        // second by this frame.
        Assert.True(Host.Shows("00:10") || Host.Shows("00:09"));
    }

    [Fact]
    public void BotsSeeThePlayerButNotThroughAWallAndTheirBulletsNameThemAndHitTheOtherBot()
    {
        RoomScene scene = RoomScene.Build("TDM", 60);
        Host.Click("Join");
        Host.Frame();
        AIController bot = scene.bots[0];
        AIController other = scene.bots[1];
        GameObject player = scene.gameManager.myPlayer.shooter;
        // At six units behind the player along z with nothing in between, the ray must reach. The
        // wall then stands halfway, three units out, and must block it.
        bot.transform.position = player.transform.position + new Vector3(0f, 0f, -6f);
        Assert.True(bot.TestRayToObject(player));
        Box("Wall", player.transform.position + new Vector3(0f, 0f, -3f), new Vector3(3f, 3f, 0.5f));
        Assert.False(bot.TestRayToObject(player));

        // The recorder collects the damage messages the other bot receives. Two frames give the
        // shot time to land, and exactly one hit must carry the firing bot's name.
        List<HitBox.HitBoxDamage> damage = other.gameObject.AddComponent<MessageRecorder>().damage;
        bot.transform.position = other.transform.position + new Vector3(0f, 0f, -6f);
        bot.transform.rotation = Quaternion.LookRotation(other.transform.position - bot.transform.position);
        bot.Fire();
        Host.Frames(2);
        Assert.Equal("Bot 1", Assert.Single(damage).shooterName);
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
        // Bot 2 has two kills and nobody else has any, so it leads. Kills made by bots add nothing
        // to either team score or to the player's saved total.
        Assert.True(Host.Shows("Leading Player: Bot 2"));
        Assert.Equal((0, 0), (scene.gameManager.Team1Score, scene.gameManager.Team2Score));
        Assert.Equal(0, GlobalManager.Instance.TotalKills);
    }

    [Fact]
    public void PauseMenuSetsSoundAndSensitivityAndDisconnectingOrLeavingLoadsTheMainMenu()
    {
        RoomScene scene = RoomScene.Build("TDM", 60);
        // Clicking the button labelled "Sound On" sets the listener volume to 0.
        Host.Click("Sound On");
        Host.Frame();
        Assert.Equal(0f, AudioListener.volume);
        Host.Slide("Camera sensitivity", 1.5f);
        Host.Frame();
        Assert.Equal(1.5f, GameInput.Instance.rotateSensitivity);
        // The slider value goes both to the live input setting and to the "Sensibility" pref.
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("Sensibility"));

        // A room is joined first so that there is a session to drop. About a second after the
        // disconnect, the main menu is loaded and the room's menu object is gone.
        PhotonNetwork.JoinRoom(new Room("Room"));
        PhotonNetwork.Disconnect();
        Assert.Contains("Disconnected from Photon", Host.Log);
        Host.Run(1.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(scene.menu == null);

        scene = RoomScene.Build("TDM", 60);
        // After Leave Room the menu is still there on the first frame, and it is removed within
        // 1.1 s.
        Host.Click("Leave Room");
        Host.Frame();
        Assert.True(scene.menu != null);
        Host.Run(1.1f);
        Assert.True(scene.menu == null);
    }
}
