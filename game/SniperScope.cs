/*
 * While the sibling weapon is aimed, draws the scope texture over the screen on each GUI pass and
 * hides the listed objects; otherwise it shows them again.
 */
using UnityEngine;

[AddComponentMenu("FPS system/Weapon System/SniperScope")]
public class SniperScope : MonoBehaviour
{
	public Texture2D scopeTexture;
	public GameObject[] objectsToDeactivate;
	private WeaponScript weapScript;
	
	public void Awake()
	{
		weapScript = gameObject.GetComponent<WeaponScript>();
	}
	
	public void OnGUI()
	{
		if(weapScript.aimed)
		{
			// The texture is as tall as the screen, 1.8 times as wide and centred, so on 1920×1080
			// it is 1944 wide, starting at x = -12.
			GUI.DrawTexture(new Rect(Screen.width / 2 - (Screen.height * 1.8f) / 2, 
			                         Screen.height / 2 - Screen.height / 2, Screen.height * 1.8f, Screen.height), scopeTexture);

			for(int i = 0; i < objectsToDeactivate.Length; i++)
			{
				objectsToDeactivate[i].SetActive(false);
			}
		}
		else
		{
			for(int i = 0; i < objectsToDeactivate.Length; i++)
			{
				objectsToDeactivate[i].SetActive(true);
			}
		}

	}
}
