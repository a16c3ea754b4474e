using UnityEngine;

/// <summary>
/// A weapon's kind, its grenade launcher's ammo and whether it is aimed.
/// </summary>
public class WeaponScript : MonoBehaviour
{
	public enum gunType
	{
		MACHINE_GUN,
		GRENADE_LAUNCHER
	}

	[System.Serializable]
	public class GrenadeLauncher
	{
		public int ammoCount;
	}

	public gunType GunType;
	public GrenadeLauncher grenadeLauncher;
	public bool aimed;
}
