/*
 * Lava that kills the player on contact, and that destroys any other object with a rigidbody 0.05
 * s after it enters.
 */
using UnityEngine;
using System.Collections;

public class Lava : MonoBehaviour {

    bool playerActive;
    public AudioSource hit;

    void OnTriggerEnter(Collider collision) {
        if(collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
            if (!playerActive) {
                playerActive = true;
                hit.Play();    
                Player.Instance.Die();
                SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_LAVA");
            }
            playerActive = false;
        }
        
        else if (collision.attachedRigidbody) {
            // Removes the object from the player's ground list before the object is destroyed.
            if(Player.Instance.groundObjects.Contains(collision.gameObject)) {
                Player.Instance.groundObjects.Remove(collision.gameObject);
            }
            StartCoroutine(Destroy_Coroutine(collision));
        }
    }

    IEnumerator Destroy_Coroutine(Collider collision) {
        yield return new WaitForSeconds(0.05f);
        // The collider may already be gone after the delay, and in that case nothing is destroyed.
        if (collision) {
            hit.Play();
            DestroyObject(collision.attachedRigidbody.gameObject);
        }

    }
}
