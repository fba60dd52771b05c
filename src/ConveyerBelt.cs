/*
 * Pushes the player and boxes along +X while they stay in this trigger, unless the game is paused.
 * Each push is applied only while the body's speed is under 2.5, which caps how fast the belt
 * carries it.
 */
using UnityEngine;

public class ConveyerBelt : MonoBehaviour {

	public float conveyerSpeed = 5f;
	Rigidbody playerRigidbody;
	Vector3 pushForce = Vector3.zero;

	// Use this for initialization
	void Start () {
		playerRigidbody = Player.Instance.GetComponent<Rigidbody>();
	}
	
	void OnTriggerStay(Collider collision) {
		if(GameManager.Instance.GameState != GameManager.State.Pause) {
			if(collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
				pushForce = new Vector3(conveyerSpeed, 0f, 0f);
				
				// The player is pushed only when not walking left or right, so the belt never
				// works against walking input.
				if(playerRigidbody.velocity.magnitude < 2.5f && !Player.Instance.walkingLeft && !Player.Instance.walkingRight) {
					playerRigidbody.AddForce(pushForce * 16f, ForceMode.Acceleration);
				}
			}
			
			if(collision.gameObject.layer == LayerMask.NameToLayer("Box")) {
				// The box stays free to move in X and Y, while Z movement and all rotation are
				// frozen before the push.
				collision.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
				collision.gameObject.GetComponent<Rigidbody>().constraints &= ~RigidbodyConstraints.FreezePositionX;
				collision.gameObject.GetComponent<Rigidbody>().constraints &= ~RigidbodyConstraints.FreezePositionY;

				Vector3 boxForce = new Vector3(conveyerSpeed * 35f, 0f, 0f);

				if(collision.GetComponent<Rigidbody>().velocity.magnitude < 2.5f) {
					collision.GetComponent<Rigidbody>().AddForce(boxForce, ForceMode.Acceleration);
				}
			}
		}
	}

	void OnTriggerExit(Collider collider) {
		if(collider.gameObject.tag == "Box") {
			Box BoxScript = collider.gameObject.GetComponent<Box> ();
			BoxScript.consX = false;
			BoxScript.consY = false;
		}
	}
}
