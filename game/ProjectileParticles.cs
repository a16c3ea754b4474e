/*
 * Holds ten inspector-assigned GameObject references, one per named surface or blood size. Its
 * Start body is empty.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileParticles : MonoBehaviour {

public GameObject spark;
public GameObject concrete;
public GameObject dirt;
public GameObject wood;
public GameObject paper;
public GameObject glass;
public GameObject water;
public GameObject bloodSmall;
public GameObject bloodBig;
public GameObject generic;



public void Start () {




}
}
