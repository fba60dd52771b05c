/*
 * On player entry, shifts the game camera to cameraZ minus 15 over time seconds, giving -30 by
 * default.
 */
using UnityEngine;

public class CameraShift : MonoBehaviour {

   public float cameraZ = -15, time = 2;

	void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            GameCamera.Instance.CameraShift(cameraZ - 15, time);
        }
    }
}
