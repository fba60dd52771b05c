/*
 * Rolling hazard held on the z = 0 plane and pulled by world gravity times its own multiplier. It
 * kills the player on contact and unlocks an achievement. It plays a hit sound on fast ground
 * impacts and a rolling sound whose volume follows the per-frame change in its rotation.
 */
using UnityEngine;

public class Rock : MonoBehaviour {

    public Vector3 gravity;

    public float gravityMultiplier;

    Quaternion lastRot;
    float rotChange;

    public AudioSource hit;
    public AudioSource idle;

    private Rigidbody MyRigidbody;

	// Use this for initialization
	void Start () 
    {
        MyRigidbody = GetComponent<Rigidbody>();
        MyRigidbody.velocity = Vector3.zero;
        MyRigidbody.angularVelocity = Vector3.zero;
	}

    void FixedUpdate()
    {
        // Resets z every physics step so the rock stays in the 2D plane.
        Vector3 fixZ = transform.position;
        fixZ.z = 0;
        transform.position = fixZ;
        gravity = GravityManager.Instance.gravity * gravityMultiplier;
        MyRigidbody.AddForce(gravity, ForceMode.Acceleration);
    }

    void Update()
    {
        // Measures the change in the rotation quaternion's z component since the previous frame.
        // Above 0.02 the rolling sound plays at volume ×20, capped at 1 (0.03 gives 0.6, 0.07
        // gives 1). Below 0.002 it stops. Values in between leave the sound as it is.
        if (transform.rotation.z != lastRot.z)
        {
            rotChange = transform.rotation.z - lastRot.z;
        }
        else
        {
            // At rest the roll rate is zero, so the roll sound stops.
            rotChange = 0;
        }

        float tempRotChange = Mathf.Abs(rotChange);

        if (tempRotChange > 0.02f)
        {
            PlayIdle(tempRotChange);
        }
        else if(tempRotChange < 0.002f)
        {
            if (idle.isPlaying == true)
            {
                idle.Stop();
            }
        }

        // Only z is tracked, so the comparison above ignores the other rotation components.
        lastRot.z = transform.rotation.z;
    }

    void PlayIdle(float tempVol)
    {
        float newVol = tempVol * 20;
        if (newVol > 1) { newVol = 1; }
        idle.volume = newVol;
        if (!idle.isPlaying)
        {
            idle.Play();   
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Player.Instance.Die();
            SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_2");
        }

        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            // The hit sound plays only when the current speed exceeds 5 units per second.
            if (MyRigidbody.velocity.magnitude > 5f)
            {
                hit.Play();
            }
        }
    }
}
