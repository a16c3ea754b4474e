/*
 * A trigger that latches the LadderPlayer of any entering collider whose root is tagged Player.
 * The climb direction is the offset from bottom to top, taken at Start.
 */
using UnityEngine;

public class Ladder : MonoBehaviour {
	
	public GameObject ladderBottom;
	public GameObject ladderTop;
	private Vector3 climbDirection = Vector3.zero;

	void Start(){
		climbDirection = ladderTop.transform.position - ladderBottom.transform.position;
   }

	public Vector3 ClimbDirection(){
		return (climbDirection);
   }
	
	void OnTriggerEnter(Collider other){
		if (other.transform.root.tag == "Player") {
			var lp = other.transform.root.GetComponent<LadderPlayer>();
			lp.LatchLadder(this);
      }
   }

	
}
