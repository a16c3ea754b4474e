/*
 * Physics-driven projectile that keeps facing its velocity and, on impact or timeout, spawns an
 * explosion carrying its shooter, weapon and remote flag, then removes itself. With destroyDelay
 * above zero, collisions only record the contact rotation and the explosion waits for the delay.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour
{
	public GameObject explosion;
	public float destroyDelay = 0.0f;
	public float timeOut = 3.0f;
	//Is the player marked as remote or not. Determines if damage can be done.
	[HideInInspector] public bool isRemote;
	public GameObject[] objectsToDestroy;
	public ContactPoint contact;
	private Quaternion rotation;
	//Name and weapon of the player who fired the bullet
	public string shooterName = string.Empty;
	public string weaponName = string.Empty;
	
	public void Start()
	{		
		if(destroyDelay > 0.0f)
		{
			Invoke("Kill", destroyDelay);
		} 
		else 
		{
			Invoke ("Kill", timeOut);
		}
	}

	public void FixedUpdate ()
	{
		transform.rotation = Quaternion.LookRotation(GetComponent<Rigidbody>().velocity);
	}

	public void OnCollisionEnter(Collision collision)
	{
		// Only the first contact is used; its normal turns the explosion so that its up axis
		// matches the surface.
		contact = collision.contacts[0];
		rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);

		if(destroyDelay>0.0f) return;
		Kill();
	}
	
	public void Kill()
	{
		GameObject tempExplosion = (GameObject) Instantiate (explosion, transform.position, rotation);
		tempExplosion.GetComponent<ExplosionDamage>().isRemote = isRemote;
		tempExplosion.GetComponent<ExplosionDamage>().shooterName = shooterName;
		tempExplosion.GetComponent<ExplosionDamage>().weaponName = weaponName;
		
		ParticleEmitter emitter = (ParticleEmitter) GetComponentInChildren (typeof(ParticleEmitter));
		
		if(emitter)
		{
			emitter.emit = false;
		}
		
		// Children are detached so they outlive the projectile, and the emitter stopped above lets
		// their particles fade out.
		transform.DetachChildren();
		Destroy (gameObject);

		if(objectsToDestroy.Length > 0)
		{
			for(int i = 0; i < objectsToDestroy.Length;i++)
			{
				Destroy(objectsToDestroy[i]);
			}
		}
	}
}
