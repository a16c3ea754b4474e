using UnityEngine;

/// <summary>
/// Only a marker used to find the joystick object.
/// </summary>
public class MoveJoystick : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
