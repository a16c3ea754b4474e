/*
 * Each frame, while the sibling weapon is a grenade launcher, hides every listed object when the
 * launcher's ammo count is zero and shows them otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmmoDeactivator : MonoBehaviour
{
	public List<GameObject> objectsToDeactivate;
	private WeaponScript weapScript;

	public void Start()
	{
		weapScript = gameObject.GetComponent<WeaponScript>();
	}
	
	public void Update()
	{
		// Other gun types leave the objects untouched.
		if(weapScript.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
		{
			for(int i = 0; i < objectsToDeactivate.Count; i++)
			{
				if(weapScript.grenadeLauncher.ammoCount == 0)
				{
					objectsToDeactivate[i].SetActive(false);
				}
				else
				{
					objectsToDeactivate[i].SetActive(true);
				}
			}
		}
	}
}
