using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The singleplayer room's players and scores, beside the RoomSingleplayerMenu that shows them. The
/// player comes first in players, then every bot of the scene.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the menu before the room loads: the round's length in seconds, "DM" or "TDM", and the
    /// room's size.
    /// </summary>
    public static int roundDuration = 300;
    public static string gameMode = "DM";
    public static int maxPlayers = 8;

    public class Player
    {
        public string name;
        public string teamName;
        public int kills;
        public int deaths;
        /// <summary>
        /// The spawned GameObject; null until the player joins.
        /// </summary>
        public GameObject shooter;

        public Player(string _name, string _teamName)
        {
            name = _name;
            teamName = _teamName;
        }
    }

    public List<Player> players = new List<Player>();
    public Player myPlayer;
    public int Team1Score;
    public int Team2Score;

    private RoomSingleplayerMenu menu;

    void Awake()
    {
        menu = GetComponent<RoomSingleplayerMenu>();
        string playerName = PlayerData.GetPlayerName();
        myPlayer = new Player(playerName != string.Empty ? playerName : "Player", "Spectators");
        players.Add(myPlayer);
    }

    void Start()
    {
        // Bots take a team as the menu's Join does: the smaller one in TDM, ties to team 1, and
        // team 1's name in DM.
        foreach (AIController bot in FindObjectsOfType<AIController>())
        {
            string teamName = menu.team_1.teamName;
            if (gameMode == "TDM" && CountTeam(menu.team_1.teamName) > CountTeam(menu.team_2.teamName))
            {
                teamName = menu.team_2.teamName;
            }
            players.Add(new Player(bot.name, teamName));
        }

        EventsManager.Register(OnGameEvent);
    }

    void OnDestroy()
    {
        EventsManager.UnRegister(OnGameEvent);
    }

    int CountTeam(string teamName)
    {
        int count = 0;
        foreach (Player player in players)
        {
            if (player.teamName == teamName)
            {
                count++;
            }
        }
        return count;
    }

    Player FindPlayer(string playerName)
    {
        foreach (Player player in players)
        {
            if (player.name == playerName)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// The player joins the team and is spawned at one of its spawn points, named after the player,
    /// holding the menu's starting weapon.
    /// </summary>
    public void SpawnPlayer(string teamName)
    {
        myPlayer.teamName = teamName;
        List<Transform> spawnPoints = (teamName == menu.team_2.teamName) ? menu.team_2.spawnPoints : menu.team_1.spawnPoints;
        Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Count)];

        myPlayer.shooter = (GameObject)Instantiate(menu.playerPrefab, spawnPoint.position, spawnPoint.rotation);
        myPlayer.shooter.name = myPlayer.name;

        WeaponManager.currentPlayerWeaponName = menu.startingWeaponName;
        GameInput.OnPlayerWeaponChange(menu.startingWeaponName);
        GlobalManager.Instance.OnJoinGame();
    }

    /// <summary>
    /// Sent by the menu's Join: from now on Escape toggles the pause menu.
    /// </summary>
    void PlayerJoinedTeam(string teamName)
    {
        menu.joinedBattle = true;
    }

    /// <summary>
    /// PLAYER_DEAD: strParam1 names the victim, who gets a death, and strParam2 the killer, who gets
    /// a kill and, in TDM, a point for the team.
    /// </summary>
    void OnGameEvent(EventsManager sender, GameEventArgs _event)
    {
        if (_event.nType != eEventType.PLAYER_DEAD)
        {
            return;
        }

        Player victim = FindPlayer(_event.strParam1);
        if (victim != null)
        {
            victim.deaths++;
        }

        Player killer = FindPlayer(_event.strParam2);
        if (killer == null)
        {
            return;
        }

        killer.kills++;
        if (gameMode == "TDM")
        {
            if (killer.teamName == menu.team_1.teamName)
            {
                Team1Score++;
            }
            else if (killer.teamName == menu.team_2.teamName)
            {
                Team2Score++;
            }
        }

        if (killer == myPlayer)
        {
            GlobalManager.Instance.OnKill();
        }
    }

    public void OnRestart()
    {
        foreach (Player player in players)
        {
            player.kills = 0;
            player.deaths = 0;
        }
        Team1Score = 0;
        Team2Score = 0;
        GlobalManager.Instance.OnRoundEnded();
    }
}
