using UnityEngine;

/// <summary>
/// Names the body part its collider stands for; hits on it carry that name in their damage.
/// </summary>
public class HitBox : MonoBehaviour
{
	public string hitBoxName;

	/// <summary>
	/// Sent upwards with ApplyDamage by bullets and explosions.
	/// </summary>
	public class HitBoxDamage
	{
		public float damage;
		public string shooterName;
		public string weaponName;
		public string hitBoxName;
	}
}
