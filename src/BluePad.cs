/*
 * Turns a hard landing on the blue pad into a launch for whatever rests on the red pad, and
 * launches whatever rests on this pad when RedPad calls ApplyForce. OnCollisionEnter keeps the
 * latest collision and the on-pad flag. ApplyForce later uses them to set that object's vertical
 * velocity after a delay that depends on the impact.
 */
using UnityEngine;
using System.Collections;

public class BluePad : MonoBehaviour {

    public static BluePad Instance { get; private set; }

	Collision forceObject;
	public bool objectOn;
	public bool blueUp;
	public AudioSource PadBounce;
	
	public float forceMultiplier = 2f;
	public float playerMultiplier = 2f;
	
	public float forceDelay = 30;
	
	public Valves valves;
	
	
	void Awake() {
		Instance = this;
	}	
		
	
	void Start () {
		blueUp = true;
	}
	
	void OnCollisionEnter(Collision collision) {
		objectOn = true;
		float force = collision.relativeVelocity.y;
		forceObject = collision;
		if (blueUp) {
            // Only impacts faster than 5 either way trigger the exchange, so a relative y velocity
            // of -3 does nothing. Clearing blueUp blocks a second trigger until ApplyForce runs.
            if (force < -5f || force > 5f) {
                valves.RedUp(force);
                blueUp = false;
                RedPad.Instance.ApplyForce(force);
            }
		}
	}//end function
	
	void OnCollisionExit(Collision collision) {
		objectOn = false;
	}//end function
	
	public void ApplyForce(float force) {
		blueUp = true;
		StartCoroutine(ApplyForce_Coroutine(force));
	}//end function
	
	
	
	IEnumerator ApplyForce_Coroutine(float force) {
		if (objectOn) {
			PadBounce.Play();
			string layer = LayerMask.LayerToName(forceObject.gameObject.layer);
			// Harder impacts give shorter waits. With forceDelay 30 and force -10 the wait is 3
			// seconds. The new y velocity is then -10 × -2 = 20, or 40 for the player.
			yield return new WaitForSeconds(-forceDelay/force);
			// Nothing is launched if the object left the pad or was destroyed during the wait.
			if (!objectOn || !forceObject.rigidbody) yield break;
			if (layer == "Player") {				
				forceObject.rigidbody.velocity = new Vector3(0, force * -forceMultiplier * playerMultiplier, 0);
				Player.Instance.grounded = false;
				Player.Instance.wasGrounded = false;
			} else {
				forceObject.rigidbody.velocity = new Vector3(0, force * -forceMultiplier, 0);
			}
		}
	}//end coroutine
	
}//end class
