/*
 * A spiked cockroach that cannot be stomped. Any player contact damages, and a contact of at least
 * 0.8 on y also knocks the player back. Boxes from above and rocks still squish it through the
 * inherited Squish_Coroutine.
 */
using UnityEngine;

public class CockroachSpiked : Cockroach
{
    public override void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (Mathf.Abs(collision.contacts[0].normal.y) >= .8f)
            {
                // An impulse of -2 times global gravity pushes against gravity; gravity (0,-20,0)
                // gives (0,40,0).
                collision.rigidbody.AddForce(GravityManager.Instance.gravity * -2, ForceMode.Impulse);
            }
            Player.Instance.Damage(DamageDealt);
        }

        if (collision.gameObject.layer == LayerMask.NameToLayer("Box"))
        {
            if (Mathf.Abs(collision.contacts[0].normal.y) >= .8f)
            {
                if (collision.gameObject.tag == "KeyBox")
                {
                    KeyBox.Instance.roachPushing = false;
                }
                else
                {
                    Box box = collision.gameObject.GetComponent<Box>();
                    box.roachPushing = false;
                }
                hit.enabled = false;
                StopAllCoroutines();
                playing = false;
                StartCoroutine("Squish_Coroutine");
            }
        }
        if (collision.gameObject.layer == LayerMask.NameToLayer("Rock"))
        {
            hit.enabled = false;
            StopAllCoroutines();
            playing = false;
            StartCoroutine("Squish_Coroutine");
        }
    }

    void OnCollisionStay(Collision collision)
    {

        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (Mathf.Abs(collision.contacts[0].normal.y) >= .8f)
            {
                collision.rigidbody.AddForce(GravityManager.Instance.gravity * -2, ForceMode.Impulse);
            }
            // Damage is dealt on every physics step of contact, from any side.
            Player.Instance.Damage(DamageDealt);
        }
    }
}
