/*
 * Keeps one in-memory player record, reached through static wrappers, and persists it in
 * PlayerPrefs. Each field is stored under a key made of a fixed prefix plus a "$" suffix, and the
 * bare prefix key marks that a save exists. Saving deletes the old keys and writes all fields;
 * loading reads them only when the marker key is present.
 */
using UnityEngine;

class PlayerData {

    public class cPlayerData
    {       
        public string m_strPlayerName;
        public int m_nCredits;
        public int m_nProgress;
        /// <summary>
        /// The sound flag is kept as an int so it maps straight onto PlayerPrefs.SetInt; any value
        /// above 0 counts as enabled.
        /// </summary>
        public int m_bEnableSound;

        private string m_strDataPrefs = "MaskedShooters";

        public cPlayerData()
        {            
            Init();
        }

        public void Init()
        {
            m_strPlayerName = string.Empty;
            m_nCredits = 0;
            m_nProgress = 0;
            m_bEnableSound = 1;
        }

        public void SaveToPrefs()
        {            
            ClearPrefs();            

            PlayerPrefs.SetInt(m_strDataPrefs, 1);
            PlayerPrefs.SetString(m_strDataPrefs + "$PlayerName", m_strPlayerName);
            PlayerPrefs.SetInt(m_strDataPrefs + "$credits", m_nCredits);
            PlayerPrefs.SetInt(m_strDataPrefs + "$progress", m_nProgress);
            PlayerPrefs.SetInt(m_strDataPrefs + "$sound", m_bEnableSound);
        }

        public void LoadFromPrefs()
        {            
            // Without the marker key the fields keep their current values, which are the Init
            // defaults unless they were set since.
            if (PlayerPrefs.HasKey(m_strDataPrefs) == true)
            {
                m_strPlayerName = PlayerPrefs.GetString(m_strDataPrefs + "$PlayerName");
                m_nCredits = PlayerPrefs.GetInt(m_strDataPrefs + "$credits");
                m_nProgress = PlayerPrefs.GetInt(m_strDataPrefs + "$progress");
                m_bEnableSound = PlayerPrefs.GetInt(m_strDataPrefs + "$sound");
            }
        }

        public void ClearPrefs()
        {
            if (PlayerPrefs.HasKey(m_strDataPrefs) == true)
            {
                PlayerPrefs.DeleteKey(m_strDataPrefs);
                PlayerPrefs.DeleteKey(m_strDataPrefs + "$PlayerName");
                PlayerPrefs.DeleteKey(m_strDataPrefs + "$credits");
                PlayerPrefs.DeleteKey(m_strDataPrefs + "$progress");
                PlayerPrefs.DeleteKey(m_strDataPrefs + "$sound");
            }
        }

    }

	/// <summary>
	/// Created when PlayerData's statics are first used, so it holds the Init defaults until
	/// LoadFromPrefs is called.
	/// </summary>
	static public cPlayerData Instance = new cPlayerData();
	
	static public void SaveToPrefs()
	{
		Instance.SaveToPrefs();
	}

	static public void LoadFromPrefs()
	{
		Instance.LoadFromPrefs();
	}

	static public void ClearPrefs()
	{
		Instance.ClearPrefs();
		// Resets the in-memory record to defaults after deleting the stored keys, so a later save
		// writes defaults.
		Instance.Init();
	}

	static public string GetPlayerName()
	{
		return Instance.m_strPlayerName;
	}

	static public void SetPlayerName(string name)
	{
		Instance.m_strPlayerName = name;
	}

	static public void EnableSound(bool enable)
	{
		Instance.m_bEnableSound = enable ? 1 : 0;
	}
	
	static public bool IsSoundEnabled()
	{
		return Instance.m_bEnableSound > 0;
	}
	
	static public int GetProgress()
	{
		return Instance.m_nProgress;
	}
	
	static public void SetProgress(int progress)
	{
		Instance.m_nProgress = progress;
	}
	
	static public void AddProgress(int progress)
	{
		Instance.m_nProgress += progress;
	}
}
