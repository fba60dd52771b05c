/*
 * Red half of a pad pair. A hard landing while redUp is set raises the blue valve, clears redUp
 * and passes the impact speed to BluePad.ApplyForce. ApplyForce on this pad re-arms redUp and,
 * after a delay, launches whatever is still standing on it.
 */
using UnityEngine;
using System.Collections;

public class RedPad : MonoBehaviour
{
    public static RedPad Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds the latest collision, so a launch targets the object that touched the pad most
    /// recently.
    /// </summary>
    Collision forceObject;
    public bool objectOn;
    public float forceMultiplier = 2f;
    public float playerMultiplier = 2f;
    public bool redUp;
    public float forceDelay = 30f;
    public AudioSource PadBounce;

    public Valves valves;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {
        objectOn = true;

        float relativeObjectVelocity = collision.relativeVelocity.y;

        forceObject = collision;

        if (redUp)
        {
            // The vertical relative speed must be beyond ±5. For example, -7 triggers the blue
            // side and -3 does not.
            if (relativeObjectVelocity < -5 || relativeObjectVelocity > 5)
            {
                valves.BlueUp(relativeObjectVelocity);
                redUp = false;
                BluePad.Instance.ApplyForce(relativeObjectVelocity);
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        // Any exit clears the flag, whichever object leaves.
        objectOn = false;
    }

    public void ApplyForce(float force)
    {
        redUp = true;
        StartCoroutine(ApplyForce_Coroutine(force));
    }

    /// <summary>
    /// Waits -forceDelay / force, so harder impacts shorten the wait. With forceDelay 30 and force
    /// -15, the wait is 2 s. The launch speed is force × -forceMultiplier, or 30 in that example,
    /// and the player gets a further ×playerMultiplier, or 60. The player's grounded flags are
    /// cleared so it is treated as airborne.
    /// </summary>
    IEnumerator ApplyForce_Coroutine(float force)
    {
        //only apply a force if the object is still on the pad
        if (objectOn)
        {
            PadBounce.Play();
            string layer = LayerMask.LayerToName(forceObject.gameObject.layer);
            yield return new WaitForSeconds(-forceDelay / force);
            // Nothing is launched if the object left the pad or was destroyed during the wait.
            if (!objectOn || !forceObject.rigidbody) yield break;
            if (layer == "Player")
            {
                forceObject.rigidbody.velocity = new Vector3(0, force * -forceMultiplier * playerMultiplier, 0);
                Player.Instance.grounded = false;
                Player.Instance.wasGrounded = false;
            }
            else
            {
                forceObject.rigidbody.velocity = new Vector3(0, force * -forceMultiplier, 0);
            }
        }
    }

}
