/*
 * When the player enters its trigger, a Start door sends them to the previous level and an End
 * door to the next level.
 */
using UnityEngine;

public class Door : Part {

	public Type type;

	public enum Type {
		Start,
		End
	}

	void OnTriggerEnter(Collider collider) {
		string layerName = LayerMask.LayerToName(collider.gameObject.layer);
		if(layerName == "Player") {
			if(type == Type.Start) {
				GameManager.Instance.PreviousLevel();
			} else if(type == Type.End) {
				GameManager.Instance.NextLevel();
			}
		}
	}
}
