/*
 * Lets the player ride a cart along a track whose forward axis comes from a quarter-turn index
 * (worldRotate), keeps the cart from slowing down, and hands its speed back to the player when the
 * ride ends. A player contact from the right side starts a ride: the game state switches to
 * Minecart, and the player's saved rotation and speed seed the cart. While riding, Update sets
 * gravity for FixedUpdate to apply, stops the forward speed from shrinking, drives the cart while
 * grounded, and pins the player to it. Jump, RotateCW, RotateCCW and GravityChange are public
 * entry points. The rotate methods re-seed previousVelocity so the no-slowdown rule carries across
 * a turn.
 */
using UnityEngine;

public class Minecart : MonoBehaviour
{
    public static Minecart Instance
    {
        get;
        private set;
    }

    public float cartGravity = -19;

    public bool inUse;
    public bool grounded = true;
    public bool jumping;
    public bool playerRiding;
    public bool start;
    public bool upsideDown;
    public bool isVertical;
    /// <summary>
    /// Size of the impulse Jump applies against the normalized gravity direction.
    /// </summary>
    public float jumpHeight = 11000f;
    /// <summary>
    /// Added to the forward velocity once per Update frame while grounded. It is not scaled by
    /// time, and stops once the forward component reaches maxSpeed.
    /// </summary>
    public float minecartSpeed = 1.5f;
    public float maxSpeed = 12;
    /// <summary>
    /// Zero until the first riding frame, since Vector3 defaults to zero. Only the riding branch of
    /// Update assigns it, so after a ride ends FixedUpdate keeps applying the last value.
    /// </summary>
    Vector3 gravity;
    Quaternion rotation;
    /// <summary>
    /// Reference speed on the forward axis. Update will not let the forward component shrink in
    /// magnitude below it while the sign stays the same.
    /// </summary>
    float previousVelocity;
    int worldRotate; // 0 default | 1 CW 90 degrees | 2 CW 180 degrees | 3 CW 270 degrees

    float currentVelocity;
    Vector3 tempVelocity;

    public AudioSource minecartSound;
    public AudioSource minecartLand;

    Transform myTransform;
    Transform playerTransform;
    Rigidbody MyRigidbody;
    private Vector3 acceleration;

    /// <summary>
    /// Instance ends up pointing at the cart that woke last. A negative y scale marks the cart
    /// upside down, which later adds a 180° z turn. A nonzero z component of the rotation
    /// quaternion marks it vertical, which changes which contact normal starts a ride.
    /// </summary>
    void Awake()
    {
        Instance = this;
        MyRigidbody = GetComponent<Rigidbody> ();
        if (gameObject.transform.localScale.y < 0)
        {
            upsideDown = true;
        }
        if (gameObject.transform.rotation.z != 0)
        {
            isVertical = true;
        }
    }

    void Start()
    {
        worldRotate = 0;
        myTransform = transform;
        playerTransform = Player.Instance.transform;
    }

    /// <summary>
    /// start is cleared only when the impulse fires. While the player's stored speed is nonzero the
    /// flag stays set and the check repeats every physics step. The impulse is always along world
    /// +x.
    /// </summary>
    void FixedUpdate()
    {
        if (start && Player.Instance.minecartSpeed == 0)
        {
            MyRigidbody.AddForce(5500, 0, 0, ForceMode.Impulse);
            start = false;
        }

        // Acceleration mode ignores mass and runs every step, whether or not anyone is riding.
        MyRigidbody.AddForce(gravity, ForceMode.Acceleration);
    }

    void Update()
    {
        if (gameObject)
        {
            if (playerRiding && GameManager.Instance.GameState == GameManager.State.Minecart)
            {
                // Reassigned every frame, so a change in world gravity takes effect on the next
                // frame at double strength.
                gravity = GravityManager.Instance.gravity * 2;

                // Rotations 0 and 2 watch the x axis; rotations 1 and 3 watch the y axis.
                if (worldRotate == 0 || worldRotate == 2)
                {
                    currentVelocity = MyRigidbody.velocity.x;
                    // Example: previous 6 and measured 4 puts velocity.x back to 6. Measured 7 is
                    // kept and becomes the new reference. Once clamped, the value stays
                    // non-negative, so the negative branch is skipped in the same frame.
                    if (currentVelocity >= 0)
                    {
                        if (currentVelocity < previousVelocity)
                        {
                            currentVelocity = previousVelocity;
                            tempVelocity = MyRigidbody.velocity;
                            tempVelocity.x = currentVelocity;
                            MyRigidbody.velocity = tempVelocity;
                        }
                        previousVelocity = currentVelocity;
                    }
                    // The reference never blocks a sign change. For example, previous 5 and
                    // measured -1 is accepted, and -1 becomes the reference.
                    if (currentVelocity < 0)
                    {
                        if (currentVelocity > previousVelocity)
                        {
                            currentVelocity = previousVelocity;
                            tempVelocity = MyRigidbody.velocity;
                            tempVelocity.x = currentVelocity;
                            MyRigidbody.velocity = tempVelocity;
                        }
                        previousVelocity = currentVelocity;
                    }
                }
                if (worldRotate == 1 || worldRotate == 3)
                {
                    currentVelocity = MyRigidbody.velocity.y;
                    if (currentVelocity >= 0)
                    {
                        if (currentVelocity < previousVelocity)
                        {
                            currentVelocity = previousVelocity;
                            tempVelocity = MyRigidbody.velocity;
                            tempVelocity.y = currentVelocity;
                            MyRigidbody.velocity = tempVelocity;
                        }
                        previousVelocity = currentVelocity;
                    }
                    if (currentVelocity < 0)
                    {
                        if (currentVelocity > previousVelocity)
                        {
                            currentVelocity = previousVelocity;
                            tempVelocity = MyRigidbody.velocity;
                            tempVelocity.y = currentVelocity;
                            MyRigidbody.velocity = tempVelocity;
                        }
                        previousVelocity = currentVelocity;
                    }
                }
            }

            // Landing in OnCollisionEnter restarts this sound.
            if (!grounded && minecartSound.isPlaying)
            {
                minecartSound.Stop();
            }
        }

        // GravityChange clears playerRiding but leaves inUse set, so driving and player pinning
        // stop after it.
        if (inUse && playerRiding)
        {
            if (grounded)
            {
                // Rotations 0 to 3 push right, up, left and down. Example at rotation 0 with
                // maxSpeed 12: x = 11 becomes 12.5, then no more is added because 12.5 is not
                // below 12.
                if (worldRotate == 0)
                {
                    if (MyRigidbody.velocity.x < maxSpeed)
                    {
                        MyRigidbody.velocity += Vector3.right * minecartSpeed;
                    }
                }
                else if (worldRotate == 1)
                {
                    if (MyRigidbody.velocity.y < maxSpeed)
                    {
                        MyRigidbody.velocity += Vector3.up * minecartSpeed;
                    }
                }
                else if (worldRotate == 2)
                {
                    if (MyRigidbody.velocity.x > -maxSpeed)
                    {
                        MyRigidbody.velocity += Vector3.left * minecartSpeed;
                    }
                }
                else
                {
                    if (MyRigidbody.velocity.y > -maxSpeed)
                    {
                        MyRigidbody.velocity += Vector3.down * minecartSpeed;
                    }
                }
            }

            // Copied every frame, so the player's own physics position is overridden while riding.
            playerTransform.position = myTransform.position;

            // Upside-down carts take the player's rotation and then turn 180° about z.
            if (!upsideDown)
            {
                myTransform.rotation = Player.Instance.rotation;
            }
            else if (upsideDown)
            {
                myTransform.rotation = Player.Instance.rotation;
                myTransform.Rotate(0f, 0f, 180f);
            }
        }
    }

    /// <summary>
    /// Three independent checks run in order: boarding, landing on a track, and a collision with
    /// another cart while riding.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!inUse && GravityManager.Instance.state != GravityManager.State.Zero && collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {            
            // && binds tighter than ||, so horizontal carts need a mostly vertical first contact
            // normal (|y| > 0.5) and vertical carts a mostly horizontal one.
            if (Mathf.Abs(collision.contacts[0].normal.y) > .5f && !isVertical ||
                Mathf.Abs(collision.contacts[0].normal.x) > .5f && isVertical)
            {
                GameManager.Instance.GameState = GameManager.State.Minecart;
                // Taken from the player's saved rotation, so a cart boarded after leaving another
                // keeps the same track direction.
                worldRotate = Player.Instance.minecartRotation;
                playerRiding = true;
                minecartSound.Play();
                SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER_1");
                GravityManager.Instance.resetSlider = true;

                if (GravityManager.Instance.state == GravityManager.State.Zero && inUse)
                {
                    Player.Instance.Die();
                    return;
                }
                else
                {
                    // The forward component is seeded with the player's stored speed divided by
                    // 1.2, and the cross component is zeroed. For example, a stored 12 gives 10.
                    // The stored value is signed because it was read from a cart velocity, so
                    // direction carries over.
                    Player.Instance.EnteredMinecart(this);

                    if (worldRotate == 0 || worldRotate == 2)
                    {
                        Vector3 temp = MyRigidbody.velocity;
                        temp.x = Player.Instance.minecartSpeed / 1.2f;
                        temp.y = 0;
                        MyRigidbody.velocity = temp;
                    }
                    else
                    {
                        Vector3 temp = MyRigidbody.velocity;
                        temp.y = Player.Instance.minecartSpeed / 1.2f;
                        temp.x = 0;
                        MyRigidbody.velocity = temp;
                    }
                    
                    // Nothing in this class sets inUse back to false.
                    inUse = true;
                    start = true;
                }
            }
        }

        // Any contact with a MinecartTrack-layer object while airborne counts as landing. It
        // resets the forward speed to the magnitude of the player's stored speed, positive for
        // rotations 0 and 1 and negative for 2 and 3. For example, jumping at x = -9 on rotation 2
        // stores -9, and the cart lands at x = -9.
        if (!grounded && collision.gameObject.layer == LayerMask.NameToLayer("MinecartTrack"))
        {
            grounded = true;
            jumping = false;

            if (worldRotate == 0)
            {
                Vector3 temp = MyRigidbody.velocity;
                temp.x = Mathf.Abs(Player.Instance.minecartSpeed);
                MyRigidbody.velocity = temp;
            }
            else if (worldRotate == 1)
            {
                Vector3 temp = MyRigidbody.velocity;
                temp.y = Mathf.Abs(Player.Instance.minecartSpeed);
                MyRigidbody.velocity = temp;
            }
            else if (worldRotate == 2)
            {
                Vector3 temp = MyRigidbody.velocity;
                temp.x = Mathf.Abs(Player.Instance.minecartSpeed) * -1;
                MyRigidbody.velocity = temp;
            }
            else
            {
                Vector3 temp = MyRigidbody.velocity;
                temp.y = Mathf.Abs(Player.Instance.minecartSpeed) * -1;
                MyRigidbody.velocity = temp;
            }

            minecartLand.Play();
            minecartSound.Play();
        }

        // Only a riding cart kills the player on hitting another Minecart-layer object.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Minecart") && playerRiding)
        {
            Player.Instance.Die();
        }
    }

    /// <summary>
    /// Throws the player with an impulse of the cart velocity ×16 in zero gravity, or ×5 otherwise.
    /// It then stores the cart's forward speed and rotation on the player for the next boarding.
    /// The cart itself keeps moving.
    /// </summary>
    public void GravityChange()
    {
        if (playerRiding)
        {
            playerRiding = false;
            if (GravityManager.Instance.state == GravityManager.State.Zero)
            {
                Vector3 tempVel = MyRigidbody.velocity * 16;
                Player.Instance.GetComponent<Rigidbody>().AddForce(tempVel, ForceMode.Impulse);
            }
            else
            {
                Vector3 tempVel = MyRigidbody.velocity * 5;
                Player.Instance.GetComponent<Rigidbody>().AddForce(tempVel, ForceMode.Impulse);
            }       
            
            if (worldRotate == 0 || worldRotate == 2)
            {
                Player.Instance.minecartSpeed = MyRigidbody.velocity.x;
            }
            else
            {
                Player.Instance.minecartSpeed = MyRigidbody.velocity.y;
            }

            Player.Instance.SaveMinecartRotation(worldRotate);
        }
    }

    /// <summary>
    /// Stores the forward speed first so landing can restore it. If gravity is still the zero
    /// vector, Normalize leaves it zero, so no impulse is applied but grounded is still cleared.
    /// </summary>
    public void Jump()
    {
        //player must be grounded to jump
        if (grounded)
        {
            jumping = true;

            if (worldRotate == 0 || worldRotate == 2)
            {
                Player.Instance.minecartSpeed = MyRigidbody.velocity.x;
            }
            else
            {
                Player.Instance.minecartSpeed = MyRigidbody.velocity.y;
            }
            
            Vector3 jumpDirection = gravity;
            jumpDirection.Normalize();

            MyRigidbody.AddForce(-jumpHeight * jumpDirection, ForceMode.Impulse);

            grounded = false;
        }
    }

    /// <summary>
    /// Wraps 3 back to 0. The old velocity is mapped onto the new forward axis: new 0 or 2 take
    /// -velocity.y, and new 1 or 3 take velocity.x. For example, turning to 1 with x = 8 gives a
    /// reference of 8. Clearing grounded makes the next track contact re-snap the speed.
    /// </summary>
    public void RotateCW()
    {
        worldRotate++;
        if (worldRotate == 4)
        {
            worldRotate = 0;
        }

        if (worldRotate == 0)
        {
            previousVelocity = -(MyRigidbody.velocity.y);
        }
        else if (worldRotate == 1)
        {
            previousVelocity = MyRigidbody.velocity.x;
        }
        else if (worldRotate == 2)
        {
            previousVelocity = -(MyRigidbody.velocity.y);
        }
        else
        {
            previousVelocity = MyRigidbody.velocity.x;
        }

        grounded = false;
    }

    /// <summary>
    /// Wraps -1 to 3, using the opposite sign mapping from RotateCW: new 0 or 2 take velocity.y,
    /// and new 1 or 3 take -velocity.x. For example, turning to 1 with x = 8 gives a reference of
    /// -8.
    /// </summary>
    public void RotateCCW()
    {
        worldRotate--;
        if (worldRotate == -1)
        {
            worldRotate = 3;
        }

        if (worldRotate == 0)
        {
            previousVelocity = MyRigidbody.velocity.y;
        }
        else if (worldRotate == 1)
        {
            previousVelocity = -(MyRigidbody.velocity.x);
        }
        else if (worldRotate == 2)
        {
            previousVelocity = MyRigidbody.velocity.y;
        }
        else
        {
            previousVelocity = -(MyRigidbody.velocity.x);
        }

        grounded = false;
    }
}
