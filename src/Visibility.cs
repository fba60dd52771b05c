/*
 * Acts as a trigger volume for objects tagged toggleActive or Box. Rigidbodies stop detecting
 * collisions and sleep while inside and wake when they leave. Objects without a rigidbody have
 * particle emission switched off on entering and back on when leaving.
 */
using UnityEngine;

public class Visibility : MonoBehaviour {

	void OnTriggerEnter(Collider collider) {
		if (collider.tag == "toggleActive" || collider.tag == "Box") {
			if (collider.attachedRigidbody) {
				collider.attachedRigidbody.detectCollisions = false;
				collider.attachedRigidbody.Sleep();
			} else {
				// GetComponentInChildren also searches the object itself.
				ParticleSystem particle = collider.gameObject.GetComponentInChildren<ParticleSystem>();
                particle.enableEmission = false;
			}
		}
	}//end function
	
	void OnTriggerExit(Collider collider) {
		if (collider.tag == "toggleActive" || collider.tag == "Box") {
			if (collider.attachedRigidbody) {
				collider.attachedRigidbody.detectCollisions = true;
				collider.attachedRigidbody.WakeUp();
			} else {
				ParticleSystem particle = collider.gameObject.GetComponentInChildren<ParticleSystem>();
                particle.enableEmission = true;
			}
		}
	}//end function
}//end class
