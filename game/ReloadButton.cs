/*
 * Tracks the reload button through EasyButton down and up events. Pressed is the held state. Down
 * is a press edge: GetDown reports it and schedules it to clear at the next Update. Both drop when
 * no touches remain.
 */
using UnityEngine;

public class ReloadButton : MonoBehaviour 
{
	private bool Pressed = false;
	private bool Down = false;
	/// <summary>
	/// Delays clearing Down until Update, so every GetDown call in the same frame still sees true.
	/// </summary>
	private bool ResetDown = false;

	//-----------------------------------------------------------

	void OnEnable()
	{
		EasyButton.On_ButtonDown += On_ButtonDown;
		EasyButton.On_ButtonUp += On_ButtonUp;
	}

	//-----------------------------------------------------------

	void OnDisable()
	{
		EasyButton.On_ButtonDown -= On_ButtonDown;
		EasyButton.On_ButtonUp -= On_ButtonUp;
	}

	//-----------------------------------------------------------

	void OnDestroy() 
	{
		EasyButton.On_ButtonDown -= On_ButtonDown;
		EasyButton.On_ButtonUp -= On_ButtonUp;
	}

	//-----------------------------------------------------------

	void Update()
	{
		if(ResetDown) {
			ResetDown = false;
			Down = false;
		}
		// With no touches left, both flags drop even if no up event arrived for this button.
		if( EasyTouch.GetTouchCount() == 0 )
		{
			Pressed = false;
			Down = false;
		}
	}

	//-----------------------------------------------------------

	void On_ButtonDown(string buttonName)
	{
		if( buttonName == "ReloadButton" )
		{
			Pressed = true;
			Down = true;
		}
	}

	//-----------------------------------------------------------

	void On_ButtonUp(string buttonName)
	{
		if( buttonName == "ReloadButton" )
		{
			Pressed = false;
			Down = false;
		}
	}

	//-----------------------------------------------------------

	public bool GetPressed()
	{
		return Pressed;
	}

	//-----------------------------------------------------------

	public bool GetDown()
	{
		bool d = Down;
		if(d) {
			ResetDown = true;
		}
		return d;
	}
}
