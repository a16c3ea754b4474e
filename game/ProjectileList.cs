/*
 * Pools projectile objects: FindAvProjectiles marks idle, unfired children as available, drops any
 * whose available flag has turned false again, and exposes the first remaining one as
 * currentProjectile. Start must run first, because it fills allPlayers and allProjectiles from
 * child transforms.
 */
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
foreach (Transform player in players.transform) {
	allPlayers.Add(player);
	}

foreach (Transform projectile in transform) {
	allProjectiles.Add(projectile.gameObject);
	}

// The loop never breaks, so if several listeners are enabled, the last one in child order becomes
// currentPlayer.
foreach (Transform player in allPlayers) {
	AudioListener audioListener = player.GetComponent<AudioListener>();
	
	if (audioListener.enabled == true) {
		currentPlayer = player;
		}
	}
}

public void Update () {

}

public void FindAvProjectiles () {
foreach (GameObject projectile in allProjectiles) {
	
	ProjectileDecals decals = projectile.GetComponent<ProjectileDecals>();
	
	// Because available is set true right after adding, any later false value marks the entry for
	// removal in the loop below.
	if (decals.available == false && decals.beingFired == false && !availableProjectiles.Contains(projectile)) {
 	
 		availableProjectiles.Add(projectile);
 			
 		decals.available = true;
 		}
 	}

foreach (GameObject pooled in availableProjectiles) {
	ProjectileDecals decalCheck = pooled.GetComponent<ProjectileDecals>();
		
if (decalCheck.available == false && !removableProjectiles.Contains(pooled)) {
	removableProjectiles.Add(pooled);
	}
}

// Removals wait for this separate list because removing from availableProjectiles while the loop
// above enumerates it would throw.
foreach (GameObject removable in removableProjectiles) {
 currentProjectile = null;

availableProjectiles.Remove(removable);

}

if (removableProjectiles != null) removableProjectiles.Clear();

// For example, with the pool holding A and C and C's flag false, C is removed and A becomes
// currentProjectile.
if (availableProjectiles.Count > 0) currentProjectile = availableProjectiles[0];

}
}
