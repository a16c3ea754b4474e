/*
 * Gathers touch input from named on-screen buttons, a move joystick and swipe gestures, and hands
 * it to other scripts through static getters that go through the Instance set in Awake. Swipe
 * handlers pick one finger and add its movement into rotationCumul. GetRotateAxisX/Y return that
 * total and flag it for clearing, and the clearing happens at the next Update or swipe event.
 * Update turns a joystick held far forward into a run flag. When USE_MOBILE_INPUT is false,
 * rotation comes from the mouse axes and the move, button and activate getters report zero or
 * false.
 */
using UnityEngine;

//---------------------------------------------------------------

public class GameInput : MonoBehaviour
{
	/// <summary>
	/// Pairs a weapon name with the texture that OnPlayerWeaponChange puts on the reload button
	/// when the name matches.
	/// </summary>
	[System.Serializable]
	public class UIWeaponIcon
	{
		public string		weaponName;
		public Texture		texture;
	}

	public static bool ENABLE_AUTOSHOOT = false;

	/// <summary>
	/// Read by every mobile-or-fallback getter at call time, so changing it takes effect on the
	/// next read.
	/// </summary>
	public static bool USE_MOBILE_INPUT = true;
	public static bool CameraControlEnabled;
	/// <summary>
	/// Searched in array order, and the first entry whose name matches is used.
	/// </summary>
	public UIWeaponIcon[] weaponIcons;

	//-----------------------------------------------------------

	AimButton     AimButton;
	/// <summary>
	/// Each control keeps two parts: its game component, which is polled for state, and its
	/// EasyButton or EasyJoystick, which supplies rects, hit tests and textures.
	/// </summary>
	EasyButton    AimEasyButton;
	Rect          AimButtonRect;

	JumpButton    JumpButton;
	EasyButton    JumpEasyButton;
	Rect          JumpButtonRect;

	ActivateButton ActivateButton;
	EasyButton     ActivateEasyButton;
	Rect           ActivateButtonRect;

	ChangeButton   ChangeButton;
	EasyButton     ChangeEasyButton;

	ChangeLeftButton   ChangeLeftButton;
	EasyButton         ChangeLeftEasyButton;

	EasyButton		WeapBackgroundTextureButton;

	ReloadButton	ReloadButton;
	EasyButton      ReloadEasyButton;

	MoveJoystick    MoveJoystick;
	EasyJoystick    MoveEasyJoystick; 
	Rect            MoveJoystickRect;

	public bool         weaponHasReload;

	/// <summary>
	/// Set when a rotate axis is read. RefreshRotationReset then zeroes that component of
	/// rotationCumul, so the next read starts from movement made after the last one.
	/// </summary>
	bool				rotationResetX;
	bool				rotationResetY;

	public static GameInput Instance;

	//---------------------------------------------------------------

	void CalculateScreenFactor()
	{
		// Only use on devices.
		if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ){
			// Screen size in inches is pixels divided by dpi. For example, 1920x1080 at 400 dpi
			// gives 4.8 by 2.7 inches.
			float xScreenSize = ((float)Screen.width/Screen.dpi);
			float yScreenSize = ((float)Screen.height/Screen.dpi);

			// With the 4.8 by 2.7 example the diagonal is about 5.51 inches, giving a factor of
			// about 0.92, which is kept because it is below 1. A 9 inch diagonal gives 1.5, which
			// squares to 2.25 and is clamped to 2.
			double diagonalScreenSize = Mathf.Sqrt(Mathf.Pow(xScreenSize, 2) + Mathf.Pow(yScreenSize, 2));
			screenFactor = ((float) diagonalScreenSize) / 6f; // 6 == typical screen size to adjust factor.

			if( screenFactor > 1f ){
				screenFactor = screenFactor * screenFactor; // Square if screen size is over what we expect.
				screenFactor = Mathf.Clamp(screenFactor, 0.25f, 2f); // Ensure this doesn't go *ridiculously* high.
			}
		}
	}

	/// <summary>
	/// Stays 1 on platforms other than iPhone and Android. It multiplies each swipe delta in
	/// On_Swipe.
	/// </summary>
	float	screenFactor = 1f;

	//---------------------------------------------------------------

	void Awake()
	{
		// The getters that read Instance fields without a check need Awake to have run. SetX
		// methods, GetRunInput, GetIsSwiping and ResetInputData test Instance first.
		Instance = this;

		// Each control is located by exact object name, twice, so every named object must be found
		// at Awake and must carry both the game component and the EasyButton or EasyJoystick.
		JumpButton             = GameObject.Find("JumpButton").GetComponent<JumpButton>();
		JumpEasyButton         = GameObject.Find("JumpButton").GetComponent<EasyButton>();

		AimButton              = GameObject.Find("AimButton").GetComponent<AimButton>();
		AimEasyButton          = GameObject.Find("AimButton").GetComponent<EasyButton>();

		ActivateButton         = GameObject.Find("ActivateButton").GetComponent<ActivateButton>();
		ActivateEasyButton     = GameObject.Find("ActivateButton").GetComponent<EasyButton>();

		ChangeButton           = GameObject.Find("ChangeButton").GetComponent<ChangeButton>();
		ChangeEasyButton       = GameObject.Find("ChangeButton").GetComponent<EasyButton>();

		ChangeLeftButton       = GameObject.Find("ChangeLeftButton").GetComponent<ChangeLeftButton>();
		ChangeLeftEasyButton   = GameObject.Find("ChangeLeftButton").GetComponent<EasyButton>();

		WeapBackgroundTextureButton = GameObject.Find("WeapBackgroundTexture").GetComponent<EasyButton>();

		ReloadButton       	   = GameObject.Find("ReloadButton").GetComponent<ReloadButton>();
		ReloadEasyButton       = GameObject.Find("ReloadButton").GetComponent<EasyButton>();

		MoveJoystick           = GameObject.Find("MoveJoystick").GetComponent<MoveJoystick>();
		MoveEasyJoystick       = GameObject.Find("MoveJoystick").GetComponent<EasyJoystick>();
		
		CalculateScreenFactor();
		
		// Get custom sensitivity.
		if(PlayerPrefs.HasKey("Sensibility"))
		{
			// A stored "Sensibility" preference replaces the 0.5 default, and it is loaded only
			// once, at Awake.
			rotateSensitivity = PlayerPrefs.GetFloat("Sensibility");	
		}
	}

	//---------------------------------------------------------------

	void OnEnable()
	{
		// Swipe handlers are attached only while enabled. OnDisable and OnDestroy both remove
		// them, and removing a handler twice is harmless for C# events.
		SubscribeEvent();
	}

	//---------------------------------------------------------------

	void OnDisable()
	{
		UnsubscribeEvent();
	}

	//---------------------------------------------------------------

	void OnDestroy()
	{
		UnsubscribeEvent();
	}

	//---------------------------------------------------------------

	void Start()
	{
		// Set here and again by DelayStart 0.1 seconds later.
		EasyTouch.SetStationnaryTolerance(1f);

		JumpButtonRect   = JumpEasyButton.GetButtonRect();
		AimButtonRect    = AimEasyButton.GetButtonRect();
		ActivateButtonRect = ActivateEasyButton.GetButtonRect();

		mogaConnected    = false;

		// Invoke finds the method by its name string, so renaming DelayStart breaks this call
		// without a compile error.
		Invoke("DelayStart", 0.1f);
	}

	//---------------------------------------------------------------

	void DelayStart()
	{
		EasyTouch.SetStationnaryTolerance(1f);
		
	}

	//---------------------------------------------------------------

	Vector2             rotationCumul = new Vector2(0, 0);

	//---------------------------------------------------------------

	void Update()
	{
		// Applies pending resets every frame, so a value already read is cleared even when no
		// swipe event arrives.
		RefreshRotationReset();

		// The run flag is set once the joystick stays above 0.9 forward for more than 2 seconds,
		// about 121 frames at 60 fps. Any frame at or below 0.9 clears both the flag and the
		// timer.
		if( GetMoveAxisVertical() > 0.9f )
		{
			runTimer += Time.deltaTime;

			if( runTimer > 2.0f )
			{
				run = true;
			}
		}
		else
		{
			run      = false;
			runTimer = 0.0f;
		}
	}

	//---------------------------------------------------------------

	void OnGUI()
	{
	}

	//---------------------------------------------------------------

	void SubscribeEvent() {
		EasyTouch.On_SwipeStart += On_SwipeStart;
		EasyTouch.On_Swipe += On_Swipe;
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
		
	}
	
	//---------------------------------------------------------------

	void UnsubscribeEvent() {
		
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
		
	}

	public float  	rotateSensitivity = 0.5f;

	/// <summary>
	/// -2 means no finger owns the camera swipe. Otherwise it holds the index of the one finger
	/// whose deltas are added to rotationCumul.
	/// </summary>
	private int		swipeGestureIndex = -2;
	private bool	canSwipe = true;
	private bool	isSwiping = false;

	//---------------------------------------------------------------

	void On_SwipeStart(Gesture gesture) {

		// A swipe is claimed only when it is not on a picked object, swiping is allowed and time
		// is running. It also needs either no current owner or a single touch, and it must not
		// start inside the visible move joystick.
		if(gesture.pickObject == null && canSwipe && Time.timeScale > 0) {
			if(swipeGestureIndex == -2 || EasyTouch.GetTouchCount()==1) {
				if(!MoveJoystick.gameObject.activeInHierarchy || !MoveEasyJoystick.TestPoint(gesture.position)) {
					swipeGestureIndex = gesture.fingerIndex;
					isSwiping = true;
				}
			}

		}
	}

	//---------------------------------------------------------------

	void On_Swipe(Gesture gesture) {
		// Refreshing first clears any pending read before this delta is added, so the delta is not
		// lost to the reset.
		RefreshRotationReset();

		if( gesture.pickObject == null && canSwipe && Time.timeScale > 0 &&
		   swipeGestureIndex == gesture.fingerIndex) {

			// For example, a delta of (10, -4) pixels with sensitivity 0.5 and factor 0.92 adds
			// (4.6, -1.84).
			rotationCumul += gesture.deltaPosition * rotateSensitivity * screenFactor;
		}		
	}

	//---------------------------------------------------------------

	void On_SwipeEnd(Gesture gesture) {
		// Only the owning finger's end releases the claim; ends from other fingers are ignored.
		if(gesture.fingerIndex == swipeGestureIndex) {
			swipeGestureIndex = -2;
			isSwiping = false;
		}
	}

	//---------------------------------------------------------------

	void RefreshRotationReset() 
	{
		// Only flagged components are zeroed, and their flags are cleared, so an axis that was not
		// read keeps its total.
		if( rotationResetX && rotationResetY ) 
		{
			rotationCumul = new Vector2(0, 0);
            rotationResetX = false;
            rotationResetY = false;
		}
		else if( rotationResetX ) 
		{
			rotationCumul = new Vector2(0, Instance.rotationCumul.y);
            rotationResetX = false;
		}
		else if( rotationResetY ) 
		{
			rotationCumul = new Vector2(Instance.rotationCumul.x, 0);
            rotationResetY = false;
		}
	}

	//---------------------------------------------------------------

	public static void ResetInputData()
	{
		// Reset values, so no input carries over.
		if( Instance ){
			// Clears the total and any pending flags so no earlier swipe movement reaches the next
			// read.
			Instance.rotationCumul = new Vector2( 0, 0 );
			Instance.rotationResetX = false;
			Instance.rotationResetY = false;
		}
	}

	//---------------------------------------------------------------

	public static float GetMoveAxisVertical()
	{
		if( USE_MOBILE_INPUT )
		{
			if( Instance.MoveEasyJoystick.JoystickValue.y != 0.0f )
			{
				return Instance.MoveEasyJoystick.JoystickValue.y;
			}
		}
		return 0.0f;
	}

	//---------------------------------------------------------------

	public static float GetMoveAxisHorizontal()
	{
		if( USE_MOBILE_INPUT )
		{
			if( Instance.MoveEasyJoystick.JoystickValue.x != 0.0f )
			{
				return Instance.MoveEasyJoystick.JoystickValue.x;
			}
		}
		return 0.0f;
	}

	//---------------------------------------------------------------

	public static float GetRotateAxisX()
	{
		if( USE_MOBILE_INPUT )
		{
			// Returns everything added since the last refresh. Repeated reads before the next
			// Update or swipe event return the same value.
			float rotation = Instance.rotationCumul.x;
			Instance.rotationResetX = true;
			return rotation;
		}
		// Off mobile, the mouse axis is returned directly and no reset is flagged.
		return Input.GetAxis("Mouse X");
	}

	//---------------------------------------------------------------

	public static float GetRotateAxisY()
	{
		if( USE_MOBILE_INPUT )
		{
			float rotation = Instance.rotationCumul.y;
			Instance.rotationResetY = true;
			return rotation;
		}
		return Input.GetAxis("Mouse Y");
	}

	//---------------------------------------------------------------

	public static bool GetButtonJump()
	{
		if( USE_MOBILE_INPUT )
		{
			// JumpButton.GetPressed clears the press as it reads it, so only the first caller
			// after a tap gets true.
			bool jump = Instance.JumpButton.GetPressed();
			if( jump )
			{
				return jump;
			}
		}
		return false;
	}

	//---------------------------------------------------------------

	public static bool GetButtonAim()
	{
		if( USE_MOBILE_INPUT )
		{
			bool aim = Instance.AimButton.GetPressed();
			if( aim )
			{
				return aim;
			}
		}
		return false;
	}

	//---------------------------------------------------------------

	public static bool GetButtonReload()
	{
		// Reload is reported as a press edge from GetDown, not as a held state.
		return GameInput.GetReloadDown();
	}

	//---------------------------------------------------------------

	public static float GetActivateAxis()
	{
		// Maps the held state of the activate button to 1 or 0.
		if( USE_MOBILE_INPUT )
		{
			// We are using mobile input, so check our button.
			return GameInput.Instance.ActivateButton.GetPressed() ? 1.0f : 0.0f;
		}
		else
		{	
			return 0.0f;
		}
	}

	//---------------------------------------------------------------

	public static bool GetActivatePressed()
	{
		if( USE_MOBILE_INPUT )
		{
			// We are using mobile input, so check our button.
			return GameInput.Instance.ActivateButton.GetPressed();
		}
		else
		{	
			return false;
		}
	}

	//---------------------------------------------------------------

	public static bool GetActivateDown()
	{
		// Unlike GetActivatePressed, this reports the button's down state from GetDown.
		if( USE_MOBILE_INPUT )
		{
			// We are using mobile input, so check our button.
			return GameInput.Instance.ActivateButton.GetDown();
		}
		else
		{	
			return false;
		}
	}

	//---------------------------------------------------------------

	public static bool GetChangeDown()
	{
		if( USE_MOBILE_INPUT )
		{
			// We are using mobile input, so check our button.
			return GameInput.Instance.ChangeButton.GetDown();
		}
		else
		{
			return false;
		}
	}

	//---------------------------------------------------------------

	public static bool GetChangeLeftDown()
	{
		if( USE_MOBILE_INPUT )
		{
			// We are using mobile input, so check our button.
			return GameInput.Instance.ChangeLeftButton.GetDown();
		}
		else
		{
			return false;
		}
	}

	//---------------------------------------------------------------

	public static bool GetReloadDown()
	{
		if( USE_MOBILE_INPUT )
		{
			// We are using mobile input, so check our button.
			return GameInput.Instance.ReloadButton.GetDown();
		}
		else
		{
			return false;
		}
	}

	//---------------------------------------------------------------

	public static void SetMoveJoystickEnable(bool enable)
	{
		// Toggles only when Instance and the control exist and the requested state differs from
		// the current one.
		if( Instance && Instance.MoveJoystick != null && enable != Instance.MoveJoystick.gameObject.activeInHierarchy )
		{
			Instance.MoveJoystick.gameObject.SetActive(enable);
		}
	}

	//---------------------------------------------------------------

	public static void SetJumpButtonEnable(bool enable)
	{
		if( Instance && Instance.JumpButton != null && enable != Instance.JumpButton.gameObject.activeInHierarchy )
		{
			Instance.JumpButton.gameObject.SetActive(enable);
		}
	}

	//---------------------------------------------------------------

	public static void SetAimButtonEnable(bool enable)
	{
		if( Instance && Instance.AimButton != null && enable != Instance.AimButton.gameObject.activeInHierarchy )
		{
			Instance.AimButton.gameObject.SetActive(enable);
		}
	}

	//---------------------------------------------------------------

	public static void SetActivateButtonEnable(bool enable)
	{
		if( Instance && Instance.ActivateButton != null && enable != Instance.ActivateButton.gameObject.activeInHierarchy )
		{
			Instance.ActivateButton.gameObject.SetActive(enable);
		}
	}

	//---------------------------------------------------------------

	public static void SetChangeButtonEnable(bool enable)
	{
		if( Instance && Instance.ChangeButton != null && enable != Instance.ChangeButton.gameObject.activeInHierarchy )
		{
			Instance.ChangeButton.gameObject.SetActive(enable);
		}
	}

	//---------------------------------------------------------------

	public static void SetChangeLeftButtonEnable(bool enable)
	{
		if( Instance && Instance.ChangeLeftButton != null && enable != Instance.ChangeLeftButton.gameObject.activeInHierarchy )
		{
			Instance.ChangeLeftButton.gameObject.SetActive(enable);
			// The weapon background is shown and hidden together with the change-left button, but
			// only when the change-left state changes.
			Instance.WeapBackgroundTextureButton.gameObject.SetActive(enable);
		}
	}

	//---------------------------------------------------------------

	public static void SetReloadButtonEnable(bool enable)
	{
		if( Instance && Instance.ReloadButton != null && enable != Instance.ReloadButton.gameObject.activeInHierarchy )
		{
			Instance.ReloadButton.gameObject.SetActive(enable);
		}
	}

	//---------------------------------------------------------------

	public static void SetCanSwipe(bool enable)
	{
		// Turning swiping off blocks new claims and delta accumulation, but it leaves an existing
		// owner finger and isSwiping as they are.
		if( Instance && Instance.canSwipe != enable ){
			Instance.canSwipe = enable;
		}
	}

	//---------------------------------------------------------------

	bool	run;
	/// <summary>
	/// Seconds the joystick has stayed above 0.9 forward. Update resets it to zero as soon as that
	/// stops.
	/// </summary>
	float	runTimer;

	//---------------------------------------------------------------

	public static bool GetRunInput()
	{
		if( Instance ){
			return Instance.run;
		}

		return false;
	}

	//---------------------------------------------------------------

	public static bool GetIsSwiping()
	{
		// True from a successful swipe claim until that finger's swipe ends.
		if( Instance ){
			return Instance.isSwiping;
		}
		
		return false;
	}

	//---------------------------------------------------------------

	bool mogaConnected = false;

	//---------------------------------------------------------------

	public static bool GetMogaConnected()
	{
		return false;
	}

	//---------------------------------------------------------------

	public static void OnPlayerWeaponChange(string weaponName)
	{
		if( Instance != null )
		{
			for(int i=0; i<Instance.weaponIcons.Length; i++)
			{
				UIWeaponIcon weaponIcon = Instance.weaponIcons[i];

				// string.CompareTo is culture-sensitive, and a result of zero counts as a match.
				if(weaponIcon.weaponName.CompareTo(weaponName)==0)
				{
					// The "as" cast yields null for a Texture that is not a Texture2D, and that
					// null is assigned to both states.
					Instance.ReloadEasyButton.NormalTexture = weaponIcon.texture as Texture2D;
					Instance.ReloadEasyButton.ActiveTexture = weaponIcon.texture as Texture2D;
					break;
				}

			}
		}
	}
}
