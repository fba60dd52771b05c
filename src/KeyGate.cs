/*
 * A gate that opens by disabling its collider and trigger and playing its Action clip. It opens
 * when the key box enters, or at start if its number is at or below the current checkpoint. For
 * example, gate 2 with checkpoint 3 opens at start.
 */
using UnityEngine;

public class KeyGate : MonoBehaviour {
    public Animation animation;
    public Collider gateCollider;
    public Collider gateTrigger;
    public int gateNumber;
    public AudioSource gateOpen;

    void Start() {
        gateCollider.enabled = true;
        gateTrigger.enabled = true;
        animation.Play("End");
        if (gateNumber <= GameManager.Instance.CurrentCheckpoint()) {
            gateCollider.enabled = false;
            gateTrigger.enabled = false;
            animation.Play("Action");
        }
    }

    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.tag == "KeyBox") {
            gateCollider.enabled = false;
            gateTrigger.enabled = false;
            gateOpen.Play();
            animation.Play("Action");
        }
        
    }
	
}
