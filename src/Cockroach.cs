/*
 * A cockroach that patrols from its start x to maxDistance further along, turning at each end. It
 * alternates idle and walk cycles chosen at random. A stomp from above, a box landing on it or a
 * rock squishes it for squishTime plus 2 seconds, with its hit collider off meanwhile. Side
 * contact damages the player on every physics step. Update does nothing while the game is paused.
 */
using UnityEngine;
using System.Collections;

public class Cockroach : MonoBehaviour {

    public Collider hit;
    public bool playing;
    float temp;
    bool walking;
    public bool farEnd;
    Vector3 startPosition, positionAdjust;
    public float squishTime = 2.5f;
    public float maxDistance = 5, walkSpeed = 2, DamageDealt = 0.1f;
    public Animation animation;
    public float sizeMultiplier = 1;
    Transform myTransform;
    public AudioSource squishEnd, squishStart;

    // Use this for initialization
    void Start()
    {
        myTransform = gameObject.transform;
        startPosition = gameObject.transform.position;
        positionAdjust = new Vector3(maxDistance, 0, 0);
        Vector3 tempScale = gameObject.transform.localScale * sizeMultiplier;
        gameObject.transform.localScale = tempScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.GameState == GameManager.State.Pause)
        {
            return;
        }

        // The half turn makes the local Translate below walk back, and farEnd keeps each end from
        // turning it again.
        if (myTransform.position.x < startPosition.x && farEnd)
        {
            farEnd = false;
            myTransform.Rotate(0, 180, 0);
        }
        if (myTransform.position.x > startPosition.x + positionAdjust.x && !farEnd)
        {
            farEnd = true;
            myTransform.Rotate(0, -180, 0);
        }
        if (walking)
        {
            myTransform.Translate(Vector3.right * Time.deltaTime * walkSpeed);
        }
        // A new cycle starts only after the last coroutine clears playing, and never while
        // squished.
        if (!playing && hit.enabled)
        {
            playing = true;
            // With int arguments the result is 0 to 9, so 0 and 1 give idle, which is 20 percent.
            temp = Random.Range(0, 10);
            if (temp < 2)
            {
                walking = false;
                StartCoroutine("Idle_Coroutine");
            }
            if (temp >= 2)
            {
                walking = true;
                StartCoroutine("Walk_Coroutine");
            }
        }
    }

    IEnumerator Idle_Coroutine()
    {
        animation.Play("idle");

        yield return new WaitForSeconds(animation["idle"].length);
        playing = false;
        yield break;
    }

    IEnumerator Walk_Coroutine()
    {
        animation.Play("walk");
        yield return new WaitForSeconds(animation["walk"].length);
        playing = false;
        yield break;
    }

    public virtual void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // A contact normal no steeper than 0.5 is a side hit and damages the player; anything
            // steeper is a stomp.
            if (Mathf.Abs(collision.contacts[0].normal.y) <= .5f)
            {
                Player.Instance.Damage(DamageDealt);
            }
            else
            {
                hit.enabled = false;
                // Stops the idle or walk cycle so the squish can run uninterrupted.
                StopAllCoroutines();
                playing = false;
                if (LevelManager.Instance.levelHasKey)//if the key has been picked up and Gary is touching KeyBox, then Cockroach will not let go
                {
                    if (KeyBox.Instance.roachPushing)
                    {
                        KeyBox.Instance.roachPushing = false;
                    }
                }
                SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_STOMPER");
                StartCoroutine("Squish_Coroutine");
            }
        }

        if (collision.gameObject.layer == LayerMask.NameToLayer("Box"))
        {
            // Only a box landing from above, with a normal of at least 0.8 on y, squishes it and
            // releases the box from the push.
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

    IEnumerator Squish_Coroutine()
    {
        walking = false;
        squishStart.Play();
        animation.Play("squish");
        yield return new WaitForSeconds(squishTime);
        squishEnd.Play();
        animation.Play("squishEnd");
        yield return new WaitForSeconds(2);
        // Re-enabling hit lets Update start new cycles; walking stays false until a walk is
        // picked.
        hit.enabled = true;
        yield break;
    }

    void OnCollisionStay(Collision collision)
    {

        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (Mathf.Abs(collision.contacts[0].normal.y) <= .5f)
            {
                Player.Instance.Damage(DamageDealt);
            }
        }
    }
}
