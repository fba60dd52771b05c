/*
 * A fire jet damages the player on entering its trigger and is put out by a box. The box is
 * snapped onto the hole, the trigger shrinks and emission stops. When the box leaves, emission
 * resumes, and after 0.4 s the trigger returns to its long flame shape and onFire is set again.
 */
using UnityEngine;
using System.Collections;

public class FireHole : MonoBehaviour {

	public BoxCollider trigger;
	public bool upsideDown;
	
	ParticleSystem MyParticleSystem;
	public float damageDealt = 0.25f;
	
	bool onFire = true;
	
	void Awake() {
		MyParticleSystem = GetComponent<ParticleSystem>();
	}
	
	void OnTriggerEnter(Collider collider) {
		if(onFire) {
			if(collider.gameObject.layer == LayerMask.NameToLayer("Player")) {
				Player.Instance.Damage(damageDealt);
			}
			
			if(collider.gameObject.layer == LayerMask.NameToLayer("Box")) {
				onFire = false;
				Vector3 newPos = Vector3.zero;
				// On upside-down holes the snapped box is placed one unit further down in y.
				if(upsideDown) {
					newPos = gameObject.transform.position + new Vector3(-0.5f, -1f, 0f);
				} else {
					newPos = gameObject.transform.position + new Vector3(-0.5f, 0f, 0);
				}
				trigger.center = new Vector3(0f, 0f, 0.25f);
				trigger.size = new Vector3(0.75f, 0.75f, 0.75f);
				collider.gameObject.transform.position = newPos;
				MyParticleSystem.Clear();
				MyParticleSystem.enableEmission = false;
			}
		}
	}
	
	void OnTriggerExit(Collider collider) {
		if(collider.gameObject.layer == LayerMask.NameToLayer("Box")) {
			MyParticleSystem.enableEmission = true;
			StartCoroutine("startFire");
		}
	}
	
	IEnumerator startFire() {
		yield return new WaitForSeconds(0.4f);
		trigger.center = new Vector3(0f, 0f, 1.25f);
		trigger.size = new Vector3(0.25f, 1f, 2.5f);
		onFire = true;
	}
}
