using UnityEngine;

public class ExplosionDamage : MonoBehaviour
{
	public float explosionRadius = 5.0f;
	public float explosionPower = 10.0f;
	public float explosionDamage = 100.0f;
	public float explosionTimeout = 2.0f;
	//Is the player marked as remote or not. Determines if damage can be done.
	public bool isRemote;
	public GameObject player1;
	//Name and weapon of the player who fired the bullet
	public string shooterName = string.Empty;
	public string weaponName = string.Empty;
	
	private void Start()
	{		
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, explosionRadius);
		
		foreach (Collider hit in colliders)
		{
			//Gets close point on collider
			Vector3 closestPoint = hit.ClosestPointOnBounds(explosionPos);
			
			//Distance between Closest point and Explosion position
			float distance = Vector3.Distance(closestPoint, explosionPos);

			// Damage falls off linearly from the closest bounds point; e.g. radius 5, distance 2
			// gives 0.6 × 100 = 60. At or past the radius it is 0.
			float hitPoints = 1.0f - Mathf.Clamp01(distance / explosionRadius);

			hitPoints *= explosionDamage;

			// Remote instances send no damage, though force below still applies. Each collider
			// found sends its own message upwards.
			if(!isRemote)
			{
				HitBox.HitBoxDamage hitBoxDamage = new HitBox.HitBoxDamage();
				hitBoxDamage.damage = hitPoints;
				hitBoxDamage.shooterName = shooterName;
				hitBoxDamage.weaponName = weaponName;
				hitBoxDamage.hitBoxName = "Explosion";

				hit.SendMessageUpwards("ApplyDamage", hitBoxDamage, SendMessageOptions.DontRequireReceiver);
			}
		}

		
		colliders = Physics.OverlapSphere(explosionPos, explosionRadius);
		foreach (Collider hit in colliders)
		{
			if (hit.GetComponent<Rigidbody>())
				hit.GetComponent<Rigidbody>().AddExplosionForce(explosionPower, explosionPos, explosionRadius, 3.0f);
		}


		// With an emitter, particles run for 0.5 s; then emission stops and the removal timer
		// starts.
		if(GetComponent<ParticleEmitter>())
		{
			GetComponent<ParticleEmitter>().emit = true;
			Invoke("WaitForParticle", 0.5f);
		}
		else
		{
			Destroy(gameObject, explosionTimeout);
		}

	}
	
	
	void WaitForParticle()
	{
		GetComponent<ParticleEmitter>().emit = false;
		Destroy(gameObject, explosionTimeout);
	}
}
