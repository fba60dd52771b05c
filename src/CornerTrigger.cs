using UnityEngine;

public class CornerTrigger : MonoBehaviour {
	
	/// <summary>
	/// In a corner a box can't be pushed. Only red (pushable) boxes and key boxes are affected, and exit
	/// restores pushability.
	/// </summary>
	void OnTriggerEnter(Collider collider) {
		if(collider.gameObject.layer == LayerMask.NameToLayer("Box")) {
			if(collider.gameObject.tag == "Box") {
				Box BoxScript = collider.gameObject.GetComponent<Box>();
				if(BoxScript.type == Box.Type.Red) {
					BoxScript.pushable = false;
				}
			}
			if(collider.gameObject.tag == "KeyBox") {
				KeyBox KeyBoxScript = collider.gameObject.GetComponent<KeyBox>();
				KeyBoxScript.pushable = false;
			}
		}
	}
	
	void OnTriggerExit(Collider collider) {
		if(collider.gameObject.layer == LayerMask.NameToLayer("Box")) {
			if(collider.gameObject.tag == "Box") {
				Box BoxScript = collider.gameObject.GetComponent<Box> ();
				if(BoxScript.type == Box.Type.Red) {
					BoxScript.pushable = true;
				}
			}
			if(collider.gameObject.tag == "KeyBox") {
				KeyBox KeyBoxScript = collider.gameObject.GetComponent<KeyBox>();
				KeyBoxScript.pushable = true;
			}
		}
	}
}
