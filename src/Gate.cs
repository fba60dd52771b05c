/*
 * The gate's collider blocks passage until Open plays the opening animation and sound;
 * switch-operated gates start closed.
 */
using UnityEngine;

public class Gate : MonoBehaviour {

	public Animation animation;
	public Collider gate;
	public bool opening;
	public bool switchOperated;
	
	public AudioSource gateOpen;
	public AudioSource gateClose;

	void Start() {
		if(switchOperated) {
			Close();
		}
	}
	
	public void Open() {
		// Open2 runs after 0.05 s and checks opening again, so a Close in between cancels the
		// pending open.
		if(!opening) {
			opening = true;
			Invoke("Open2", 0.05f);
		}
	}

	void Open2() {
		if(opening) {
			gateOpen.Play();
			animation.Play("Action");
			gate.enabled = false;
			opening = false;
		}
	}
	
	public void Close() {
		opening = false;
		gateClose.Play();
		animation.Play("End");
		gate.enabled = true;
	}
}
