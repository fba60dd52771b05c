/*
 * Damages the player by damageDealt on first contact and again on every physics step the contact
 * lasts, so the total grows with time spent touching.
 */
using UnityEngine;

public class Spikes : Part
{
    public float damageDealt = 0.1f;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Player.Instance.Damage(damageDealt);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Player.Instance.Damage(damageDealt);
        }
    }
}
