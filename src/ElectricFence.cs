/*
 * Damages the player on each physics step they stay in the trigger, with a hit animation and
 * sound; otherwise it now and then plays an idle animation.
 */
using UnityEngine;

public class ElectricFence : Part {
	
	public float damageDealt = 0.25f;
	
	public Animation animation;
	public AudioSource hit;

	void Update() {
		if(!animation.isPlaying) {
			// Integer Random.Range excludes 200, so each idle frame has a 1 in 199 chance.
			int r = Random.Range(1, 200);
			if(r == 1) {
				animation.Play("Idle");
			}
		}
	}
	
	void OnTriggerStay(Collider collider) {
		if(collider.gameObject.layer == LayerMask.NameToLayer("Player")) {
			
			Player.Instance.Damage(damageDealt);
			
			animation.Play("Action");
			hit.Play();
		}
	}
}
