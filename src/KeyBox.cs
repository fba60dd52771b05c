/*
 * A pushable box with its own gravity. Each physics step applies 0.9 of the shared gravity vector,
 * Update clamps the box's speed, and the collision callbacks track whether it rests on ground or
 * on another box. When the walking player meets a side face, the box is nudged half a unit and its
 * friction is lowered. A grounded player whose contact with the box and whose contact with a solid
 * surface face the same way along gravity is killed. Teleport carries the box through a teleporter
 * pair while its physics is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KeyBox : MonoBehaviour {
    public static KeyBox Instance { get; private set; }
    public float gravityMultiplier;
    public Vector3 gravity;
    public Collider keyBoxCollider;
    public bool grounded = true;
    public bool pushable = true;
    public bool roachPushing;
    public bool canPush;
    public bool beingPushed;
    bool touchingAnotherBox;
    public PhysicMaterial KeyBoxMaterial;
    public bool frictionOff;
    public Vector3 maxVelocity;
    Rigidbody MyRigidbody;
    /// <summary>
    /// Set when a ground or box contact ends. If no landing clears it within 0.3 s,
    /// CheckGround_Coroutine marks the box as not grounded, so brief gaps in contact do not count
    /// as falls.
    /// </summary>
    public bool poppedUp;
    public AudioSource hit;

    void Awake() {
        Instance = this;
        MyRigidbody = GetComponent<Rigidbody>();
        // Gravity comes only from the AddForce in FixedUpdate, so the box follows GravityManager's
        // direction.
        MyRigidbody.useGravity = false;
    }

	// Use this for initialization
	void Start () {
        HUDManager.Instance.keyBanner.SetActive(false);
        LevelManager.Instance.levelHasKey = true;
        // Spawns 5 units right of and 1 unit above the spawn point indexed by the level-3
        // checkpoint.
        transform.position = SpawnMaster.Instance.SpawnPoints[GameManager.Instance.level3Checkpoint].gameObject.transform.position + new Vector3(5f, 1f, 0);
	}
	
	void FixedUpdate() {
        gravity = GravityManager.Instance.gravity * 0.9f;
        MyRigidbody.AddForce(gravity, ForceMode.Acceleration);
	}

    void Update() {
        Vector3 velocity = MyRigidbody.velocity;
        // Scales each axis down to its limit and keeps the sign. With maxVelocity.x 3 and
        // velocity.x -6, x becomes -6 * 3/6 = -3. A limit of zero stops that axis.
        if (Mathf.Abs(velocity.x) > maxVelocity.x) velocity.x *= maxVelocity.x / Mathf.Abs(velocity.x);
        if (Mathf.Abs(velocity.y) > maxVelocity.y) velocity.y *= maxVelocity.y / Mathf.Abs(velocity.y);
        if (!MyRigidbody.isKinematic)
            MyRigidbody.velocity = velocity;

        // canPush follows whether the player is walking, but it stays unchanged while a cockroach
        // touches the box.
        if (!roachPushing) {
            if ((Player.Instance.walkingRight || Player.Instance.walkingLeft)) {
                canPush = true;
            }
            else
                canPush = false;
        }

        if(beingPushed == true) {
            if (!Player.Instance.pushing) {
                beingPushed = false;
            }
        }

        // Friction drops to the minimum combine while the box is airborne and goes back to maximum
        // on landing. frictionOff keeps the material from being rewritten every frame.
        if (!grounded && !frictionOff) {
            KeyBoxMaterial.frictionCombine = PhysicMaterialCombine.Minimum;
            frictionOff = true;
        }

        else if (grounded && frictionOff) {
            KeyBoxMaterial.frictionCombine = PhysicMaterialCombine.Maximum;
            frictionOff = false;
        }

        
    }

    void OnCollisionEnter(Collision collision) {
        string collisionLayer = LayerMask.LayerToName(collision.gameObject.layer);
        if(collisionLayer == "Box") {
            // As on the ground, only a mostly vertical contact lands the box.
            if (Mathf.Abs(collision.contacts[0].normal.y) > 0.5f) {
                grounded = true;
                poppedUp = false;
            }
            // The impact sound plays only above a speed of 0.2, and only when it is not already
            // playing.
            if (MyRigidbody.velocity.magnitude > 0.2f && !hit.isPlaying) {
                hit.Play();
            }
        }

        if (collisionLayer == "Ground") {
            if (Mathf.Abs(collision.contacts[0].normal.y) > 0.5f) {
                grounded = true;
                poppedUp = false;
            }
            if (MyRigidbody.velocity.magnitude > 0.2f && !hit.isPlaying) {
                hit.Play();
            }
        }

        if(collisionLayer == "Player") {
            if (grounded && canPush && !roachPushing && Player.Instance.grounded && !touchingAnotherBox && CheckBeside(collision)) {

                Player.Instance.Push();
                PushBox();
            }
        }
    }
    
    void OnCollisionStay(Collision collision) {
        string collisionLayer = LayerMask.LayerToName(collision.gameObject.layer);
        if (collisionLayer == "Player") {
            // Checks for crushing only on contacts along a gravity axis whose strength is at least
            // 5. Under gravity of -9.8 on y, a contact normal with |y| of 0.1 or more qualifies.
            if((Mathf.Abs(gravity.y) >= 5 && Mathf.Abs(collision.contacts[0].normal.y) >= 0.1f) 
                                          || 
                (Mathf.Abs(gravity.x) >= 5 && Mathf.Abs(collision.contacts[0].normal.x) >= 0.1f)) {
                CheckPlayer(collision);
            }
            // Repeats the push while the player stays in contact, unless the player is already in
            // the Push state.
            if (Player.Instance.state != Player.State.Push && grounded && canPush && !roachPushing && Player.Instance.grounded && !touchingAnotherBox && CheckBeside(collision)) {
                Player.Instance.Push();
                PushBox();
            }
                
        }

        if (collisionLayer == "Cockroach")
            roachPushing = true;

        if (collisionLayer == "Ground") {
            if (Mathf.Abs(collision.contacts[0].normal.y) > 0.5f) {
                poppedUp = false;
                grounded = true;
            }
        }

        if (collisionLayer == "Box") {
            if (Mathf.Abs(collision.contacts[0].normal.y) > 0.5f) {
                poppedUp = false;
                grounded = true;
            }
            else {
                // A side contact with another box blocks pushing until that contact ends.
                touchingAnotherBox = true;
            }
        }
    }

    void OnCollisionExit(Collision collision) {
        string collisionLayer = LayerMask.LayerToName(collision.gameObject.layer);
        if (collisionLayer == "Cockroach")
            roachPushing = false;

        if (collisionLayer == "Ground") {
            poppedUp = true;
            // Each exit starts its own 0.3 s check, and a check acts only if no landing has
            // cleared poppedUp since.
            StartCoroutine("CheckGround_Coroutine");
        }

        if (collisionLayer == "Box") {
            poppedUp = true;
            touchingAnotherBox = false;
            StartCoroutine("CheckGround_Coroutine");
        }
    }

    void OnTriggerEnter(Collider collider) {
        string colliderLayer = LayerMask.LayerToName(collider.gameObject.layer);
        if(colliderLayer == "FireHole" && beingPushed) {
            // Entering a fire hole while being pushed makes the player stop pushing.
            Player.Instance.UnPush();
        }
    }

    IEnumerator CheckGround_Coroutine() {
        yield return new WaitForSeconds(0.3f);
        if (poppedUp) {
            grounded = false;
        }
    }

    void CheckPlayer(Collision collision) {
        
        if (Player.Instance.state != Player.State.Death) { 
            string collisionLayer = LayerMask.LayerToName(collision.gameObject.layer);
            if (collisionLayer == "Player") {
                Player player = collision.gameObject.GetComponent<Player>();
                // Looks through the player's other contacts. A box, ground, spikes or platform
                // contact whose normal points the same way as this one (see CheckAbove) kills a
                // grounded player.
                foreach (Collision playerCollision in player.collisions.Values) {
                    if (playerCollision.collider) {
                        string playerCollisionLayer = LayerMask.LayerToName(playerCollision.gameObject.layer);
                        if (playerCollisionLayer == "Box" || playerCollisionLayer == "Ground" || playerCollisionLayer == "Spikes" || playerCollisionLayer == "Platform") {
                            if (Player.Instance.grounded && CheckAbove(collision, playerCollision)) {
                                Player.Instance.Die();
                            }
                        }
                    }
                }
            }
        }
    }

    void PushBox() {
        if (pushable) {
            Vector3 force = Vector3.zero;
	        // When the player is gassed, the push goes opposite to the walking direction, which
	        // matches the reversed side test in CheckBeside.
	        if(!Player.Instance.gassed) {
                if (Player.Instance.walkingLeft)
                    force = Vector3.left;
                if (Player.Instance.walkingRight)
                    force = Vector3.right;
            }
            else {
                if (Player.Instance.walkingRight)
                    force = Vector3.left;
                if (Player.Instance.walkingLeft)
                    force = Vector3.right;
            }
            // Moves half a unit per call along local axes, outside the physics step.
            transform.Translate(force / 2);
            beingPushed = true;
            StartCoroutine("PushCoroutine");
            KeyBoxMaterial.frictionCombine = PhysicMaterialCombine.Minimum;
        }
    }

    /// <summary>
    /// One second after a push, friction returns to maximum only if pushing has ended. Otherwise it
    /// stays low.
    /// </summary>
    IEnumerator PushCoroutine() {
        yield return new WaitForSeconds(1);
        if (!beingPushed) {
            KeyBoxMaterial.frictionCombine = PhysicMaterialCombine.Maximum;
        }
    }

    /// <summary>
    /// True when the player touches a side face of the box facing the way they walk. That side is x
    /// when gravity is vertical and y when gravity is horizontal, reversed when gassed. The dot
    /// product must stay between -0.3 and 0.3, so the contact is not along gravity. Needs
    /// |gravity| on one axis above 5, otherwise false.
    /// </summary>
    public bool CheckBeside(Collision collision) {
        Vector3 gravityDirection = gravity.normalized;
        Vector3 normal = collision.contacts[0].normal;
        // With gravity (0,-9.8,0) and a normal of (1,0,0), the dot is 0, which is under 0.3, so a
        // side contact while walking right passes. A normal of (0,1,0) gives -1 and fails.
        float dotProduct = Vector3.Dot(normal, gravityDirection);
        if (!Player.Instance.gassed) {
            if (Mathf.Abs(gravity.x) > 5) {
                if((normal.y < 0 && Player.Instance.walkingLeft) || (normal.y > 0 && Player.Instance.walkingRight)) {
                    return Mathf.Abs(dotProduct) < 0.3f;
                }
            }
            if(Mathf.Abs(gravity.y) > 5) {
                if ((normal.x < 0 && Player.Instance.walkingLeft) || (normal.x > 0 && Player.Instance.walkingRight)) {
                    return Mathf.Abs(dotProduct) < 0.3f;
                }
            }
            return false;
        }
        else {
            if (Mathf.Abs(gravity.x) > 5) {
                if ((normal.y < 0 && Player.Instance.walkingRight) || (normal.y > 0 && Player.Instance.walkingLeft)) {
                    return Mathf.Abs(dotProduct) < 0.3f;
                }
            }
            if (Mathf.Abs(gravity.y) > 5) {
                if ((normal.x < 0 && Player.Instance.walkingRight) || (normal.x > 0 && Player.Instance.walkingLeft)) {
                    return Mathf.Abs(dotProduct) < 0.3f;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Both normals must lie mostly along the gravity axis (component above 0.5) and point the same
    /// way, with a dot above 0.7. For example, (0,1,0) and (0,0.9,0.44) give 0.9, which is true,
    /// while (0,1,0) and (0,-1,0) give -1, which is false.
    /// </summary>
    public bool CheckAbove(Collision collision1, Collision collision2) {
        Vector3 collision1Normal = collision1.contacts[0].normal;
        Vector3 collision2Normal = collision2.contacts[0].normal;

        if ((Mathf.Abs(gravity.y) > 5 && Mathf.Abs(collision1Normal.y) > 0.5f && Mathf.Abs(collision2Normal.y) > 0.5f) ||
               (Mathf.Abs(gravity.x) > 5 && Mathf.Abs(collision1Normal.x) > 0.5f && Mathf.Abs(collision2Normal.x) > 0.5f)) {
            float dotProduct = Vector3.Dot(collision2Normal, collision1Normal);
            return dotProduct > 0.7f;

        }
        else
            return false;

    }

    /// <summary>
    /// The collider and physics are switched off so the tweens can move the box. Teleport_Coroutine
    /// switches them back on when it finishes.
    /// </summary>
    public void Teleport(Teleporter_BOX teleporter, float time) {
        MyRigidbody.velocity = Vector3.zero;
        keyBoxCollider.enabled = false;
        MyRigidbody.isKinematic = true;
        MyRigidbody.Sleep();
        StartCoroutine(Teleport_Coroutine(teleporter, time));
    }

    IEnumerator Teleport_Coroutine(Teleporter_BOX teleporter, float time) {
        iTween.MoveTo(gameObject, iTween.Hash("position", teleporter.trigger.transform.position + new Vector3(-0.6f, -0.4f, 0),
                                               "time", time, "easetype", iTween.EaseType.easeOutQuad));

        // Two tween durations pass after the first move starts, so the box rests at the sender for
        // one extra duration before it snaps to the receiver.
        yield return new WaitForSeconds(time);

        yield return new WaitForSeconds(time);

        // The same -0.6, -0.4 offset is used at the sender trigger, the receiver trigger and the
        // landing point.
        this.transform.position = teleporter.receiver.trigger.transform.position + new Vector3(-0.6f, -0.4f, 0);

        iTween.MoveTo(gameObject, iTween.Hash("position", teleporter.receiver.landing.position + new Vector3(-0.6f, -0.4f, 0),
                                               "time", time, "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSeconds(time);
        MyRigidbody.isKinematic = false;
        keyBoxCollider.enabled = true;
        MyRigidbody.WakeUp();

    }
}
