using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ProjectileList : MonoBehaviour {
// A central piece for checking what projectiles are currently pooling x
// Or should be pooling x
// It all boils down to AllProjectiles x
public GameObject players;
public Transform currentPlayer;
public List<Transform> allPlayers = new List<Transform>();
public List<GameObject> allProjectiles = new List<GameObject>();
public bool noAvailableProjectiles;
public List<GameObject> availableProjectiles = new List<GameObject>();
public List<GameObject> removableProjectiles = new List<GameObject>();
public GameObject currentProjectile;

public void Start () {
foreach (Transform pla in players.transform) {
	allPlayers.Add(pla.transform);
	}

foreach (Transform pro in transform) {
	allProjectiles.Add(pro.gameObject);
	}

// The last player with an enabled AudioListener becomes current.
foreach (Transform ply in allPlayers) {
	AudioListener AudioList = ply.GetComponent<AudioListener>();
	
	if (AudioList.enabled == true) {
		currentPlayer = ply;
		}
	}
}

public void Update () {

}

/// <summary>
/// Projectiles neither marked available nor being fired join the pool and get flagged available;
/// pooled ones whose flag was cleared elsewhere are dropped.
/// </summary>
public void FindAvProjectiles () {
foreach (GameObject Projectile in allProjectiles) {
	
	ProjectileDecals decalList = Projectile.GetComponent<ProjectileDecals>();
	
	if (decalList.available == false && decalList.beingFired == false && !availableProjectiles.Contains(Projectile)) {
 	
 		availableProjectiles.Add(Projectile.gameObject);
 			
 		decalList.available = true;
 		}
 	}

// Removals are collected first, because removing from a list inside its own foreach would throw.
foreach (GameObject temp in availableProjectiles) {
	ProjectileDecals decalCheck = temp.GetComponent<ProjectileDecals>();
		
if (decalCheck.available == false && !removableProjectiles.Contains(temp)) {
	removableProjectiles.Add(temp.gameObject);
	}
}

foreach (GameObject yesabl in removableProjectiles) {
 // Cleared whenever something leaves the pool, so a removed projectile is not kept as current.
 currentProjectile = null;

availableProjectiles.Remove(yesabl.gameObject);

}

if (removableProjectiles != null) removableProjectiles.Clear();

// The first pooled projectile becomes the next to fire.
if (availableProjectiles.Count > 0) currentProjectile = availableProjectiles[0];

}
}
