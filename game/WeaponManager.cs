using UnityEngine;

public class WeaponManager : MonoBehaviour
{
	/// <summary>
	/// The weapon the local player holds, read by GlobalManager when it counts a kill.
	/// </summary>
	public static string currentPlayerWeaponName = string.Empty;
}
