/*
 * Drives a physics box in a gravity-switching puzzle. Each physics step it applies the global
 * gravity from GravityManager scaled by a per-type multiplier: red boxes fall with gravity, blue
 * boxes fall against it, and grey and off boxes are kinematic. Update locks the rigidbody to the
 * axis gravity runs along, caps its speed and tracks cockroach and player pushes. Collision
 * callbacks do the rest: opposite-coloured boxes meeting along the gravity axis merge into two off
 * boxes, and player contact can start a push, apply a pending switch or crush the player. SetType
 * needs the rigidbody fetched in Awake and at least four textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Box : MonoBehaviour
{
    /// <summary>
    /// Red falls with gravity, Blue against it, Grey stays put, and Off is the merged state,
    /// snapped to a whole-number position.
    /// </summary>
    public enum Type { Red, Grey, Blue, Off }
    public Type type;

    /// <summary>
    /// SetType sets this to 0.9 for red, -0.9 for blue and 0 for grey; Off leaves it unchanged, but
    /// the body is kinematic.
    /// </summary>
    public float gravityMultiplier;
    /// <summary>
    /// Recomputed each FixedUpdate. The code elsewhere compares its x or y component against 5 to
    /// decide which axis gravity runs along.
    /// </summary>
    public Vector3 gravity;

    /// <summary>
    /// Set by any ground contact and cleared only by CheckGround_Coroutine, half a second after
    /// leaving ground or a box without landing again.
    /// </summary>
    public bool grounded = true;
    /// <summary>
    /// Seconds to wait after the player's touch before a pending red or blue switch applies.
    /// </summary>
    public float switchDelay = 1f;
    public bool pushable = true;
    public bool canMerge = true;
    public bool canSquishGary = true;
    /// <summary>
    /// Records whether the cockroach-push constraints are on, so each change of roachPushing sets
    /// constraints once. Starting true makes the first Update without a roach reapply the
    /// gravity-axis lock.
    /// </summary>
    public bool roachLock = true;

    public new Renderer renderer;
    /// <summary>
    /// SetType indexes this as 0 red, 1 off, 2 blue and 3 grey.
    /// </summary>
    public List<Texture> textures = new List<Texture>();
    public Texture texture;

    private Rigidbody MyRigidbody;
    public BoxCollider myCollider;

    public bool roachPushing;
    /// <summary>
    /// One-shot flags: the next player contact clears the flag and starts the matching switch
    /// coroutine.
    /// </summary>
    public bool redSwitch;
    public bool blueSwitch;
    public bool canPush;
    /// <summary>
    /// Per-axis speed cap applied in Update.
    /// </summary>
    public Vector3 maxVelocity;
    /// <summary>
    /// Set when contact with ground or a box ends and cleared by any new such contact;
    /// CheckGround_Coroutine reads it 0.5 seconds later.
    /// </summary>
    public bool poppedUp;
    public bool beingPushed;
    /// <summary>
    /// True after staying in contact with a box and false once a box contact ends. While true, the
    /// player cannot start a push.
    /// </summary>
    private bool touchingAnotherBox;

    /// <summary>
    /// Purple boxes skip all type logic in Update, never merge, keep their own material texture and
    /// kill the player on contact.
    /// </summary>
    public bool isPurple;
    /// <summary>
    /// consX and consY record which axis lock is applied, so it is set only when the gravity axis
    /// changes.
    /// </summary>
    public bool consX;
    public bool consY;
    /// <summary>
    /// While the player touches the box, Update does not switch the axis lock.
    /// </summary>
    public bool garyTouching;

    public AudioSource hit, merge;

    void Awake()
    {
        // Built-in gravity is off because FixedUpdate applies its own, and SetType below reads
        // MyRigidbody, so it must be fetched first.
        MyRigidbody = GetComponent<Rigidbody>();
        MyRigidbody.useGravity = false;
        SetType(type);
    }

    void FixedUpdate()
    {
        gravity = GravityManager.Instance.gravity * gravityMultiplier;
        // With global gravity (0,-20,0), red gets (0,-18,0) and blue gets (0,18,0). Acceleration
        // mode makes the mass of 100 irrelevant here.
        MyRigidbody.AddForce(gravity, ForceMode.Acceleration);
    }

    void Update()
    {
        if (isPurple)
        {
            // Update starts a coroutine every frame while the flag is set. Each one grows the
            // collider to a full unit and then, 0.1 seconds later, restores it and clears the
            // flag.
            if (GravityManager.Instance.enlargeBoxes)
            {
                myCollider.size = Vector3.one;
                StartCoroutine("ShrinkCollider");
            }
            return;
        }

        // Grey and off boxes are kinematic, so the lock, clamp and push logic is skipped.
        if (type != Type.Grey && type != Type.Off)
        {
            // Sideways gravity: freeze the Y and Z positions and all rotation, so the box slides
            // only along x.
            if (Mathf.Abs(gravity.x) > 5 && !garyTouching)
            {
                if (!consX)
                {
                    consX = true;
                    consY = false;
                    MyRigidbody.constraints = RigidbodyConstraints.FreezePosition;
                    MyRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                }
            }

            // Vertical gravity: freeze the X and Z positions and all rotation, so the box moves
            // only along y.
            if (Mathf.Abs(gravity.y) > 5 && !garyTouching)
            {
                if (!consY)
                {
                    consY = true;
                    consX = false;
                    MyRigidbody.constraints = RigidbodyConstraints.FreezePosition;
                    MyRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                }
            }

            // While a roach pushes, the box may move on both x and y but cannot rotate or leave
            // the z plane.
            if (roachPushing && !roachLock)
            {
                roachLock = true;
                MyRigidbody.constraints = RigidbodyConstraints.FreezeAll;
                MyRigidbody.constraints &= ~(RigidbodyConstraints.FreezePositionX);
                MyRigidbody.constraints &= ~(RigidbodyConstraints.FreezePositionY);
            }
            // When the push ends, restore the lock for the current gravity axis. consX and consY
            // are still set, so the blocks above would not do it.
            if (!roachPushing && roachLock)
            {
                roachLock = false;
                if (Mathf.Abs(gravity.y) > 5)
                {
                    MyRigidbody.constraints = RigidbodyConstraints.FreezePosition;
                    MyRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                }
                if (Mathf.Abs(gravity.x) > 5)
                {
                    MyRigidbody.constraints = RigidbodyConstraints.FreezePosition;
                    MyRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                }
            }

            if (beingPushed && !Player.Instance.pushing)
            {
                beingPushed = false;
            }

            // Scales an over-fast component down to the cap and keeps its sign. For example, a cap
            // of 3 and a velocity.x of -6 give -6 * 3 / 6 = -3. A cap of 0 zeroes any nonzero
            // component.
            Vector3 velocity = MyRigidbody.velocity;
            if (Mathf.Abs(velocity.x) > maxVelocity.x)
            {
                velocity.x *= maxVelocity.x / Mathf.Abs(velocity.x);
            }
            if (Mathf.Abs(velocity.y) > maxVelocity.y)
            {
                velocity.y *= maxVelocity.y / Mathf.Abs(velocity.y);
            }
            if (type != Type.Off)
            {
                MyRigidbody.velocity = velocity;
            }

            // The push is treated as over once the box slows below 0.1 on the axis across gravity,
            // in either direction.
            if (roachPushing)
            {
                if (Mathf.Abs(gravity.y) > 5)
                {
                    if (Mathf.Abs(MyRigidbody.velocity.x) < 0.1f){
                        roachPushing = false;
                    }
                }

                if (Mathf.Abs(gravity.x) > 5)
                {
                    if (Mathf.Abs(MyRigidbody.velocity.y) < 0.1f){
                        roachPushing = false;
                    }
                }
            }

            if (!roachPushing)
            {
                // canPush only reflects whether the player is walking either way. It stays frozen
                // while a roach is pushing.
                if (Player.Instance.walkingRight || Player.Instance.walkingLeft)
                {
                    canPush = true;
                }
                else
                {
                    canPush = false;
                }
            }
        }
    }

    IEnumerator ShrinkCollider()
    {
        yield return new WaitForSeconds(.1f);
        // Puts the collider back to 0.95 per side.
        myCollider.size = new Vector3(0.95f, 0.95f, 0.95f);
        GravityManager.Instance.enlargeBoxes = false;
    }

    public void SetType(Type type)
    {
        this.type = type;
        // Renames the GameObject, for example to "Blue Box".
        this.name = type.ToString() + " Box";
        switch (type)
        {
            case Type.Red:
                MyRigidbody.isKinematic = false;
                gravityMultiplier = .9f;
                texture = textures[0];
                MyRigidbody.mass = 100;
                break;
            case Type.Grey:
                MyRigidbody.isKinematic = true;
                gravityMultiplier = 0;
                texture = textures[3];
                MyRigidbody.mass = 100;
                break;
            case Type.Blue:
                MyRigidbody.isKinematic = false;
                gravityMultiplier = -.9f;
                texture = textures[2];
                MyRigidbody.mass = 100;
                break;
            case Type.Off:
                // Off boxes become kinematic and tween over one second to the nearest whole-number
                // position. Mass and multiplier are left unchanged.
                MyRigidbody.isKinematic = true;
                texture = textures[1];
                iTween.MoveTo(gameObject, ClosestPoint(), 1f);
                break;
            default:
                break;
        }
        if (!isPurple)
        {
            renderer.material.mainTexture = texture;
        }
    }

    /// <summary>
    /// Rounds x, y and z to whole numbers. Mathf.Round sends halves to the even neighbour, so (2.4,
    /// -0.6, 2.5) becomes (2, -1, 2).
    /// </summary>
    public Vector3 ClosestPoint()
    {
        Vector3 position = transform.position;
        for (int i = 0; i < 3; i++)
        {
            position[i] = Mathf.Round(position[i]);
        }
        return position;
    }

    void OnCollisionEnter(Collision collision)
    {
        string layer = LayerMask.LayerToName(collision.gameObject.layer);

        if (layer == "Box")
        {
            poppedUp = false;
            // Box-on-box impacts play the hit sound above speed 0.2; ground impacts below use
            // 0.04.
            if (MyRigidbody.velocity.magnitude > .2f && !hit.isPlaying)
            {
                hit.Play();
            }

            if (collision.gameObject.tag != "KeyBox")
            {
                Box box = collision.gameObject.GetComponent<Box>();
                if (!isPurple && !box.isPurple)
                {
                    // Only a red and a blue box merge, and only if both allow it. Whichever box
                    // handles the contact first turns both to Off, so the other box's callback
                    // then sees no red-blue pair.
                    if ((type == Type.Blue && box.type == Type.Red) || (type == Type.Red && box.type == Type.Blue))
                    {
                        if (canMerge && box.canMerge)
                        {
                            if (Mathf.Abs(gravity.x) > 5)
                            {
                                // The contact normal must lean more than 0.15 along the gravity
                                // axis. Under gravity (-20,0,0), a normal of (1,0,0) merges, while
                                // (0,1,0) only touches side by side.
                                if (Mathf.Abs(collision.contacts[0].normal.x) > .15f)
                                {
                                    MergeBoxes(box);
                                    // Returning here stops the y test from merging the same pair a
                                    // second time.
                                    return;
                                }
                            }

                            if (Mathf.Abs(gravity.y) > 5)
                            {
                                if (Mathf.Abs(collision.contacts[0].normal.y) > .15f)
                                {
                                    MergeBoxes(box);
                                }
                            }
                        }
                    }
                }
            }

            
        }

        if (layer == "Player")
        {
            if (isPurple)
            {
                Player.Instance.Die();
            }

            // garyTouching holds the current axis lock until the player leaves.
            garyTouching = true;

            // A push starts only for a grounded red box next to a grounded, walking player. No
            // roach push or touching box may be involved, and CheckBeside must pass.
            if (grounded && type == Type.Red && canPush && !roachPushing && Player.Instance.grounded && !touchingAnotherBox && CheckBeside(collision))
            {
                Player.Instance.Push();
                PushBox();
            }

            if (blueSwitch)
            {
                blueSwitch = false;
                StartCoroutine("BlueSwitch_Coroutine");
            }

            if (redSwitch)
            {
                redSwitch = false;
                StartCoroutine("RedSwitch_Coroutine");
            }
        }

        if (layer == "Ground")
        {
            grounded = true;
            poppedUp = false;
            if (MyRigidbody.velocity.magnitude > .04f && !hit.isPlaying)
            {
                hit.Play();
            }
        }
    }

    IEnumerator RedSwitch_Coroutine()
    {
        yield return new WaitForSeconds(switchDelay);
        // Drops the box from the player's ground list before its type changes.
        if (Player.Instance.groundObjects.Contains(gameObject))
        {
            Player.Instance.groundObjects.Remove(gameObject);
        }
        SetType(Type.Red);
    }

    IEnumerator BlueSwitch_Coroutine()
    {
        yield return new WaitForSeconds(switchDelay);
        if (Player.Instance.groundObjects.Contains(gameObject))
        {
            Player.Instance.groundObjects.Remove(gameObject);
        }
        SetType(Type.Blue);
    }

    /// <summary>
    /// Plays the merge sound and turns both boxes Off, which makes them kinematic and snaps each to
    /// the grid.
    /// </summary>
    void MergeBoxes(Box box)
    {
        merge.Play();
        SetType(Type.Off);
        box.SetType(Type.Off);
    }

    void OnCollisionStay(Collision collision)
    {
        string layer = LayerMask.LayerToName(collision.gameObject.layer);

        if (layer == "Player")
        {
            // The crush check runs only when the contact normal has at least 0.1 along the axis
            // gravity runs on.
            if ((Mathf.Abs(gravity.y) >= 5 && Mathf.Abs(collision.contacts[0].normal.y) >= .1f) ||
                (Mathf.Abs(gravity.x) >= 5 && Mathf.Abs(collision.contacts[0].normal.x) >= .1f))
            {
                CheckPlayer(collision);
            }
            // Restarts a push during contact, unless the player is already in the Push state.
            if (Player.Instance.state != Player.State.Push && grounded && (type == Type.Red) && canPush && !roachPushing && Player.Instance.grounded && !touchingAnotherBox && CheckBeside(collision))
            {
                Player.Instance.Push();
                PushBox();
            }
        }

        if (layer == "Cockroach")
        {
            // Set on every physics step of roach contact. It is cleared on exit, by a stomp, or
            // when Update sees the box slow below 0.1.
            roachPushing = true;
        }

        if (layer == "Ground")
        {
            grounded = true;
        }

        if (layer == "Box")
        {
            touchingAnotherBox = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        // Grey and off boxes ignore exits, so they keep their ground and touch flags.
        if (type == Type.Red || type == Type.Blue)
        {
            string layer = LayerMask.LayerToName(collision.gameObject.layer);
            if (layer == "Cockroach")
            {
                roachPushing = false;
            }
            if (layer == "Ground")
            {
                poppedUp = true;
                // Grounded is only cleared if no new contact lands within half a second.
                StartCoroutine("CheckGround_Coroutine");
            }
            if (layer == "Box")
            {
                poppedUp = true;
                touchingAnotherBox = false;
                StartCoroutine("CheckGround_Coroutine");
            }
            if (layer == "Player")
            {
                garyTouching = false;
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        string layer = LayerMask.LayerToName(collider.gameObject.layer);
        if (layer == "FireHole")
        {
            if (beingPushed)
            {
                // A fire hole ends the player's push of this box.
                Player.Instance.UnPush();
            }
        }
    }

    IEnumerator CheckGround_Coroutine()
    {
        yield return new WaitForSeconds(.5f);
        // Any new ground or box contact during the wait clears poppedUp and keeps the box
        // grounded.
        if (poppedUp)
        {
            grounded = false;
        }
    }

    void CheckPlayer(Collision collision)
    {
        if (type != Type.Off)
        {
            if (type != Type.Grey)
            {
                if (Player.Instance.state != Player.State.Death)
                {
                    string layer = LayerMask.LayerToName(collision.gameObject.layer);

                    if (layer == "Player")
                    {
                        Player player = collision.gameObject.GetComponent<Player>();
                        // Each line is its own alternative, because && binds tighter than ||; the
                        // type test applies only to the line it sits on.
                        if (type == Type.Red && gravity.y < 0 && collision.contacts[0].normal.y > .9f ||
                            gravity.y > 0 && collision.contacts[0].normal.y < -.9f ||
                            gravity.x < 0 && collision.contacts[0].normal.x > .9f ||
                            gravity.x > 0 && collision.contacts[0].normal.x < -.9f ||

                            type == Type.Blue && gravity.y < 0 && collision.contacts[0].normal.y > -.9f ||
                            gravity.y > 0 && collision.contacts[0].normal.y < .9f ||
                            gravity.x < 0 && collision.contacts[0].normal.x > -.9f ||
                            gravity.x > 0 && collision.contacts[0].normal.x < .9f)
                        {
                            // Looks through the player's other current contacts for a surface the
                            // box could press the player against.
                            foreach (Collision item in player.collisions.Values)
                            {
                                // Skips entries whose collider no longer exists.
                                if (item.collider)
                                {
                                    string layerName = LayerMask.LayerToName(item.gameObject.layer);

                                    if (layerName == "Box" || layerName == "Ground" || layerName == "Spikes")
                                    {
                                        // The player dies only when grounded and when CheckAbove
                                        // finds both contacts on the gravity axis, facing the same
                                        // way, on a box that may squish.
                                        if (Player.Instance.grounded && CheckAbove(collision, item) && canSquishGary)
                                        {
                                            Player.Instance.Die();
                                            SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_PROPERLY_SQUISHED");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Moves the box half a unit in local space. Walking right while not gassed gives +0.5 on x,
    /// and being gassed reverses this. If both walking flags are set, the later assignment wins.
    /// </summary>
    private void PushBox()
    {
        if (pushable)
        {
            Vector3 direction = Vector3.zero;
            if (!Player.Instance.gassed)
            {
                if (Player.Instance.walkingLeft)
                {
                    direction = Vector3.left;
                }
                if (Player.Instance.walkingRight)
                {
                    direction = Vector3.right;
                }
            }
            else
            {
                if (Player.Instance.walkingRight)
                {
                    direction = Vector3.left;
                }
                if (Player.Instance.walkingLeft)
                {
                    direction = Vector3.right;
                }
            }
            // Marked as pushed even when neither flag gives a direction and the move is zero.
            beingPushed = true;
            gameObject.transform.Translate(direction / 2);
        }
    }

    /// <summary>
    /// True when the player contacts a side face across gravity in the direction they are walking
    /// (reversed while gassed), and the contact normal is not too closely aligned with gravity (dot
    /// product between -0.3 and 0.3).
    /// </summary>
    public bool CheckBeside(Collision collision)
    {
        Vector3 gravityNormalized = gravity.normalized;
        Vector3 normal = collision.contacts[0].normal;
        // Under gravity (0,-20,0), a side normal (1,0,0) gives a dot of 0 and passes, while a top
        // normal (0,1,0) gives -1 and fails.
        float dotProduct = Vector3.Dot(normal, gravityNormalized);

        if (!Player.Instance.gassed)
        {
            if (Mathf.Abs(gravity.x) > 5)
            {
                // Under sideways gravity, the faces across gravity are the y faces, so the walking
                // direction is matched against the sign of normal.y.
                if (normal.y < 0 && Player.Instance.walkingLeft || normal.y > 0 && Player.Instance.walkingRight)
                {
                    return Mathf.Abs(dotProduct) < .3f;
                }
            }

            if (Mathf.Abs(gravity.y) > 5)
            {
                if (normal.x < 0 && Player.Instance.walkingLeft || normal.x > 0 && Player.Instance.walkingRight)
                {
                    return Mathf.Abs(dotProduct) < .3f;
                }
            }

            return false;
        }
        else
        {
            if (Mathf.Abs(gravity.x) > 5)
            {
                if (normal.y < 0 && Player.Instance.walkingRight || normal.y > 0 && Player.Instance.walkingLeft)
                {
                    return Mathf.Abs(dotProduct) < .3f;
                }
            }

            if (Mathf.Abs(gravity.y) > 5)
            {
                if (normal.x < 0 && Player.Instance.walkingRight || normal.x > 0 && Player.Instance.walkingLeft)
                {
                    return Mathf.Abs(dotProduct) < .3f;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Both normals must lie mostly on the gravity axis (magnitude at least 0.8) and point nearly
    /// the same way. For example, (0,1,0) and (0,0.95,0.3) give a dot of 0.95 and pass, while
    /// (0,1,0) and (0,-1,0) give -1 and fail.
    /// </summary>
    public bool CheckAbove(Collision collision1, Collision collision2)
    {
        Vector3 normal = collision1.contacts[0].normal;
        Vector3 normal2 = collision2.contacts[0].normal;

        if (Mathf.Abs(gravity.y) > 1 && Mathf.Abs(normal.y) >= .8f && Mathf.Abs(normal2.y) >= .8f ||
            Mathf.Abs(gravity.x) > 1 && Mathf.Abs(normal.x) >= .8f && Mathf.Abs(normal2.x) >= .8f)
        {
            float dotProduct = Vector3.Dot(normal2, normal);
            return dotProduct > .7f;
        }

        return false;
    }
}
