/*
 * Tracks the local player's lifetime kill and hosted-game totals, per-match weapon kill counters
 * and login state. Gameplay calls OnKill and OnHostGame, which raise counters and pass milestone
 * names to UnlockAchievement, which maps them to keys and reports them through Unity's Social API.
 * LoadData and SaveData move the two lifetime totals to and from PlayerPrefs. OnJoinGame and
 * OnRoundEnded clear only the per-match counters. RequestRegisterData is a coroutine that resets
 * counters, waits briefly and marks the player logged in, and LogOut undoes the login.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalManager : MonoBehaviour
{
    public static GlobalManager Instance;
    public bool waitingForServer = false;
    public bool isLoggedIn = false;
    public string PlayerName;
    public int TotalKills;
    public bool statisticsLoaded;
    public int HostGames;
    public bool autologinCheck;

    public static bool AI_ENABLED = true;

    public string serverRequestType = string.Empty;
    public string serverResponse = string.Empty;
    public bool OnlineGame = true;

    /// <summary>
    /// Per-match kill counts per weapon; they are never saved to PlayerPrefs and are zeroed on
    /// join, round end and ResetData.
    /// </summary>
    int PistolKills;
    int SniperKills;
    int RPGKills;

    public class StatisticsData
    {
        public int TotalKills;

        public StatisticsData(int _totalKills)
        {
            TotalKills = _totalKills;
        }
    }
    public class Achievement
    {
        public string name;
        public string key;
        public Achievement(string n, string k)
        {
            name = n;
            key = k;
        }
    }

    /// <summary>
    /// Maps the display names that callers pass to the keys sent to the Social API;
    /// UnlockAchievement searches it by name.
    /// </summary>
    static Achievement[] achievementsList = new Achievement[] { new Achievement("First Death", "ACHIEVEMENT_KEY_FIRST_DEATH"),
        new Achievement("10 kills", "ACHIEVEMENT_KEY_10_KILLS"),
        new Achievement("Victory", "ACHIEVEMENT_KEY_VICTORY"),
        new Achievement("First Blood", "ACHIEVEMENT_KEY_FIRST_BLOOD"),
        new Achievement("300 kills", "ACHIEVEMENT_KEY_300_KILLS"),
        new Achievement("100 kills", "ACHIEVEMENT_KEY_100_KILLS"),
        new Achievement("Come online", "ACHIEVEMENT_KEY_COME_ONLINE"),
        new Achievement("Save your life", "ACHIEVEMENT_KEY_SAVE_YOUR_LIFE"),
        new Achievement("Flawless victory", "ACHIEVEMENT_KEY_FLAWLESS_VICTORY"),
        new Achievement("Classic shooter", "ACHIEVEMENT_KEY_CLASSIC_SHOOTER"),
        new Achievement("Hitman", "ACHIEVEMENT_KEY_HITMAN"),
        new Achievement("Bombastic", "ACHIEVEMENT_KEY_BOMBASTIC"),
        new Achievement("Masked Elite", "ACHIEVEMENT_KEY_MASKED_ELITE"),
        new Achievement("Host", "ACHIEVEMENT_KEY_HOST") };

    float achievementPopupTime = 0f;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The new total is written to PlayerPrefs at once, so each kill is kept even if SaveData is
    /// never reached; then milestones and the weapon held are checked.
    /// </summary>
    public void OnKill()
    {
        TotalKills++;
        PlayerPrefs.SetInt("TotalKills", TotalKills);

        // Exact matches fire each milestone only on the kill that reaches it, e.g. going from 9 to
        // 10 reports 10 kills once; LoadData re-reports with >= after a restart.
        if (TotalKills == 1)
            UnlockAchievement("First Blood");
        if (TotalKills == 10)
            UnlockAchievement("10 kills");
        if (TotalKills == 100)
            UnlockAchievement("100 kills");
        if (TotalKills == 300)
            UnlockAchievement("300 kills");
        Debug.Log("Kill: my weapon " + WeaponManager.currentPlayerWeaponName);
        if (WeaponManager.currentPlayerWeaponName == "Deagle")
        {
            Instance.OnPistolKill();
        }
        if (WeaponManager.currentPlayerWeaponName == "Blaser R93 " || WeaponManager.currentPlayerWeaponName == "Blaser R93")
        {
            Instance.OnSniperKill();
        }
        if (WeaponManager.currentPlayerWeaponName == "RPG")
        {
            Instance.OnRPGKill();
        }
    }

    public void OnPistolKill()
    {
        PistolKills++;
        if (PistolKills == 5)
            UnlockAchievement("Classic shooter");
    }

    public void OnSniperKill()
    {
        SniperKills++;
        if (SniperKills == 4)
            UnlockAchievement("Hitman");
    }

    public void OnRPGKill()
    {
        RPGKills++;
        if (RPGKills == 6)
            UnlockAchievement("Bombastic");
    }

    public void OnJoinGame()
    {
        PistolKills = 0;
        SniperKills = 0;
        RPGKills = 0;
    }

    public void OnRoundEnded()
    {
        PistolKills = 0;
        SniperKills = 0;
        RPGKills = 0;
    }

    /// <summary>
    /// Zeroes the in-memory totals but leaves PlayerPrefs untouched, so a later LoadData restores
    /// the saved values through its Max.
    /// </summary>
    public void ResetData()
    {
        TotalKills = 0;
        HostGames = 0;
        PistolKills = 0;
        SniperKills = 0;
        RPGKills = 0;
    }

    public void OnHostGame()
    {
        HostGames++;
        // Because the check is >=, every hosted game from the third on reports Host again;
        // HostGames reaches PlayerPrefs only through SaveData.
        if (HostGames >= 3)
            UnlockAchievement("Host");
    }

    public void LoadData(bool onlyPlayerPrefs)
    {
        // Max keeps whichever count is higher, so loading never lowers a total gathered this
        // session; e.g. 5 in memory and 3 in prefs keeps 5.
        TotalKills = Mathf.Max(TotalKills, PlayerPrefs.GetInt("TotalKills", 0));
        HostGames = Mathf.Max(HostGames, PlayerPrefs.GetInt("HostGames", 0));

        if(onlyPlayerPrefs)
        {
            return;
        }

        statisticsLoaded = true;
        // The >= checks catch up on milestones reached earlier, e.g. a stored total of 120 reports
        // First Blood, 10 kills and 100 kills.
        if (TotalKills >= 1) UnlockAchievement("First Blood");
        if (TotalKills >= 10) UnlockAchievement("10 kills");
        if (TotalKills >= 100) UnlockAchievement("100 kills");
        if (TotalKills >= 300) UnlockAchievement("300 kills");
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt("TotalKills", TotalKills);
        PlayerPrefs.SetInt("HostGames", HostGames);
    }

    /// <summary>
    /// Must be run with StartCoroutine; callers can poll waitingForServer, which stays true through
    /// the 0.1 s wait.
    /// </summary>
    public IEnumerator RequestRegisterData(string username, bool idnetLogin, bool autologin, bool register, bool online)
    {
        if (waitingForServer)
            StopAllCoroutines();
        ResetData();
        waitingForServer = true;
        serverRequestType = "Register";
        autologinCheck = autologin;

        yield return new WaitForSeconds(0.1f);

        {
            PlayerName = username;
            isLoggedIn = true;
            serverResponse = "Success";
            waitingForServer = false;
            autologinCheck = false;
        }

        OnlineGame = online;
    }

    public void LogOut()
    {
        if (isLoggedIn)
        {
            ResetData();
            isLoggedIn = false;
            PlayerName = string.Empty;
        }
    }

    void OnGUI()
    {
        if(achievementPopupTime > 0f)
        {
            achievementPopupTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Static, so it works without Instance. It reports every list entry whose name matches at 100
    /// percent, and an unknown name reports nothing. The outcome is only logged.
    /// </summary>
    public static void UnlockAchievement(string name)
    {
        foreach (Achievement achievement in achievementsList)
        {
            if (achievement.name == name)
            {
                Social.ReportProgress(achievement.key, 100, success => Debug.Log("Achievement " + name + (success ? " reported" : " not reported")));
            }
        }
	}
}
