/*
 * Waits three seconds after a trigger entry, then loads the scene named LevelName.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Teleport : MonoBehaviour {
public string LevelName;


public IEnumerator OnTriggerEnter() {
yield return new WaitForSeconds(3);
Application.LoadLevel(LevelName);
}
}
