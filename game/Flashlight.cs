/*
 * Toggles a light with the G key and plays the on/off clip on the attached AudioSource each time,
 * while Start only applies the initial turnOn state without sound.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour 
{
	public bool turnOn;
	public Light flashLight;
	public AudioClip OnOffAudio;

	public void Start()
	{
		if(turnOn)
		{
			flashLight.enabled = true;
		}
		else
		{
			flashLight.enabled = false;
		}
	}

	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.G))
		{
			turnOn = !turnOn;

			flashLightOnOff();
		}
	}

	public void flashLightOnOff()
	{
		GetComponent<AudioSource>().clip = OnOffAudio;
		GetComponent<AudioSource>().Play();

		if(turnOn)
		{
			flashLight.enabled = true;
		}
		else
		{
			flashLight.enabled = false;
		}
	}
}
