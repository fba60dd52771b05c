/*
 * When a Box-layer object hits this block, the box and the block are both destroyed.
 */
using UnityEngine;

public class PurpleBlock : MonoBehaviour 
{
	void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Box"))
        {
            DestroyObject(collision.gameObject);
            DestroyObject(gameObject);
        }
    }
}
