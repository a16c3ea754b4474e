/*
 * Latches a jump press from EasyButton's down event for "JumpButton". GetPressed returns the latch
 * and clears it, and the latch also drops when no touches remain.
 */
using UnityEngine;

public class JumpButton : MonoBehaviour 
{
	void OnEnable()
	{
		EasyButton.On_ButtonDown += On_ButtonDown;
	}

	void OnDisable()
	{
		EasyButton.On_ButtonDown -= On_ButtonDown;
	}

	void OnDestroy() 
	{
		EasyButton.On_ButtonDown -= On_ButtonDown;
	}

	void Update()
	{
		if( EasyTouch.GetTouchCount() == 0 )
		{
			Pressed = false;
		}
	}

	void On_ButtonDown(string buttonName)
	{
		if( buttonName == "JumpButton" )
		{
			Pressed = true;
		}
	}

	public bool GetPressed()
	{
		bool p = Pressed;
		Pressed = false;
		return p;
	}

	private bool Pressed = false;
}
