/*
 * When the player lands on the pad with a mostly vertical contact normal, it plays the press
 * animation, disables the bottom collider, and starts the bounce. playerOn blocks a second bounce
 * until the coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class SpringPad : MonoBehaviour
{
    public Animation animation;
    public Collider bottom;
    public bool playerOn;
    public AudioSource audio_bounce;

    public float bounceHeight = 1;
    public float bounceDelay = .1f;

    void OnCollisionEnter(Collision collision)
    {
        if (!playerOn && collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (Mathf.Abs(collision.contacts[0].normal.y) >= .5f)
            {
                playerOn = true;
                StartCoroutine("Bounce_Coroutine");
                bottom.enabled = false;
            }
        }
    }



    /// <summary>
    /// After bounceDelay, the player gets an upward world-y impulse of bounceHeight, whatever the
    /// gravity direction, and the bottom collider comes back. playerOn stays set for one more
    /// second so contacts during the bounce cannot restart it.
    /// </summary>
    IEnumerator Bounce_Coroutine()
    {
        animation.Play("Action");
        yield return new WaitForSeconds(bounceDelay);
        if (!audio_bounce.isPlaying)
        {
            audio_bounce.Play();
        }
        Vector3 jumpDirection = new Vector3(0, -1, 0);
        Player.Instance.GetComponent<Rigidbody>().AddForce(-jumpDirection * bounceHeight, ForceMode.Impulse);
        bottom.enabled = true;
        yield return new WaitForSeconds(1);
        playerOn = false;
    }
}
