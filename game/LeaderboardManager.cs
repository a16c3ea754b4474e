/*
 * Runs an in-game leaderboard screen as a small state machine. Showing the screen reloads a stored
 * username and password hash from PlayerPrefs. It then goes straight to submitting the player's
 * totals, or to a registration form if nothing is stored. Each state change starts a coroutine
 * that posts a form to the leaderboard server, and the reply text picks the next state:
 * registration leads to submit, and submit leads to fetching the ranked list. OnGUI draws the
 * current state through a matrix scaled from an 800x480 layout, while Update handles
 * drag-scrolling of the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class LeaderboardManager : MonoBehaviour
{
    public GUIStyle levelText;
	public GUIStyle leaderboardText;
	public GUISkin blackGUISkin;
	public Texture2D unityBlackScreen;
	
	/// <summary>
	/// One row of the fetched leaderboard; rank is the row's 1-based position in the server reply
	/// and is not read from the reply itself.
	/// </summary>
	public class leaderboardEntry
	{
		public string name;
		public int score;
		public int rank;
		public int gamesWon;
		public int kills;
		
		public leaderboardEntry(string _name, int _rank, int _score, int _gamesWon, int _kills)
		{
			score = _score;
			name = _name;
			rank = _rank;
			gamesWon = _gamesWon;
			kills = _kills;
		}
	}
	
	/// <summary>
	/// The two *_LOADING states and MAIN are the states that start a server request when entered;
	/// the others only change what OnGUI draws.
	/// </summary>
	public enum eLeaderboardsState
	{
		REGISTER,
		REGISTER_LOADING,
		LOGIN,
		LOGIN_LOADING,
		MAIN
	}

    /// <summary>
    /// NonSerialized stops the Inspector from saving this flag, so it always starts false and is
    /// driven by ShowLeaderboard and HideLeaderboard.
    /// </summary>
    [NonSerialized]
	public bool ShowLeaderboardGUI = false;
	
	/// <summary>
	/// Every Rect in this class is in this 800x480 space; OnGUI scales them to the real screen.
	/// </summary>
	private float originalWidth = 800;  // define here the original resolution
	private float originalHeight = 480;
	private GUIStyle tinyButtonStyle;
	private Color textColor = new Color(223f/255f, 120f/255f, 18/255f);
	private Vector3 scale;
	/// <summary>
	/// Sent as the "hash" field with every request.
	/// </summary>
	private static string gameHash = "GAME_HASH_PLACEHOLDER";
	private static Rect showLeaderboardsGUIUserRect = new Rect(60, 120, 200, 30);
	private static Rect showLeaderboardsScoreGUIRect = new Rect(60, 150, 200, 30);
	private static Rect showLeaderboardsLoadingRect = new Rect(25, 80, 150, 40);
	private static Rect showLeaderboardsRankRect = new Rect(60, 180, 200, 30);
	private static Rect showLeaderboardsScrollInfoRank = new Rect(255, 100, 50, 30);
	private static Rect showLeaderboardsScrollInfoName = new Rect(315, 100, 100, 30);
	private static Rect showLeaderboardsScrollInfoScore = new Rect(465, 100, 80, 30);
	private static Rect showLeaderboardsScrollInfoGamesWon = new Rect(545, 100, 80, 30);
	private static Rect showLeaderboardsScrollInfoKills = new Rect(625, 100, 80, 30);
	private static Rect showLeaderboardsScrollRect = new Rect(260, 130, 285, 300);
	/// <summary>
	/// Width is fixed, and the height is reset each frame to 30 per entry so the scroll view
	/// content fits the whole list.
	/// </summary>
	private static Rect showLeaderboardsScrollSizeRect = new Rect(0, 0, 265, 30);
	/// <summary>
	/// The y of these row Rects is overwritten for every drawn row; only x and size are fixed here.
	/// </summary>
	private static Rect showLeaderboardsScrollRankRect = new Rect(5, 30, 50, 30);
	private static Rect showLeaderboardsScrollNameRect = new Rect(55, 30, 100, 30);
	private static Rect showLeaderboardsScrollScoreRect = new Rect(205, 30, 80, 30);
	private static Rect showLeaderboardsScrollGamesWonRect = new Rect(285, 30, 80, 30);
	private static Rect showLeaderboardsScrollKillsRect = new Rect(365, 30, 80, 30);
	private eLeaderboardsState m_leaderboardsState;
	private string username = string.Empty;
	private string password = string.Empty;
	/// <summary>
	/// Alphanumeric-only form of the MD5 hex string; this, not the typed password, is stored in
	/// PlayerPrefs and sent to the server.
	/// </summary>
	private string passwordHash = string.Empty;
	private string registerError = string.Empty;
	private string submitError = string.Empty;
	private string leaderboardError = string.Empty;
	/// <summary>
	/// Set to 5 when a request fails and counted down by OnGUI in the loading states; reaching zero
	/// returns to REGISTER.
	/// </summary>
	private float errorTimer = 0f;
	private List<leaderboardEntry> leaderboardData = new List<leaderboardEntry>();
	private bool loadingLeaderboard = true;
	private Vector2 touchPos;
	private int leaderboardScore = 0;
	private int leaderboardGamesWon = 0;
	private int leaderboardKills = 0;
	/// <summary>
	/// -1 means the user was not found in the fetched list; the rank label is drawn only when this
	/// is positive.
	/// </summary>
	private int leaderboardRank = -1;
	/// <summary>
	/// Only y is used; it stays between 0 and 30 times the number of entries beyond the first ten.
	/// </summary>
	private Vector2 leaderboardScroll;

	void Awake()
	{
		// Hidden from the start, so nothing is drawn or scrolled until ShowLeaderboard is called.
		HideLeaderboard();
	}

    void Start()
    {
		// blackGUISkin must be assigned in the Inspector before Start runs.
		tinyButtonStyle = blackGUISkin.button;
    }
	
    void Update()
	{
		if(!ShowLeaderboardGUI)
		{
			return;
		}
		
		OnUpdateLeaderboards();
	}

    void OnGUI()
	{
		if(!ShowLeaderboardGUI)
		{
			return;
		}
		
		GUI.skin = blackGUISkin;
		
        // Example: on a 1600x960 screen the scale is (2,2,1), so a Rect at (325,55) draws at
        // (650,110).
        scale.x = Screen.width / originalWidth; 
		scale.y = Screen.height / originalHeight;
		scale.z = 1;
		
		var svMat = GUI.matrix; // save current matrix
		
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale); // substitute matrix - only scale is altered from standard	
        OnGUILeaderboards();

        // Restoring the saved matrix keeps the scaling from leaking into other OnGUI code.
        GUI.matrix = svMat;
	}
	
	void OnDestroy()
	{
		
	}

	void OnChangeToLeaderboardsPage()
	{
		// Fields are cleared first so a stale password hash from an earlier visit is never reused
		// when PlayerPrefs has none.
		username = string.Empty;
		password = string.Empty;
		passwordHash = string.Empty;
		
		if(PlayerPrefs.HasKey("LeaderboardsUsername"))
		{
			username = PlayerPrefs.GetString("LeaderboardsUsername");
		}
		
		// Both stored keys are needed to skip registration; a username alone still shows the form,
		// prefilled with that name.
		if(username.Length > 0 && PlayerPrefs.HasKey("LeaderboardsPassword"))
		{
			passwordHash = PlayerPrefs.GetString("LeaderboardsPassword");
			// With stored credentials the totals are submitted at once, and the server's reply to
			// that submit also serves as the login check.
			ChangeLeaderboardsState(eLeaderboardsState.LOGIN_LOADING);
		}
		else
		{
			ChangeLeaderboardsState(eLeaderboardsState.REGISTER);
		}
	}
	
	/// <summary>
	/// Entering REGISTER_LOADING, LOGIN_LOADING or MAIN starts a request as a side effect, so call
	/// this once per transition.
	/// </summary>
	private void ChangeLeaderboardsState(eLeaderboardsState state)
	{
		m_leaderboardsState = state;
		
		switch(m_leaderboardsState)
		{
		case eLeaderboardsState.REGISTER_LOADING:
			registerError = string.Empty;
			StartCoroutine(RequestRegisterData());
			break;
		case eLeaderboardsState.LOGIN_LOADING:
			{
				// Score and kills are both taken from TotalKills, and games won is always sent as
				// zero.
				int score = GlobalManager.Instance.TotalKills;
				Debug.Log ("Total score: " + score);
				int gwon = 0;
				int kills = GlobalManager.Instance.TotalKills;
				submitError = string.Empty;
				StartCoroutine(RequestSubmitData(score, gwon, kills));
			}
			break;
		case eLeaderboardsState.MAIN:
			leaderboardScore = GlobalManager.Instance.TotalKills;
			loadingLeaderboard = true;
			leaderboardError = string.Empty;
			// Cleared here because RequestLeaderboard only appends rows.
			leaderboardData.Clear();
			leaderboardRank = -1;
			StartCoroutine(RequestLeaderboard());
			break;
		}
	}
	
	/// <summary>
	/// Any network error, or a reply without "Done", is kept as the error text and starts the
	/// 5-second timer. On success it advances only if the state is still REGISTER_LOADING, so a
	/// late reply cannot pull the screen out of a state it has since left.
	/// </summary>
	private IEnumerator RequestRegisterData()
    {
		WWWForm form = new WWWForm();
		form.AddField("hash", gameHash);
        form.AddField("username", username);
        form.AddField("password", passwordHash);
        WWW req = new WWW("http://leaderboards.example/games/MaskedShooters/register.php", form);
        yield return req;
        if (!string.IsNullOrEmpty(req.error))
		{
            Debug.Log (req.error);
			registerError = req.error;
			errorTimer = 5f;
        }
        else
		{
            Debug.Log (req.text);
			if(req.text.Contains("Done"))
			{
				if(m_leaderboardsState == eLeaderboardsState.REGISTER_LOADING)
				{
					ChangeLeaderboardsState(eLeaderboardsState.LOGIN_LOADING);
				}
			}
			else
			{
				registerError = req.text;
				errorTimer = 5f;
			}
        }
    }

    /// <summary>
    /// A reply containing "Correct" moves to MAIN, but only while still in LOGIN_LOADING; any other
    /// reply text is shown as the error.
    /// </summary>
    private IEnumerator RequestSubmitData(int score, int gamesWon, int kills)
    {
		WWWForm form = new WWWForm();
		form.AddField("hash", gameHash);
		form.AddField("username", username);
		form.AddField("password", passwordHash);
		form.AddField("score", score);
		form.AddField("games_won", gamesWon);
		form.AddField("kills", kills);
		WWW req = new WWW("http://leaderboards.example/games/MaskedShooters/submit_ms2.php", form);
		yield return req;
		if (!string.IsNullOrEmpty(req.error))
		{
			Debug.Log (req.error);
			submitError = req.error;
			errorTimer = 5f;
        }
        else
		{
			Debug.Log (req.text);
			if(req.text.Contains("Correct"))
			{
				if(m_leaderboardsState == eLeaderboardsState.LOGIN_LOADING)
				{
					ChangeLeaderboardsState(eLeaderboardsState.MAIN);
				}
			}
			else
			{
				submitError = req.text;
				errorTimer = 5f;
			}
        }
    }

    /// <summary>
    /// The reply is read as space-separated groups of four fields (name, score, games won, kills)
    /// in rank order. Example: "ann 50 2 50 bob 30 1 30" gives ann rank 1 and bob rank 2.
    /// loadingLeaderboard is cleared on both paths so the GUI leaves its loading display.
    /// </summary>
    private IEnumerator RequestLeaderboard()
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", gameHash);
        WWW req = new WWW("http://leaderboards.example/games/MaskedShooters/getleaderboard_ms2.php", form);
        yield return req;
        if (!string.IsNullOrEmpty(req.error))
        {
			Debug.Log (req.error);
			leaderboardError = req.error;
            loadingLeaderboard = false;
        }
        else
        {
            loadingLeaderboard = false;
			
			char[] del = new char[1];
            del[0] = ' ';
            string[] words = req.text.Split(del);
			
			int count = 1;
			// The bound words.Length - 3 keeps i+3 in range, so a trailing incomplete group is
			// skipped: with 9 words, i = 0 and 4 are read and i = 8 stops the loop. A non-numeric
			// field makes int.Parse throw, which ends the coroutine and keeps the rows added so
			// far.
			for(int i = 0; i < words.Length - 3;)
			{
				leaderboardData.Add(new leaderboardEntry(words[i], count, int.Parse(words[i+1]), int.Parse(words[i+2]), int.Parse(words[i+3])));
				// An exact, case-sensitive name match supplies the local user's rank and totals
				// shown above the list.
				if(string.Compare(words[i], username) == 0)
				{
					leaderboardRank = count;
					leaderboardScore = int.Parse(words[i+1]);
					leaderboardGamesWon = int.Parse(words[i+2]);
					leaderboardKills = int.Parse(words[i+3]);
					
					if(leaderboardScore != GlobalManager.Instance.TotalKills && Mathf.Abs(leaderboardScore - GlobalManager.Instance.TotalKills) > 10000 && leaderboardRank < 1000) //if it's a close call we check whether the real score from one device found its way to another device which doesn't have the score saved. this is only relevant for the better scoreres
					{
						GlobalManager.Instance.TotalKills = leaderboardKills;
						GlobalManager.Instance.SaveData();
						GlobalManager.Instance.LoadData(false);
					}
				}
				
				i += 4;
				count++;
			}
        }
    }
	
	private void OnUpdateLeaderboards()
	{
		// Dragging works only on the main page once the list has loaded.
		if(m_leaderboardsState == eLeaderboardsState.MAIN && !loadingLeaderboard)
		{
			if (Input.GetMouseButtonDown(0))
            {
                touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 delta = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - touchPos;
                touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                // Moving the mouse up raises scroll.y and moves down the list. The cap keeps the
                // last ten rows on screen; for example, 25 entries give a maximum of 30 * 15 =
                // 450.
                leaderboardScroll.y += delta.y;
				int totalPos = leaderboardData.Count - 10 > 0 ? leaderboardData.Count - 10 : 0;
				leaderboardScroll.y = Mathf.Clamp(leaderboardScroll.y, 0, 30 * totalPos);
            }
		}
	}

    /// <summary>
    /// Runs inside OnGUI's scaled matrix, so all positions here are in 800x480 units.
    /// </summary>
    private void OnGUILeaderboards()
	{
		DrawOutline(new Rect(325, 55, 150, 40), "Leaderboards", levelText, Color.black, textColor);
       
		switch(m_leaderboardsState)
		{
		case eLeaderboardsState.REGISTER:
			DrawOutline(new Rect(325, 100, 150, 40), "Register", levelText, Color.black, textColor);
			
			DrawOutline(new Rect(165, 160, 130, 60), "Username", levelText, Color.black, textColor);
			string bufferUsername = GUI.TextField(new Rect(300, 165, 200, 50), username);
			// The name is rebuilt every GUI call from the text field, keeping only ASCII letters
			// and digits and at most 10 of them; for example, "Ab_c!12" becomes "Abc12".
			username = string.Empty;
			int len = bufferUsername.Length;
			for(int i = 0; i < len; i++)
			{
				if((bufferUsername[i] >= 'a' && bufferUsername[i] <= 'z') || (bufferUsername[i] >= 'A' && bufferUsername[i] <= 'Z') || (bufferUsername[i] >= '0' && bufferUsername[i] <= '9'))
				{
					username += bufferUsername[i];			
					if(username.Length == 10)
					{
						break;
					}
				}
			}
			
			DrawOutline(new Rect(165, 230, 130, 60), "Password", levelText, Color.black, textColor);
			
			password = GUI.PasswordField(new Rect(300, 235, 200, 50), password, '*');
			// The typed password is capped at 20 characters before hashing.
			if(password.Length > 20)
			{
				password = password.Substring(0, 20);
			}
            
			// GUI.Button is evaluated first so the click is consumed; an empty name or password
			// makes the click do nothing.
			if(GUI.Button(new Rect(325, 375, 150, 50), "Register", tinyButtonStyle) && username.Length > 0 && password.Length > 0)
			{
				PlayerPrefs.SetString("LeaderboardsUsername", username);
				// ComputeHash returns hyphen-separated hex pairs, and the filter below strips the
				// hyphens, leaving 32 hex characters. The result is saved before the request so
				// later visits can skip the form.
				string bufferPassword = ComputeHash(password);
				passwordHash = string.Empty;
				len = bufferPassword.Length;
				for(int i = 0; i < len; i++)
				{
					if((bufferPassword[i] >= 'a' && bufferPassword[i] <= 'z') || (bufferPassword[i] >= 'A' && bufferPassword[i] <= 'Z') || (bufferPassword[i] >= '0' && bufferPassword[i] <= '9'))
					{
						passwordHash += bufferPassword[i];
					}
				}
				PlayerPrefs.SetString("LeaderboardsPassword", passwordHash);
				ChangeLeaderboardsState(eLeaderboardsState.REGISTER_LOADING);
			}
			break;
		case eLeaderboardsState.REGISTER_LOADING:
			DrawOutline(new Rect(300, 100, 200, 40), "Loading", levelText, Color.black, Color.white);
			
			if(registerError != string.Empty)
			{
				DrawOutline(new Rect(200, 160, 400, 40), registerError, levelText, Color.black, Color.white);
			}
			
			// The timer runs only after a failed request set it to 5.
			if(errorTimer > 0f)
			{
				errorTimer -= Time.deltaTime;
				if(errorTimer <= 0f)
				{
					ChangeLeaderboardsState(eLeaderboardsState.REGISTER);
				}
			}
			
			break;
		case eLeaderboardsState.LOGIN:
			DrawOutline(new Rect(325, 80, 150, 40), "Login", levelText, Color.black, textColor);
			break;
		case eLeaderboardsState.LOGIN_LOADING:
			DrawOutline(new Rect(325, 80, 150, 40), "Loading", levelText, Color.black, Color.white);
			
			if(submitError != string.Empty)
			{
				DrawOutline(new Rect(200, 160, 400, 40), submitError, levelText, Color.black, Color.white);
			}
			
			if(errorTimer > 0f)
			{
				errorTimer -= Time.deltaTime;
				if(errorTimer <= 0f)
				{
					// A failed submit also falls back to the registration form, where the stored
					// username is already filled in.
					ChangeLeaderboardsState(eLeaderboardsState.REGISTER);
				}
			}
			break;
		case eLeaderboardsState.MAIN:
			ShowLeaderboardsGUI();
			break;
		}
	}
	
	/// <summary>
	/// Draws the user's name, score and rank, then the list in a scroll view where only the rows
	/// near the scroll position are drawn.
	/// </summary>
	private void ShowLeaderboardsGUI()
	{
        DrawOutline(showLeaderboardsGUIUserRect, "User: " + username, leaderboardText, Color.black, Color.white);
		DrawOutline(showLeaderboardsScoreGUIRect, "Score: " + leaderboardScore, leaderboardText, Color.black, Color.white);
		
		if(loadingLeaderboard == true)
		{
            DrawOutline(showLeaderboardsLoadingRect, "Loading", levelText, Color.black, Color.white);
		}
		else
		{
			if(leaderboardRank > 0)
			{
                DrawOutline(showLeaderboardsRankRect, "Rank: " + leaderboardRank, leaderboardText, Color.black, Color.white);
			}
			
            DrawOutline(showLeaderboardsScrollInfoRank, "Rank", leaderboardText, Color.black, textColor);
            DrawOutline(showLeaderboardsScrollInfoName, "Name", leaderboardText, Color.black, textColor);
            DrawOutline(showLeaderboardsScrollInfoScore, "Score", leaderboardText, Color.black, textColor);

			showLeaderboardsScrollSizeRect.height = 30 * leaderboardData.Count;
			GUI.BeginScrollView(showLeaderboardsScrollRect, leaderboardScroll, showLeaderboardsScrollSizeRect);
			// Example: scroll.y = 300 gives start = 300/30 - 1 = 9 and end = 21. Rows sit at y =
			// 30*i in content space, so each one lands at its right place; the extra row above
			// covers a partly visible top row.
			int start = Mathf.Clamp((int)leaderboardScroll.y / 30 - 1, 0, leaderboardData.Count);
			int end = Mathf.Clamp(start + 12, 0, leaderboardData.Count);
			for(int i = start; i < end; i++)
			{
				Color color = Color.white;
				leaderboardEntry entry = leaderboardData[i];
				// Highlights the user's own row; with rank -1 nothing matches because ranks start
				// at 1.
				if(entry.rank == leaderboardRank)
				{
					color = textColor;
				}
				
				showLeaderboardsScrollRankRect.y = 30*i;
                DrawOutline(showLeaderboardsScrollRankRect, "" + entry.rank, leaderboardText, Color.black, color);
				showLeaderboardsScrollNameRect.y = 30*i;
                DrawOutline(showLeaderboardsScrollNameRect, entry.name, leaderboardText, Color.black, color);
				showLeaderboardsScrollScoreRect.y = 30*i;
                DrawOutline(showLeaderboardsScrollScoreRect, "" + entry.score, leaderboardText, Color.black, color);
			}
			GUI.EndScrollView();
		}
	}
	
	/// <summary>
	/// MD5 of the UTF-8 bytes, formatted by BitConverter as uppercase hex pairs joined by hyphens,
	/// such as "0A-1B-...".
	/// </summary>
	public string ComputeHash(string input)
    {
		byte[] inputBytes = Encoding.UTF8.GetBytes(input);
		System.Security.Cryptography.HashAlgorithm algorithm = new MD5CryptoServiceProvider();
		byte[] hashedBytes = algorithm.ComputeHash(inputBytes);
		return BitConverter.ToString(hashedBytes);
	}
	
	/// <summary>
	/// Draws the text twice: first one unit down and right in outColor, then in place in inColor,
	/// giving a dark outline. GUIStyle is a reference type, so the text colour set here stays on
	/// the caller's style; every call sets it again before drawing.
	/// </summary>
	private void DrawOutline(Rect position, string text, GUIStyle style, Color outColor, Color inColor)
	{
		GUIStyle backupStyle = style;
		style.normal.textColor = outColor;
		position.x += 1;
		position.y += 1;	
		GUI.Label(position, text, style);
		position.y -= 1;
		position.x -= 1;
		style.normal.textColor = inColor;	
		GUI.Label(position, text, style);
		style = backupStyle;
	}
	
	/// <summary>
	/// Each call reloads the credentials and starts a new request chain before the screen becomes
	/// visible.
	/// </summary>
	public void ShowLeaderboard()
	{
		OnChangeToLeaderboardsPage();
		ShowLeaderboardGUI = true;
	}
	
	public void HideLeaderboard()
	{
		ShowLeaderboardGUI = false;
	}
}
