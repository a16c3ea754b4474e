using UnityEngine;

[RequireComponent(typeof(CharacterController))]

public class LadderPlayer : MonoBehaviour {
	
	public float climbSpeed = 6f;
	/// <summary>
	/// When the camera's forward y is at or below this value (looking down), pushing forward climbs
	/// down.
	/// </summary>
	public float climbDownThreshold = -0.4f;
	private Vector3 climbDirection = Vector3.zero;
	private Vector3 lateralMove = Vector3.zero;
	private Vector3 ladderMovement = Vector3.zero;
	private Ladder currentLadder = null;
	// Latching things
	private bool latchedToLadder = false;

	private bool inLandingPad = false;
	
	//camera check
	private GameObject mainCamera;
	
	//not using raycasts, but store the controller reference
	private CharacterController controller;
	private bool trigger;
	// Use this for initialization
	void Start () {
		mainCamera = Camera.main.gameObject;
		controller = GetComponent<CharacterController>();
    }
	
	void OnTriggerExit(Collider other){
			//On the way out...
		if (other.tag == "Ladder" && trigger && other.gameObject == currentLadder.gameObject) {
			UnlatchLadder();
		}
    }
	
	public void LatchLadder(Ladder latchedLadder){
		currentLadder = latchedLadder;
		latchedToLadder = true;
		climbDirection = currentLadder.ClimbDirection();
		// SendMessage requires a receiver for OnLadder, otherwise Unity logs an error.
		gameObject.SendMessage("OnLadder");
		trigger = true;
    }

	private void UnlatchLadder(){
		latchedToLadder = false;
		currentLadder = null;
		trigger = false;
		// The last movement is passed along so the receiver can carry momentum off the ladder.
		gameObject.SendMessage("OffLadder", ladderMovement);
    }
	void FixedUpdate(){
		if (!latchedToLadder) return;
		//Let the player jump off the ladder if they want to		
		if (GameInput.GetButtonJump ()) {
			UnlatchLadder();
			return;
		}
				
		Vector3 verticalDelta = climbDirection.normalized;

		verticalDelta *= GameInput.GetMoveAxisVertical();
		// Flips the climb direction depending on where the camera looks.
		verticalDelta *= (mainCamera.transform.forward.y > climbDownThreshold)?1:-1;
				
		if (inLandingPad){
			
			// Near a landing the forward stick also moves along the ground, as well as up the
			// ladder.
			lateralMove = new Vector3( GameInput.GetMoveAxisHorizontal(), 0, GameInput.GetMoveAxisVertical() );
		}
		else{
			
			lateralMove = new Vector3( GameInput.GetMoveAxisHorizontal(), 0, 0 );
		}
		
		// Converts to world space using the player's facing.
		lateralMove = transform.TransformDirection (lateralMove);
				
		//Consolidating all axes of movement into one variable
		ladderMovement =  verticalDelta + lateralMove;
		//Using the CharacterController to move from the hypotenuse of delta vertical and horizontal
		controller.Move (ladderMovement*climbSpeed*Time.deltaTime);
    }
	void RaycastCheck(){
		//General capsule-cast logic
		Vector3 p1 = transform.position + controller.center + Vector3.up * (-controller.height*0.5F);
		Vector3 p2 = p1 + Vector3.up * controller.height;
		
		RaycastHit hit;
		//Check for ladders in front of player, within a tolerance of their radius
        bool hitSomething = Physics.CapsuleCast(p1, p2, controller.radius, transform.forward, out hit, controller.radius);
		
		//Ladder is no longer in front
		if (!hitSomething){ 
			UnlatchLadder();
        
		}
    }
}
