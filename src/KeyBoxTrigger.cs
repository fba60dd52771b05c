/*
 * A trigger that checks for the KeyBox tag but takes no action on it.
 */
using UnityEngine;

public class KeyBoxTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.tag == "KeyBox") {
        }
    }
}
