/*
 * Destroys its GameObject lifeTime seconds after it wakes.
 */
using UnityEngine;

public class WaitForDestroy : MonoBehaviour
{
	public float lifeTime = 2.0f;

	public void Awake()
	{
		Destroy(gameObject, lifeTime);
	}
}
