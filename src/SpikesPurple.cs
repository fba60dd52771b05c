/*
 * Trigger version of spikes: it deals damageDealt, 1 by default, on entry and on every physics
 * step the player stays inside.
 */
using UnityEngine;

public class SpikesPurple : MonoBehaviour
{
    public float damageDealt = 1f;

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Player.Instance.Damage(damageDealt);
        }
    }

    void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Player.Instance.Damage(damageDealt);
        }
    }
}
