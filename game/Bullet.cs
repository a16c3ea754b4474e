/*
 * Advances a bullet by hand each frame and raycasts the segment it just covered, so hits between
 * frames are still found. The first hit outside the shooter's root object pushes rigidbodies,
 * spawns matching impact prefabs and may send damage upwards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("FPS system/Weapon System/Bullet Controller")]
public class Bullet : MonoBehaviour
{
	//Bullet speed
	public int speed = 500;
	public float life =3;
	//Damage amount
	public int damage = 20;
	//Applied force
	public int impactForce = 10;
	//Do damage at all
	public bool doDamage;
	//Impact holes
	public bool impactHoles = true;
	//Bullet holes
	public List<GameObject> impactObjects;

	private Vector3 velocity;
	private Vector3 newPos;
	private Vector3 oldPos;
	private bool hasHit;
	//Name and weapon of the player who fired the bullet
	public string shooterName = string.Empty;
	public string weaponName = string.Empty;

	public void Start()
	{		
		newPos = transform.position;
		oldPos = newPos;
		
		// Computed once, so the path ignores later rotation; a speed of 500 covers about 8.3 units
		// per frame at 60 fps.
		velocity = (speed * transform.forward);

		Destroy(gameObject, life);
	}

	public void Update()
	{
		if(hasHit)
			return;
		
		newPos += velocity*Time.deltaTime;
		
		Vector3 diff = newPos-oldPos;
		
		RaycastHit hit;
		float diffMagnitude = diff.magnitude;
		if(diffMagnitude > 0 && Physics.Raycast(oldPos, diff, out hit, diffMagnitude))
		{
			// A hit on anything under a root object named like the shooter is ignored, and the
			// bullet restarts one unit ahead of the ray start.
			if(hit.transform != null && hit.transform.root.gameObject.name.CompareTo(shooterName) == 0)
			{
				newPos = oldPos+transform.forward;			
			}
			else
			{
				newPos = hit.point;
				hasHit = true;
				
				Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
				
				if(hit.rigidbody)
				{
					hit.rigidbody.AddForce(transform.forward*impactForce, ForceMode.Impulse);
				}
				
				if(impactHoles)
				{
					for(int i = 0; i < impactObjects.Count; i++)
					{
						// Impact prefabs are picked by matching the hit object's tag to each
						// prefab's name, and every match spawns one copy.
						if(hit.transform.tag == impactObjects[i].name)
						{
							Instantiate(impactObjects[i], hit.point, rotation);
						}
					}
				}

				if(hit.transform.root.gameObject.name.CompareTo(shooterName) != 0 && doDamage)
				{
					string hitboxName = string.Empty;

					HitBox hitbox = hit.transform.gameObject.GetComponent<HitBox>();

					if(hitbox != null)
					{
						hitboxName = hitbox.hitBoxName;
					}

					HitBox.HitBoxDamage hitBoxDamage = new HitBox.HitBoxDamage();
					hitBoxDamage.damage = damage;
					hitBoxDamage.shooterName = shooterName;
					hitBoxDamage.weaponName = weaponName;
					hitBoxDamage.hitBoxName = hitboxName;

					// hitboxName stays empty when the collider has no HitBox, and objects without
					// an ApplyDamage receiver are skipped without error.
					hit.transform.SendMessageUpwards("ApplyDamage", hitBoxDamage, SendMessageOptions.DontRequireReceiver);
				}
				
				Destroy(gameObject, 1.0f);
			}
		}
		
		
		oldPos = transform.position;
		transform.position = newPos;
	}
}
