/*
 * Runs the HUD, the pause screen and the round timer for one room, using Unity's immediate-mode
 * GUI. Awake merges both teams' spawn points, reads the round length and mode from GameManager's
 * static fields, and starts paused. Update toggles pause on Escape once the player has joined, and
 * switches the GameInput controls to match. FixedUpdate refreshes a kill-sorted player list and
 * counts the round down; at zero it starts RoundEnded, which shows the result, sends an analytics
 * event and then runs Restart. OnGUI draws in a 1280x800 virtual space scaled to the screen, and
 * leaving the room fades to black and loads the MainMenu scene asynchronously.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RoomSingleplayerMenu : MonoBehaviour
{
	/// <summary>
	/// Virtual design resolution. OnGUI scales GUI.matrix by the screen size divided by these
	/// values, so every Rect below is in 1280x800 units; on a 2560x1600 screen the scale is 2 on
	/// both axes.
	/// </summary>
	static public float originalWidth = 1280.0f;
	static public float originalHeight = 800.0f;
	/// <summary>
	/// The pause window is 80% of the virtual space, 1024x640.
	/// </summary>
	static float mainMenuWidth = originalWidth * 0.8f;
	static float mainMenuHeight = originalHeight * 0.8f;
	static Color secondAlfaColor = new Color(1.0f, 1.0f, 1.0f, 0.8f);
	/// <summary>
	/// Offsetting by 10% on each axis centres the window: x 128, y 80, ending at 1152x720.
	/// </summary>
	static Rect MainMenuRect = new Rect(originalWidth * 0.1f, originalHeight * 0.1f, mainMenuWidth, mainMenuHeight);
	static Color alfaColor = new Color(1.0f, 1.0f, 1.0f, 0.7f);

	/// <summary>
	/// The top HUD row starts 16 units from the top.
	/// </summary>
	static float upperLineHeight = originalHeight * 0.02f;
	/// <summary>
	/// TDM uses timerRect between the two team boxes: team one spans x 384-576, the timer 576-704
	/// and team two 704-896. Other modes use timerRect2 at y 53.6, just under LeadingPlayerRect,
	/// which spans y 16-50.4.
	/// </summary>
	static Rect timerRect = new Rect(originalWidth * 0.45f, upperLineHeight, originalWidth * 0.1f, originalHeight * 0.043f);
	static Rect timerRect2 = new Rect(originalWidth * 0.45f, upperLineHeight + originalHeight * 0.047f, originalWidth * 0.1f, originalHeight * 0.043f);
	static Rect TDMTeamOneRect = new Rect(originalWidth * 0.3f, upperLineHeight, originalWidth * 0.15f, originalHeight * 0.05f);
	static Rect TDMTeamTwoRect = new Rect(originalWidth * 0.55f, upperLineHeight, originalWidth * 0.15f, originalHeight * 0.05f);
	static Rect LeadingPlayerRect = new Rect(originalWidth * 0.35f, upperLineHeight, originalWidth * 0.3f, originalHeight * 0.043f);
	static Rect RoundEndedRect = new Rect(originalWidth * 0.3f, originalHeight * 0.16f, originalWidth * 0.4f, originalHeight * 0.1f);
	/// <summary>
	/// Covers the whole virtual canvas; FadeScreen draws the black texture over it.
	/// </summary>
	static Rect FullScreenRect = new Rect(0, 0, originalWidth, originalHeight);
	static Rect loadingScreenRect = new Rect(originalWidth * 0.4f, originalHeight * 0.45f, originalWidth * 0.2f, originalHeight * 0.1f);

	private GameManager gameManager;

	public GUISkin guiSkin;
	public GUISkin mySkin;
	public GUIStyle myStyle;
	private GUIStyle tinyButtonStyle;
	private GUIStyle textFieldStyle;
	private GUIStyle tinyButtonSelectedStyle;

	public GameObject playerPrefab;
	public string startingWeaponName;

	public Texture2D blackScreen;

	public GameObject roomCamera;
	public Texture2D lodingTexture;

	/// <summary>
	/// One team's spawn points, set in the inspector; teamName is hidden there and assigned in
	/// Awake.
	/// </summary>
	[System.Serializable]
	public class AllTeams
	{
		[HideInInspector]
		public string teamName;
		public List<Transform> spawnPoints;
	}

	public AllTeams team_1;
	public AllTeams team_2;
	[HideInInspector]
	public Color team_1_Color = Color.cyan;

	[HideInInspector]
	public Color team_2_Color = Color.yellow;

	/// <summary>
	/// Drives both which controls Update enables and whether OnGUI draws the pause screen.
	/// </summary>
	[HideInInspector]
	public bool isPaused;
	/// <summary>
	/// Found in Awake as the child named "EnableHelper"; Update keeps it active exactly when the
	/// game is not paused.
	/// </summary>
	[System.NonSerialized]
	public GameObject enableHelper;
	/// <summary>
	/// Chooses between the scoreboard (true) and the key help list in OnGUIPaused; Awake sets it to
	/// true.
	/// </summary>
	private bool playerList;
	private int resolutionIndex = 3;
	private Resolution[] resolutions;
	private string[] QualityNames;
	private Vector2 scroll;
	private Vector2 scroll2;
	private Vector2 scroll3;
	/// <summary>
	/// 1 means the black screen is fading in; only LoadMap sets it.
	/// </summary>
	private int fadeDir = 0;
	private float fadeValue = 0.0f;
	private float nextUpdateTime = 0.0f;
	private float updateRate = 5.0f;
	/// <summary>
	/// Copy of gameManager.players sorted by kills, most first, refilled by FixedUpdate while
	/// paused or in DM.
	/// </summary>
	private List<GameManager.Player> allPlayers = new List<GameManager.Player>();

	public List<Transform> allSpawnPoints = new List<Transform>();

	/// <summary>
	/// roundDuration is in seconds and referenceTime is the Time.time the round started;
	/// currentRoundTime is the remaining time, never below zero.
	/// </summary>
	private int roundDuration;
	private float referenceTime;
	private float currentRoundTime;
	[HideInInspector]
	public string gameMode;
	/// <summary>
	/// Makes FixedUpdate start RoundEnded only once per round; Restart clears it.
	/// </summary>
	private bool roundEnded = false;
	private int team1Score;
	private int team2Score;
	private string finalText = string.Empty;
	/// <summary>
	/// OnGUI adds Time.deltaTime to this while the result banner shows, and hides the banner once
	/// it reaches 15.
	/// </summary>
	private float finalTextTimer = 0.0f;
	private string leadingPlayer;
	/// <summary>
	/// Set when leaving the room; keeps the controls disabled even though leaving also unpauses.
	/// </summary>
	private bool leaving;
	/// <summary>
	/// Escape toggles pause only once this is true.
	/// </summary>
	public bool joinedBattle = false;

	private Vector3 scale;

	/// <summary>
	/// While true, FixedUpdate does not count the round down; WaitBeforeCheck clears it 0.3 s after
	/// Awake.
	/// </summary>
	private bool delayAction = true;

	/// <summary>
	/// Camera sensitivity, 0.01 to 2 on the sliders, saved under the PlayerPrefs key "Sensibility".
	/// </summary>
	private float sensitivitySlider = 0.5f;

	/// <summary>
	/// One-shot trigger for the Join button in MainMenu, cleared at the end of each MainMenu pass.
	/// </summary>
	private bool continuePressed = false;

	private bool isInChat = false;
	private Vector2 scrollChat;
	private string textChat = string.Empty;

	/// <summary>
	/// 1-based index of the MainMenu button chosen without the mouse; applySelectedButton fires it
	/// once and MainMenu then clears it.
	/// </summary>
	private int currentButtonSelected = -1;
	private bool applySelectedButton = false;
	private float oldVerticalAxis = 0.0f;
	private float delaySelect = 0.0f;

	/// <summary>
	/// Comparison for List.Sort that returns B's kills minus A's, so players with more kills come
	/// first. With A at 3 kills and B at 7 it returns 4, which places B before A.
	/// </summary>
	private static int SortPlayers(GameManager.Player A, GameManager.Player B)
	{
		return (B.kills - A.kills);
	}

	/// <summary>
	/// Sets the initial state before any frame runs; mySkin and team_1/team_2 must be assigned in
	/// the inspector.
	/// </summary>
	void Awake()
	{
		gameManager = GetComponent<GameManager>();
		isPaused = true;
		resolutions = Screen.resolutions;
		// Starts at the middle of the resolution list; with 7 entries, (7 - 1) / 2 = 3.
		resolutionIndex = ((resolutions.Length - 1) / 2);
		QualityNames = QualitySettings.names;
		playerList = true;

		enableHelper = transform.FindChild("EnableHelper").gameObject;
		team_1.teamName = "Team A";
		team_2.teamName = "Team B";
		team_1_Color = Color.cyan;
		team_2_Color = Color.yellow;

		// The round length and mode come from GameManager's static fields, so they are set before
		// this scene loads.
		roundDuration = GameManager.roundDuration;
		gameMode = GameManager.gameMode;

		referenceTime = Time.time;

		// Team one's points come first, then team two's.
		allSpawnPoints.Clear();
		foreach (Transform sp in team_1.spawnPoints)
		{
			allSpawnPoints.Add(sp);
		}
		foreach (Transform sp in team_2.spawnPoints)
		{
			allSpawnPoints.Add(sp);
		}

		// The delay coroutine starts only when Time.time is above zero; otherwise delayAction
		// keeps its initial true.
		if (referenceTime > 0.0f)
		{
			StartCoroutine(WaitBeforeCheck());
		}

		// The button and text field styles come from mySkin.
		tinyButtonStyle = mySkin.button;
		textFieldStyle = mySkin.textField;
		tinyButtonSelectedStyle = mySkin.button;

		SpawnPickupWeapons();

		sensitivitySlider = 0.5f;
		// Restores the saved sensitivity and falls back to 0.5 when nothing has been saved.
		if (PlayerPrefs.HasKey("Sensibility"))
		{
			sensitivitySlider = PlayerPrefs.GetFloat("Sensibility");
		}
	}

	void Start()
	{

	}

	IEnumerator WaitBeforeCheck()
	{
		delayAction = true;
		yield return new WaitForSeconds(0.3f);
		delayAction = false;
	}

	/// <summary>
	/// Escape flips pause, only after joining, and also leaves chat. Every frame the control state
	/// is then pushed to GameInput: all off while paused, all on while playing, and all off again
	/// while leaving.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && joinedBattle)
		{
			isPaused = !isPaused;
			isInChat = false;
		}
		if (isPaused)
		{
			if (enableHelper.activeSelf)
			{
				enableHelper.SetActive(false);
			}
			GameInput.SetMoveJoystickEnable(false);
			GameInput.SetJumpButtonEnable(false);
			GameInput.SetAimButtonEnable(false);
			GameInput.SetActivateButtonEnable(false);
			GameInput.SetChangeButtonEnable(false);
			GameInput.SetChangeLeftButtonEnable(false);
			GameInput.SetReloadButtonEnable(false);
			GameInput.SetCanSwipe(false);
		}
		else
		{
			if (!enableHelper.activeSelf)
			{
				enableHelper.SetActive(true);
			}
			if (!leaving)
			{
				GameInput.SetMoveJoystickEnable(true);
				GameInput.SetJumpButtonEnable(true);
				GameInput.SetAimButtonEnable(true);
				GameInput.SetActivateButtonEnable(true);
				GameInput.SetChangeButtonEnable(true);
				GameInput.SetChangeLeftButtonEnable(true);
				GameInput.SetReloadButtonEnable(true);
				GameInput.SetCanSwipe(true);
			}
			else
			{
				GameInput.SetMoveJoystickEnable(false);
				GameInput.SetJumpButtonEnable(false);
				GameInput.SetAimButtonEnable(false);
				GameInput.SetActivateButtonEnable(false);
				GameInput.SetChangeButtonEnable(false);
				GameInput.SetChangeLeftButtonEnable(false);
				GameInput.SetReloadButtonEnable(false);
				GameInput.SetCanSwipe(false);
			}
		}
	}

	void FixedUpdate()
	{
		// In DM the HUD shows the leading player every frame, so the list is refreshed even when
		// not paused.
		if (isPaused || gameMode == "DM")
		{
			allPlayers.Clear();
			foreach (GameManager.Player player in gameManager.players)
			{
				allPlayers.Add(player);
			}

			if (allPlayers != null)
			{
				allPlayers.Sort(SortPlayers);
				// The first entry after sorting has the most kills; List.Sort is not stable, so
				// the order among tied players is not fixed.
				leadingPlayer = allPlayers[0].name;
			}
		}

		// Counting starts only after the 0.3 s delay set up in Awake.
		if (!delayAction)
		{
			// Remaining time is roundDuration minus the time elapsed since referenceTime. With
			// roundDuration 300, referenceTime 10 and Time.time 130, remainingTime = 180 s.
			float remainingTime = roundDuration - (Time.time - referenceTime);
			if (remainingTime > 0)
			{
				currentRoundTime = remainingTime;
			}
			else
			{
				currentRoundTime = 0.0f;
				// The flag is set right after the coroutine starts, so later steps with zero time
				// left do not start it again.
				if (!roundEnded)
				{
					StartCoroutine(RoundEnded());
					roundEnded = true;
				}
			}
		}

		// The scores are copied every physics step, so RoundEnded compares current values.
		team1Score = gameManager.Team1Score;
		team2Score = gameManager.Team2Score;
	}

	/// <summary>
	/// Builds the result text, works out whether the local player won, shows the room camera, waits
	/// 5 seconds, sends the analytics event, then starts Restart.
	/// </summary>
	IEnumerator RoundEnded()
	{
		gameMode = GameManager.gameMode;
		string winTeamName = string.Empty;

		// In TDM the higher score wins; on equal scores the text says "Draw" and winTeamName stays
		// empty.
		if (gameMode == "TDM")
		{
			if (team1Score == team2Score)
			{
				finalText = "Draw... Restarting";
			}
			if (team1Score > team2Score)
			{
				finalText = team_1.teamName + " Won... Restarting";
				winTeamName = team_1.teamName;
			}
			if (team1Score < team2Score)
			{
				finalText = team_2.teamName + " Won... Restarting";
				winTeamName = team_2.teamName;
			}
		}
		else
		{
			// Outside TDM the winner is the player with the most kills from the last FixedUpdate
			// refresh.
			finalText = leadingPlayer + " is Winner... Restarting";
		}

		// Reset so the banner in OnGUI counts its 15 seconds from this round's end.
		finalTextTimer = 0.0f;
		bool playerWin = false;

		if (gameMode == "TDM")
		{
			string playerTeamName = gameManager.myPlayer.teamName;
			playerWin = (playerTeamName == winTeamName);
		}
		else
		{
			playerWin = (gameManager.myPlayer.name == leadingPlayer);
		}

		// The room camera stays active through the 5-second wait before the restart.
		roomCamera.SetActive(true);
		yield return new WaitForSeconds(5.0f);

		// Kills and deaths are read after the wait, so they include anything that changed during
		// it.
		Analytics.CustomEvent("SpGameOver", new Dictionary<string, object>
		{
			
			{ "players", GameManager.maxPlayers },
			{ "mode", GameManager.gameMode },
			{ "win", playerWin},
			{ "kills", gameManager.myPlayer.kills },
			{ "deaths", gameManager.myPlayer.deaths }
			
		});

		StartCoroutine(Restart());
	}

	/// <summary>
	/// Resets the round clock, lets GameManager restart, and removes every RagdollController object
	/// left in the scene. It waits 0.2 s before clearing roundEnded, so the banner shows for about
	/// 5.2 s in all.
	/// </summary>
	IEnumerator Restart()
	{
		referenceTime = Time.time;
		gameManager.OnRestart();

		RagdollController[] ragdolls = FindObjectsOfType<RagdollController>();
		if (ragdolls != null && ragdolls.Length > 0)
		{
			foreach (RagdollController ragdoll in ragdolls)
			{
				Destroy(ragdoll.gameObject);
			}
		}

		// Holding roundEnded true for this short wait keeps the result banner visible until the
		// restart settles.
		yield return new WaitForSeconds(0.2f);
		roundEnded = false;
		SpawnPickupWeapons();
	}

	void OnGUI()
	{
		// The scale factors map virtual units to pixels; at 1920x1080 they are 1.5 and 1.35.
		scale.x = Screen.width / originalWidth;
		scale.y = Screen.height / originalHeight;
		scale.z = 1.0f;
		// The previous matrix is saved so it can be restored at the end, which keeps the scaling
		// out of any other OnGUI code.
		Matrix4x4 svMat = GUI.matrix;

		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
		GUI.skin = guiSkin;
		if (isPaused)
		{
			GUI.color = secondAlfaColor;
			OnGUIPaused();
		}

		GUI.color = alfaColor;

		int minutes;
		int seconds;

		// The remaining time is rounded up before it is split, so 125.3 s becomes 126 and shows
		// "02:06". Minutes wrap at 60.
		float t = Mathf.CeilToInt(currentRoundTime);
		seconds = Mathf.FloorToInt(t % 60f);
		minutes = Mathf.FloorToInt(t / 60f % 60f);

		string timerText = string.Format("{0:00}:{1:00}", minutes, seconds);

		if (gameMode == "TDM")
		{
			GUI.Box(timerRect, timerText);

			GUILayout.BeginArea(TDMTeamOneRect);
			GUILayout.BeginHorizontal("box", GUILayout.Width(originalWidth * 0.15f));
			GUI.color = team_1_Color;
			GUILayout.Label(team_1.teamName + ":");
			GUILayout.Space(originalWidth * 0.01f);
			GUI.color = Color.white;
			GUILayout.Label(team1Score.ToString());
			GUILayout.EndHorizontal();
			GUILayout.EndArea();

			GUI.color = alfaColor;
			GUILayout.BeginArea(TDMTeamTwoRect);
			GUILayout.BeginHorizontal("box", GUILayout.Width(originalWidth * 0.15f));
			GUI.color = team_2_Color;
			GUILayout.Label(team_2.teamName + ":");
			GUILayout.Space(originalWidth * 0.01f);
			GUI.color = Color.white;
			GUILayout.Label(team2Score.ToString());
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
		else
		{
			GUI.Box(timerRect2, timerText);
			GUI.color = alfaColor;
			GUI.Box(LeadingPlayerRect, "Leading Player: " + leadingPlayer);
		}
		GUI.color = Color.white;

		// The result banner shows while the round has ended and less than 15 s of frame time has
		// passed.
		if (roundEnded && finalTextTimer < 15.0f)
		{
			GUI.Box(RoundEndedRect, finalText);
			finalTextTimer += Time.deltaTime;
		}

		// Drawn last so the fade covers the HUD and the pause screen.
		FadeScreen();
		GUI.matrix = svMat;
	}

	/// <summary>
	/// GUI window function for a menu with buttons stacked on the right, a scrollable player list
	/// on the left and a sensitivity slider at the bottom. Buttons are numbered in draw order, from
	/// 1, for keyboard selection.
	/// </summary>
	void MainMenu(int windowID)
	{
		GUI.FocusWindow(windowID);
		int buttonIndex = 0;

		float xPos = mainMenuWidth * 0.7f;
		float width = mainMenuWidth * 0.25f;
		float height = mainMenuHeight * 0.13f;

		// A spectator without a shooter joins the team with fewer players, and team one on a tie:
		// 3 against 2 picks team two, 2 against 2 picks team one.
		if (gameMode == "TDM")
		{
			bool joinTeamOne = false;
			bool joinTeamTwo = false;
			if (gameManager.myPlayer.shooter == null && gameManager.myPlayer.teamName == "Spectators")
			{
				int countTeamOne = 0;
				int countTeamTwo = 0;

				foreach (GameManager.Player p in allPlayers)
				{
					if (p.teamName == team_1.teamName)
						countTeamOne++;
					else if (p.teamName == team_2.teamName)
						countTeamTwo++;
				}
				if (countTeamOne > countTeamTwo)
					joinTeamTwo = true;
				else
					joinTeamOne = true;
			}

			// Join is enabled only for a spectator who has no shooter yet.
			if (gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators")
			{
				GUI.enabled = false;
			}
			else
			{
				GUI.enabled = true;
			}

			// Fires on a click, on continuePressed, or on a keyboard selection of this index. The
			// last two count only while the button is enabled.
			if (GUI.Button(new Rect(xPos, (mainMenuHeight * 0.1f) + (height * buttonIndex), width, height), "Join", (currentButtonSelected == 1 + buttonIndex) ? tinyButtonSelectedStyle : tinyButtonStyle) || (GUI.enabled && continuePressed) || (GUI.enabled && currentButtonSelected == 1 + buttonIndex && applySelectedButton))
			{

				if (gameManager.myPlayer.shooter == null)
				{
					gameManager.SpawnPlayer(joinTeamOne ? team_1.teamName : team_2.teamName);
				}
				else
				{
					SwapTeams(joinTeamOne ? team_1.teamName : team_2.teamName);
				}
				isPaused = false;
				// DontRequireReceiver avoids an error when no component handles PlayerJoinedTeam.
				gameObject.SendMessage("PlayerJoinedTeam", joinTeamOne ? team_1.teamName : team_2.teamName, SendMessageOptions.DontRequireReceiver);
			}
			buttonIndex++;
		}
		else
		{
			if ((gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators"))
			{
				GUI.enabled = false;
			}
			else
			{
				GUI.enabled = true;
			}

			if (GUI.Button(new Rect(xPos, (mainMenuHeight * 0.1f) + (height * buttonIndex), width, height), "Join", (currentButtonSelected == 1 + buttonIndex) ? tinyButtonSelectedStyle : tinyButtonStyle) || (GUI.enabled && continuePressed) || (GUI.enabled && currentButtonSelected == 1 + buttonIndex && applySelectedButton))
			{
				if (gameManager.myPlayer.shooter == null)
				{
					// Outside TDM every player spawns into team one, and the message reports
					// "battle" instead of a team name.
					gameManager.SpawnPlayer(team_1.teamName);
				}
				else
				{
					SwapTeams(team_1.teamName);
				}

				isPaused = false;
				gameObject.SendMessage("PlayerJoinedTeam", "battle", SendMessageOptions.DontRequireReceiver);
			}
			buttonIndex++;
		}

		// Re-enabled so the buttons after Join are always clickable.
		GUI.enabled = true;

		// Resume is drawn only when the player has a shooter. With it, Leave Room is button 3;
		// without it, Leave Room is button 2.
		if (gameManager.myPlayer.shooter != null)
		{
			if (GUI.Button(new Rect(xPos, (mainMenuHeight * 0.1f) + (height * buttonIndex), width, height), "Resume", (currentButtonSelected == 1 + buttonIndex) ? tinyButtonSelectedStyle : tinyButtonStyle) || (currentButtonSelected == 1 + buttonIndex && applySelectedButton))
			{
				isPaused = false;
			}
			buttonIndex++;
		}

		if (GUI.Button(new Rect(xPos, (mainMenuHeight * 0.1f) + (height * buttonIndex), width, height), "Leave Room", (currentButtonSelected == 1 + buttonIndex) ? tinyButtonSelectedStyle : tinyButtonStyle) || (currentButtonSelected == 1 + buttonIndex && applySelectedButton))
		{
			LeaveRoom();
		}
		buttonIndex++;

		GUI.color = secondAlfaColor;

		float playerListLabelHeight = (mainMenuHeight * 0.075f);

		GUILayout.Space(mainMenuHeight * 0.05f);
		scroll3 = GUILayout.BeginScrollView(scroll3, GUILayout.Width(mainMenuWidth * 0.68f), GUILayout.Height(mainMenuHeight * 0.8f));
		// Each team gets a coloured heading and then its own rows, and the local player's row is
		// tinted yellow.
		if (gameMode == "TDM")
		{
			GUILayout.BeginHorizontal(string.Empty, GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(playerListLabelHeight));
			GUILayout.FlexibleSpace();
			GUI.color = team_1_Color;
			GUILayout.Label(team_1.teamName, GUILayout.Height(playerListLabelHeight));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			foreach (GameManager.Player p in allPlayers)
			{
				if (p.teamName == team_1.teamName)
				{
					if (gameManager.myPlayer.name == p.name)
						GUI.color = Color.yellow;
					else
						GUI.color = Color.white;
					GUILayout.BeginHorizontal("box", GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label(p.name, GUILayout.Width(mainMenuWidth * 0.2f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label("Kills: " + p.kills.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label("Deaths: " + p.deaths.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(playerListLabelHeight));
					GUILayout.EndHorizontal();
				}
			}

			GUILayout.BeginHorizontal(string.Empty, GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(playerListLabelHeight));
			GUILayout.FlexibleSpace();
			GUI.color = team_2_Color;
			GUILayout.Label(team_2.teamName, GUILayout.Height(playerListLabelHeight));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			foreach (GameManager.Player p in allPlayers)
			{
				if (p.teamName == team_2.teamName)
				{
					if (gameManager.myPlayer.name == p.name)
						GUI.color = Color.yellow;
					else
						GUI.color = Color.white;
					GUILayout.BeginHorizontal("box", GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label(p.name, GUILayout.Width(mainMenuWidth * 0.2f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label("Kills: " + p.kills.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label("Deaths: " + p.deaths.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(playerListLabelHeight));
					GUILayout.EndHorizontal();
				}
			}
		}
		else
		{
			GUILayout.BeginHorizontal(string.Empty, GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(playerListLabelHeight));
			GUILayout.FlexibleSpace();
			GUI.color = Color.green;
			GUILayout.Label("All Players");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			foreach (GameManager.Player p in allPlayers)
			{
				if (p.teamName != "Spectators")
				{
					if (gameManager.myPlayer.name == p.name)
						GUI.color = Color.yellow;
					else
						GUI.color = Color.white;
					GUILayout.BeginHorizontal("box", GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label(p.name, GUILayout.Width(mainMenuWidth * 0.2f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label("Kills: " + p.kills.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(playerListLabelHeight));
					GUILayout.Label("Deaths: " + p.deaths.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(playerListLabelHeight));
					GUILayout.EndHorizontal();
				}
			}
		}
		GUILayout.EndScrollView();

		// Cleared after every button has been checked, so each trigger acts in a single pass.
		continuePressed = false;
		applySelectedButton = false;

		GUI.color = Color.white;
		GUI.Label(new Rect(mainMenuWidth * 0.1f, mainMenuHeight * 0.9f, mainMenuWidth * 0.2f, mainMenuHeight * 0.09f), "Sensitivity", myStyle);
		float newSensSliderValue = GUI.HorizontalSlider(new Rect(mainMenuWidth * 0.3f, mainMenuHeight * 0.9f, mainMenuWidth * 0.3f, mainMenuHeight * 0.09f), sensitivitySlider, 0.01f, 2.0f, mySkin.horizontalSlider, mySkin.horizontalSliderThumb);
		// A change is saved to PlayerPrefs and pushed to GameInput at once.
		if (newSensSliderValue != sensitivitySlider)
		{
			sensitivitySlider = newSensSliderValue;
			PlayerPrefs.SetFloat("Sensibility", newSensSliderValue);
			GameInput.Instance.rotateSensitivity = newSensSliderValue;
		}
	}

	/// <summary>
	/// Draws the pause screen straight into OnGUI's scaled space rather than as a window. Buttons
	/// are 192x56 with 8 units between them, in a column at x 883; the first starts at y 184 and
	/// each next one is 64 lower.
	/// </summary>
	void OnGUIPaused()
	{
		GUI.color = Color.white;
		float width = originalWidth * 0.15f;
		float height = originalHeight * 0.07f;

		float xPos = originalWidth * 0.69f;
		float yPos = originalHeight * 0.15f;

		if (gameMode == "TDM")
		{
			bool joinTeamOne = false;
			bool joinTeamTwo = false;
			// Same team balancing as in MainMenu: the smaller team, and team one on a tie.
			if (gameManager.myPlayer.shooter == null && gameManager.myPlayer.teamName == "Spectators")
			{
				int countTeamOne = 0;
				int countTeamTwo = 0;

				foreach (GameManager.Player p in allPlayers)
				{
					if (p.teamName == team_1.teamName)
						countTeamOne++;
					else if (p.teamName == team_2.teamName)
						countTeamTwo++;
				}
				if (countTeamOne > countTeamTwo)
					joinTeamTwo = true;
				else
					joinTeamOne = true;
			}
			if (gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators")
			{
				GUI.enabled = false;
			}
			else
			{
				GUI.enabled = true;
			}

			if (gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators")
			{
				GUI.enabled = false;
			}
			else
			{
				GUI.enabled = true;
			}

			yPos += height + (originalHeight * 0.01f);
			if (GUI.Button(new Rect(xPos, yPos, width, height), "Join"))
			{
				if (gameManager.myPlayer.shooter == null)
				{
					gameManager.SpawnPlayer(joinTeamOne ? team_1.teamName : team_2.teamName);
				}
				else
				{
					SwapTeams(joinTeamOne ? team_1.teamName : team_2.teamName);
				}
				isPaused = false;
				gameObject.SendMessage("PlayerJoinedTeam", joinTeamOne ? team_1.teamName : team_2.teamName, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			if ((gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators"))
			{
				GUI.enabled = false;
			}
			else
			{
				GUI.enabled = true;
			}

			yPos += height + (originalHeight * 0.01f);
			if (GUI.Button(new Rect(xPos, yPos, width, height), "Join"))
			{
				if (gameManager.myPlayer.shooter == null)
				{
					gameManager.SpawnPlayer(team_1.teamName);
				}
				else
				{
					SwapTeams(team_1.teamName);
				}

				isPaused = false;
				gameObject.SendMessage("PlayerJoinedTeam", "battle", SendMessageOptions.DontRequireReceiver);
			}
		}


		GUI.enabled = true;

		if (gameManager.myPlayer.shooter != null)
		{
			yPos += height + (originalHeight * 0.01f);
			if (GUI.Button(new Rect(xPos, yPos, width, height), "Resume"))
			{
				isPaused = false;
			}
		}
		yPos += height + (originalHeight * 0.01f);
		// Muting sets the volume to 0; unmuting sets it to 1, not to whatever level it had before.
		bool soundOn = AudioListener.volume > 0.0f;
		if (GUI.Button(new Rect(xPos, yPos, width, height), (soundOn) ? "Sound On" : "Sound Off"))
		{
			AudioListener.volume = (soundOn) ? 0.0f : 1.0f;
		}

		yPos += height + (originalHeight * 0.01f);
		if (GUI.Button(new Rect(xPos, yPos, width, height), "Leave Room"))
		{
			LeaveRoom();
		}


		// Sensitivity panel in the lower middle, using the same PlayerPrefs key and GameInput
		// field as MainMenu.
		GUI.Box(new Rect(originalWidth * 0.475f, originalHeight * 0.73f, (originalWidth * 0.1875f) + (originalWidth * 0.0005f), originalHeight * 0.1f), string.Empty);
		GUI.Label(new Rect(originalWidth * 0.485f, originalHeight * 0.71f, originalWidth * 0.15f, originalHeight * 0.1f), "Camera sensitivity");
		float newSlideValue = GUI.HorizontalSlider(new Rect(originalWidth * 0.495f, originalHeight * 0.79f, originalWidth * 0.15f, originalHeight * 0.1f), sensitivitySlider, 0.01f, 2.0f, mySkin.horizontalSlider, mySkin.horizontalSliderThumb);
		if (newSlideValue != sensitivitySlider)
		{
			sensitivitySlider = newSlideValue;
			PlayerPrefs.SetFloat("Sensibility", newSlideValue);
			GameInput.Instance.rotateSensitivity = newSlideValue;
		}
		// The group and the scroll view are both 600x376.5 units. scroll3 is shared with MainMenu,
		// so both views keep the same scroll position.
		GUI.BeginGroup(new Rect(originalWidth * 0.2f, originalHeight * 0.23f, (originalWidth * 0.46875f), (originalHeight * 0.470625f)));

		GUI.color = Color.white;
		scroll3 = GUILayout.BeginScrollView(scroll3, GUILayout.Width(originalWidth * 0.46875f), GUILayout.Height(originalHeight * 0.470625f));

		// Shows either the key help list or the scoreboard, depending on playerList.
		if (!playerList)
		{
			GUI.color = new Color(20.0f, 20.0f, 0, 0.6f);
			GUILayout.Label("P - Pause Menu");
			GUILayout.Label("T - Chat / Enter - send");
			GUILayout.Label("C - crouch");
			GUILayout.Label("LMB - fire");
			GUILayout.Label("RMB - aim");
			GUILayout.Label("F - weapon pick up");
			GUILayout.Label("R - reload");
			GUILayout.Label("Left Shift - run");
			GUILayout.Label("Space - jump");
			GUILayout.Label("1/2 - weapon change");
		}
		else
		{
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
			if (gameMode == "TDM")
			{
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUI.color = team_1_Color;
				GUILayout.Label(team_1.teamName);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();

				foreach (GameManager.Player p in allPlayers)
				{
					if (p.teamName == team_1.teamName)
					{
						if (gameManager.myPlayer.name == p.name)
							GUI.color = Color.yellow;
						else
							GUI.color = Color.white;
						GUILayout.BeginHorizontal("box");
						GUILayout.Label(p.name, GUILayout.Width(originalWidth * 0.146f));
						GUILayout.Label("Kills: " + p.kills.ToString(), GUILayout.Width(originalWidth * 0.1123f));
						GUILayout.Label("Deaths: " + p.deaths.ToString(), GUILayout.Width(originalWidth * 0.1123f));
						GUILayout.EndHorizontal();
					}
				}

				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUI.color = team_2_Color;
				GUILayout.Label(team_2.teamName);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();

				foreach (GameManager.Player p in allPlayers)
				{
					if (p.teamName == team_2.teamName)
					{
						if (gameManager.myPlayer.name == p.name)
							GUI.color = Color.yellow;
						else
							GUI.color = Color.white;
						GUILayout.BeginHorizontal("box");
						GUILayout.Label(p.name, GUILayout.Width(originalWidth * 0.146f));
						GUILayout.Label("Kills: " + p.kills.ToString(), GUILayout.Width(originalWidth * 0.1123f));
						GUILayout.Label("Deaths: " + p.deaths.ToString(), GUILayout.Width(originalWidth * 0.1123f));
						GUILayout.EndHorizontal();
					}
				}
			}
			else
			{
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUI.color = Color.green;
				GUILayout.Label("All Players");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();

				foreach (GameManager.Player p in allPlayers)
				{
					if (p.teamName != "Spectators")
					{
						if (gameManager.myPlayer.name == p.name)
							GUI.color = Color.yellow;
						else
							GUI.color = Color.white;
						GUILayout.BeginHorizontal("box");
						GUILayout.Label(p.name, GUILayout.Width(originalWidth * 0.146f));
						GUILayout.Label("Kills: " + p.kills.ToString(), GUILayout.Width(originalWidth * 0.1123f));
						GUILayout.Label("Deaths: " + p.deaths.ToString(), GUILayout.Width(originalWidth * 0.1123f));
						GUILayout.EndHorizontal();
					}
				}
			}
		}

		GUILayout.EndScrollView();

		GUI.EndGroup();

		GUI.color = Color.white;
	}

	/// <summary>
	/// Lists Screen.resolutions in a scroll view and highlights the entry equal to the 1280x800
	/// virtual size, not the current one. A click records the index but applies it only in full
	/// screen.
	/// </summary>
	void Resolutions()
	{
		GUILayout.BeginVertical();
		GUILayout.Label("Resolution");
		scroll = GUILayout.BeginScrollView(scroll, GUILayout.Width(140), GUILayout.Height(100));
		GUILayout.BeginVertical();
		for (int i = 0; i < resolutions.Length; i++)
		{
			if (resolutions[i].width == originalWidth && resolutions[i].height == originalHeight)
			{
				GUI.color = new Color(0, 20.0f, 20.0f, 0.6f);
			}
			else
			{
				GUI.color = new Color(20.0f, 20.0f, 20.0f, 0.6f);
			}
			if (GUILayout.Button(resolutions[i].width + " x " + resolutions[i].height))
			{
				resolutionIndex = i;
				if (Screen.fullScreen)
				{
					Screen.SetResolution(resolutions[resolutionIndex].width, resolutions[resolutionIndex].height, true);
				}
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Lists the quality levels and highlights the current one by matching names. A click sets that
	/// level, passing true so expensive changes are applied too.
	/// </summary>
	void QualityWindow()
	{
		GUILayout.BeginVertical();
		GUI.color = Color.white;
		GUILayout.Label("Quality");
		scroll2 = GUILayout.BeginScrollView(scroll2, GUILayout.Width(140), GUILayout.Height(100));
		GUILayout.BeginVertical();
		for (int i = 0; i < (QualityNames.Length); i++)
		{
			if (QualityNames[i] == QualityNames[QualitySettings.GetQualityLevel()])
			{
				GUI.color = new Color(0, 20.0f, 20.0f, 0.6f);
			}
			else
			{
				GUI.color = new Color(20.0f, 20.0f, 20.0f, 0.6f);
			}
			if (GUILayout.Button(QualityNames[i]))
			{
				QualitySettings.SetQualityLevel(i, true);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Each OnGUI call while fading raises the black screen's alpha by Time.deltaTime, clamped to
	/// 1, and draws a 245x52 loading texture centred on the canvas.
	/// </summary>
	void FadeScreen()
	{
		if (fadeDir == 1) //fade in
		{
			fadeValue += fadeDir * Time.deltaTime;
			fadeValue = Mathf.Clamp01(fadeValue);
			GUI.color = new Color(1.0f, 1.0f, 1.0f, fadeValue);
			GUI.DrawTexture(FullScreenRect, blackScreen);

			float width = 245.0f;
			float height = 52.0f;
			GUI.DrawTexture(new Rect((originalWidth * 0.5f) - (width * 0.5f), (originalHeight * 0.5f) - (height * 0.5f), width, height), lodingTexture);
		}
	}

	/// <summary>
	/// Needs an existing shooter: the team name is set first, then the shooter is sent the
	/// "SwapTeams" message.
	/// </summary>
	void SwapTeams(string teamName)
	{
		gameManager.myPlayer.teamName = teamName;
		gameManager.myPlayer.shooter.SendMessage("SwapTeams");
	}

	void LeaveRoom()
	{
		OnLeftRoom();
	}

	/// <summary>
	/// Starts the fade, waits one second so it can show, raises the background loading priority,
	/// then waits until the scene has loaded asynchronously.
	/// </summary>
	IEnumerator LoadMap(string sceneName)
	{
		fadeDir = 1;
		yield return new WaitForSeconds(1.0f);

		Application.backgroundLoadingPriority = ThreadPriority.High;
		AsyncOperation async = Application.LoadLevelAsync(sceneName);

		// Wait until the level has loaded
		yield return async;

		Debug.Log("Loading complete");
	}

	/// <summary>
	/// Handled the same way as leaving the room. Unpausing while leaving sends Update down the
	/// leaving branch, so the controls stay off during the load.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		print("Disconnected from Photon");
		leaving = true;
		isPaused = false;
		roomCamera.SetActive(true);
		StartCoroutine(LoadMap("MainMenu"));
	}

	void OnLeftRoom()
	{
		leaving = true;
		isPaused = false;
		roomCamera.SetActive(true);
		StartCoroutine(LoadMap("MainMenu"));
	}

	/// <summary>
	/// Called from Awake and at the end of each Restart.
	/// </summary>
	void SpawnPickupWeapons()
	{
	}
}
