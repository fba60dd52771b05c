/*
 * Drives the player character as a physics body under a gravity that can point along any axis.
 * Update reads keys into walk flags and calls jump or duck. FixedUpdate turns those flags into
 * forces and applies the current gravity. The collision callbacks keep a ground list, and
 * grounded, landing and falling are derived from it. Each action passes through SetState, which
 * stops the named animation coroutines, and the clip played is the one named after the State
 * value. Damage, death, respawn, teleport, finish and minecart handling all share the state, the
 * kinematic flag and the move flags, so their coroutines rely on these staying put between yields.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {
	
    /// <summary>
    /// These names double as clip names: AnimationCrossFade and AnimationLength look up the clip
    /// called state.ToString(), so every value that gets played needs a clip of the same name. None
    /// is the neutral value, and SetState accepts it from any state.
    /// </summary>
    public enum State {
        None, Idle, Walk, Run, Jump, JumpIdle, Flip, Roll, Land, Duck, UnDuck, DuckIdle, Push, Hit, Teleport, Death, Respawn
    }
    /// <summary>
    /// Current action, changed in this class only through SetState. Most actions check it to refuse
    /// themselves; for example, Jump is refused in Jump, Roll or JumpIdle.
    /// </summary>
    public State state;

    /// <summary>
    /// Substring searched for in child object names in Awake when rig is not already assigned.
    /// </summary>
    public string rigName;
    public GameObject rig;
    public GameObject rigRotator;
    public GameObject rigDirector;
    /// <summary>
    /// Child collider whose transform is scaled and moved for ducking and whose material SetBounce
    /// and SetFriction replace. If it is not assigned, Awake takes it from a child whose name
    /// contains "Collider".
    /// </summary>
    public Collider collider;

	/// <summary>
	/// Per-axis speed cap, applied in Update while a walk key is held on the ground.
	/// ToggleSuperSpeed switches it between 10 and 40.
	/// </summary>
	public Vector3 maxVelocity;
	public float maxSpeed;

	public float health = 1f;
	/// <summary>
	/// Seconds after a hit during which Damage ignores further hits and Update flashes the hit
	/// textures.
	/// </summary>
	public float damageDelay = 2f;

	public float bounce;
	public float friction;

	public Quaternion rotation;
    private Quaternion direction;

    public Transform directionArrow1;
    public Transform directionArrow2;

    public Transform rotatorFix;
    public Transform directorFix;

	public float rotationEaseTime = 1f ;

	/// <summary>
	/// Points into the surface being stood on, as the negated first contact normal from AddGround.
	/// Used for the duck slide force, the duck collider offset and the upright rotation on ground.
	/// </summary>
	private Vector3 groundDirection = Vector3.up;

    public Vector3 rotationCorrect = Vector3.zero;
    /// <summary>
    /// When true, Respawn_Coroutine turns the body 180 degrees about Y once and then clears it.
    /// </summary>
    public bool didRotate = false;

	public bool firstSpawn = true;

	public bool canRotate;

	/// <summary>
	/// Keyed by the other object and holding the first Collision seen from it. OnCollisionEnter
	/// adds an entry only when the key is missing, and OnCollisionExit removes it.
	/// </summary>
	public Dictionary<GameObject, Collision> collisions;
	/// <summary>
	/// Holds at most one object, because AddGround clears the list before adding a new one. An
	/// empty list starts the short timer that clears grounded.
	/// </summary>
	public List<GameObject> groundObjects;

	public bool grounded;
	public bool wasGrounded;
	/// <summary>
	/// True only for the 0.1 seconds after Land, as set by canJump_Coroutine.
	/// </summary>
	public bool canJump;

	public bool pushing;

	/// <summary>
	/// Threshold for the dot product of gravity's direction and the negated contact normal. A
	/// contact counts as ground only above it, so values near 1 accept only surfaces facing
	/// straight against gravity.
	/// </summary>
	public float maxGroundTilt;

	public List<Box> boxObjects;

	public float walkSpeed;
	public float moveSpeed;
	/// <summary>
	/// Extra force that ramps up while walking; MoveLeft and MoveRight raise it and Move adds it.
	/// Being an int, fractional increments are truncated away.
	/// </summary>
	public int moveAcceleration;
	/// <summary>
	/// Last axis-aligned ramp force built in Move. It keeps its old value when the move direction
	/// has no component beyond 0.5.
	/// </summary>
	private Vector3 tempAccel;

	public float floatSpeed;

    /// <summary>
    /// Cleared by Override(true) and by a switch to zero gravity. While it is false, MoveLeft and
    /// MoveRight push nothing.
    /// </summary>
    public bool moveEnabled = true;
    public bool floatEnabled;

	public float jumpSpeed;

	public bool zeroGravity;

	public float rollSpeed;

    public float tiltAmount;

    /// <summary>
    /// World-space facing: rotation applied to side. Hit knocks the body away from it.
    /// </summary>
    public Vector3 lookTarget = Vector3.right;
	/// <summary>
	/// Left or right in the rotated frame. Update changes it only when velocity along that side
	/// exceeds 0.1, so a nearly still body keeps its last facing.
	/// </summary>
	private Vector3 side = Vector3.right;

    public Vector3 moveForce;

    private Vector3 acceleration;

	/// <summary>
	/// Uniform collider scale while ducking. For example, 0.6 gives scale 0.6 and an offset of 0.4
	/// units along groundDirection.
	/// </summary>
	public float duckScale;
    /// <summary>
    /// Duck sets both ducking and duckingIdle. UnDuck, or leaving the ground, clears them together,
    /// and Move refuses all movement while ducking is true.
    /// </summary>
    public bool ducking;
    public bool duckingIdle;

    /// <summary>
    /// Set by Damage and cleared by Damage_Coroutine after damageDelay seconds. While it is true,
    /// Update swaps textures every frame and further Damage calls are ignored.
    /// </summary>
    public bool damageTaken;

    public float time;

    public int playerDeaths;

    public float minecartSpeed;

    /// <summary>
    /// Filled by SaveVelocity; LoadVelocity restores it once and then zeroes it.
    /// </summary>
    private Vector3 pauseVelocity;

    public int consecutiveRespawns;

    /// <summary>
    /// Spawn point index used by NewLevel and Reset to place the body. NewLevel takes it from the
    /// current checkpoint; Finish_Coroutine resets it to 0, and so does Die during a level reset.
    /// </summary>
    public int i;

    /// <summary>
    /// Copy of GravityManager.lowerLevel taken when Die runs.
    /// </summary>
    public float gravityAtDeath;

    /// <summary>
    /// While true, FixedUpdate swaps which way each walk key pushes. The purple gas toggle holds it
    /// on; otherwise Ungassed, Die_Coroutine and Reset clear it.
    /// </summary>
    public bool gassed;

    public AudioSource audio_hit;
    public AudioSource audio_jump;
    public AudioSource audio_death;
    public AudioSource audio_footsteps;
    public AudioSource audio_apple;
    public AudioSource audio_hotdog;
    public AudioSource audio_bonus;
    public AudioSource audio_healthItem;

    private Rigidbody MyRigidbody;
    private Animation MyAnimation;

    public bool walkingLeft;
    public bool walkingRight;

    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static Player Instance { get; private set; }

    public Material garyMaterial;
    public Texture normalTexture;
    public Texture gassedTexture;
    public Texture invincibleTexture;
    public Texture invincible2Texture;

    /// <summary>
    /// Flip-flop for the hit flash: Update toggles it each frame while damageTaken is set, choosing
    /// between the two invincible textures.
    /// </summary>
    private bool invincible = false;
    /// <summary>
    /// Blocks PopOffCorner from firing again until PoppingOff_Co clears it one second later.
    /// </summary>
    private bool poppingOff = false;

    public bool superSpeedEnabled;
    public bool invinvibilityEnabled;
    public bool purpleGasEnabled;

    private Vector3 prevPos;

    /// <summary>
    /// Every Push call refreshes it, and it clears 0.3 seconds after the last call. Update ends the
    /// push once it lapses, so Push must keep being called to stay in Push.
    /// </summary>
    public bool justPushed;

    void Awake() {

        //Singleton
        Instance = this;

        garyMaterial.mainTexture = normalTexture;
        
        MyRigidbody = GetComponent<Rigidbody>();

        //Collider, GaryRealRig
        foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()) {
            // GetComponentsInChildren includes this object's own transform. Later matches
            // overwrite earlier ones until both references are set, and then the loop stops.
            if (rig && collider) {
                break;
            }

            if (child.name.Contains(rigName)) {
                rig = child.gameObject;
            }
            if (child.name.Contains("Collider")) {
                collider = child.GetComponent<Collider>();
            }
        }
        // The rig may have come from the name search above.
        MyAnimation = rig.GetComponent<Animation>();

        // A zero threshold keeps the body from sleeping when barely moving, so collision stay
        // callbacks and forces keep acting on it.
        MyRigidbody.sleepThreshold = 0;

        // groundObjects and boxObjects are replaced with new lists in NewLevel; only this
        // dictionary is created here.
        collisions = new Dictionary<GameObject, Collision>();
    }

    void Start () {

        // ChangeGravityState receives the previous and the new gravity state on each change.
        GravityManager.Instance.GravityState += ChangeGravityState;

        // From here on, Reset also puts the gravity rotation back to identity.
        firstSpawn = false;

        garyMaterial.mainTexture = normalTexture;
    }

    void FixedUpdate () {

        //End game//
        if (state == State.Death || state == State.Respawn 
            || GameManager.Instance.GameState == GameManager.State.None 
            || GameManager.Instance.GameState == GameManager.State.Finish) {
            // Freezing the body here stops gravity and contacts from moving it during death,
            // respawn, the finish sequence or before play starts.
            MyRigidbody.isKinematic = true;
            return;
        }
        if (GameManager.Instance.GameState == GameManager.State.Minecart 
            || GameManager.Instance.GameState == GameManager.State.Spoon 
            || GameManager.Instance.GameState == GameManager.State.Respawn) {
            // Minecart, Spoon and Respawn skip input forces and gravity, but unlike the states
            // above they leave the kinematic flag as it is.
            return;
        }

        // Both flags can be true at once, and then both moves run in the same step. While gassed,
        // each key pushes the other way.
        if (walkingLeft) {
            if (gassed) {
                MoveRight();
            }
            else {
                MoveLeft();
            }
        }
        if (walkingRight) {
            
            if (gassed) {
                MoveLeft();
            }
            else {
                MoveRight();
            }
        }

        // Gravity is added each physics step as an acceleration, so it ignores mass and follows
        // whatever vector GravityManager holds right now.
        MyRigidbody.AddForce(GravityManager.Instance.gravity, ForceMode.Acceleration);

    }

	void Update () {

        //End game//
        if (GameManager.Instance.GameState == GameManager.State.None
            || GameManager.Instance.GameState == GameManager.State.Finish 
            || GameManager.Instance.GameState == GameManager.State.Respawn){
            return;
        }

        //Keyboard: A and D walk, W or Space jump, S ducks; nothing while the HUD hides the controls//
        bool controls = !HUDManager.Instance.hideJoystick;
        walkingLeft = controls && Input.GetKey(KeyCode.A);
        walkingRight = controls && Input.GetKey(KeyCode.D);
        if (controls) {
            // GetKeyDown fires only on the first frame, so holding jump does not repeat it. Duck
            // is called every frame S is held and returns early once the state is already Duck.
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.Space)) {
                Jump();
            }
            if (Input.GetKey(KeyCode.S)) {
                Duck();
            }
            else if (Input.GetKeyUp(KeyCode.S)) {
                // UnDuck acts only when both duck flags are set.
                UnDuck();
            }
        }
        
        //Pop off corner//
        if (state == State.JumpIdle) {
            // A speed under 0.05 in the falling state means the body rests on a contact that did
            // not count as ground, such as an edge. PopOffCorner nudges it off.
            if(MyRigidbody.velocity.magnitude < 0.05f) {
                PopOffCorner();
            }
        }

        //Go to idle//
        if (state == State.None) {
            // None is the state finished actions leave behind; on the ground it settles into Idle.
            if (grounded) {
                Idle();
            }
        }

        //Foot sound//
        if (grounded) {
            // Footsteps start above 0.2 and stop below 0.15, so speeds between the two leave the
            // sound as it is.
            if (MyRigidbody.velocity.magnitude > 0.2f && !audio_footsteps.isPlaying) {
                audio_footsteps.Play();
            }
        }
        if (!grounded 
            || (MyRigidbody.velocity.magnitude < 0.15f && audio_footsteps.isPlaying)) {
            audio_footsteps.Stop();
        }

        //Minecart override//
        if (GameManager.Instance.GameState == GameManager.State.Minecart) {

            //Idle minecart cart//
            MyAnimation.Play("DuckIdle");

            // In a minecart only the rig is turned, and everything below is skipped, including
            // grounding, friction and facing. While pushing, even the rig is left alone.
            if (!pushing) {
                //Look at minecart mouse direction//
                rotation = Quaternion.LookRotation(Vector3.forward, -GravityManager.Instance.gravity.normalized);
                // RotateUpdate is meant for per-frame calls: each call eases the rig a step toward
                // the target over rotationEaseTime.
                iTween.RotateUpdate(rigRotator, iTween.Hash("rotation", rotation.eulerAngles, "islocal", true, "time", rotationEaseTime));
                iTween.RotateUpdate(rigDirector, iTween.Hash("rotation", direction.eulerAngles, "islocal", true, "time", rotationEaseTime));
            }

            return;
        }
        
        //Gary dead//
        if (state == State.Death) {
            return;
        }

        //Set grounded//
        if (!canRotate && grounded) {
            // Unless rotation is allowed, a vertical speed above 5 while walking, running or idle
            // counts as having left the ground even if contacts remain.
            if (state == State.Walk || state == State.Run || state == State.Idle) {
                if (Mathf.Abs(MyRigidbody.velocity.y) > 5f) {
                    grounded = false;
                }
            }
        }

        //Cap velocity//
        if (walkingRight || walkingLeft) {
            if (grounded) {

                Vector3 velocityCap = MyRigidbody.velocity;

                // x over its absolute value gives the sign: a velocity.x of -14 with maxVelocity.x
                // of 10 becomes -10. The x cap applies only when gravity is mostly vertical (its y
                // beyond 5), and the y cap only when gravity is mostly horizontal.
                if (Mathf.Abs(velocityCap.x) > maxVelocity.x 
                    && Mathf.Abs(GravityManager.Instance.gravity.y) > 5f) {
                    velocityCap.x = (velocityCap.x / Mathf.Abs(velocityCap.x))
                        * maxVelocity.x;
                }

                if (Mathf.Abs(velocityCap.y) > maxVelocity.y 
                    && Mathf.Abs (GravityManager.Instance.gravity.x) > 5f) {
                    velocityCap.y = (velocityCap.y / Mathf.Abs(velocityCap.y)) 
                        * maxVelocity.y;
                }

                // Skipped while teleporting or kinematic, so scripted movement and frozen states
                // are not disturbed.
                if (state != State.Teleport && MyRigidbody.isKinematic == false) {
                    MyRigidbody.velocity = velocityCap;
                }
            }
        }

        //Zero gravity//
		if (zeroGravity) {
			// Zero gravity always shows the roll, and the walk, run and idle choice below is
			// skipped. Roll returns early once the state is already Roll.
			Roll();
		}

        //Grounded//
        else if (grounded) {

            bool moving = false;

            //Walk or Run//
            if(MyRigidbody.velocity.magnitude > 0.15f) {
                if(walkingRight || walkingLeft) {
                    // With walkSpeed 5 and a walk key held, a speed of 3 walks and a speed of 6
                    // runs. A speed at or below 0.15 counts as not moving.
                    if(MyRigidbody.velocity.magnitude < walkSpeed) {
                        Walk();
                    }
                    else {
                        Run();
                    }
                    moving = true;
                }
            }

            //Go to idle//
            if (!moving && state != State.Land && state != State.Duck && state != State.Push 
                && state != State.Flip && state != State.Idle) {
                // Landing, ducking, pushing and flipping play out their own clips, so they are not
                // cut short here.
                Idle();
            }
        }

        //Unpush//
        if (state == State.Push) {
            // && binds tighter than ||, so the push ends when no walk key is held or when
            // justPushed has lapsed.
            if (!walkingLeft && !walkingRight ||
                justPushed == false) {
                pushing = false;
               
                UnPush();
            }
        }

        //Force for sliding when ducking on ground//
        if (ducking) {
            // The force goes along groundDirection, into the surface currently stood on.
            MyRigidbody.AddForce(groundDirection * 100, ForceMode.Force);
        }




        //Set rotation//

        //If grounded
        if (grounded) {
            //if normal gravity
            if (!zeroGravity) {
                // With forward fixed on world Z, the rig's up axis becomes the surface normal, so
                // the character tilts with the surface.
                rotation = Quaternion.LookRotation(Vector3.forward, -groundDirection);
                //also lookTarget is set in update using CheckMaxTilt
            }
        }
        //if not on the ground
        else {
            //reset rotation
            rotation = Quaternion.LookRotation(Vector3.forward, -GravityManager.Instance.gravity.normalized);
        }

        
        //Check if grounded to set friction//
        if (grounded && state != State.Jump && state != State.JumpIdle) {
            // Friction is written only when it changes, so the physics material is not reassigned
            // every frame.
            if (!zeroGravity) {
                if (friction != 1) {
                    SetFriction(1);
                }
            }
        }
        else {
            if (friction != 0) {
                SetFriction(0);
            }

            //Pop off the corner//
            if (!zeroGravity) {
                // This runs on every airborne frame, and each run starts another 0.1-second
                // JumpIdle check. JumpIdle returns early if the body is grounded again or already
                // falling by then.
                StartCoroutine("JumpIdle_Coroutine");
            }

            ///Stop ducking///
            if (ducking || duckingIdle) {
                // Leaving the ground clears the duck flags but not the small collider; Jump
                // restores the collider size itself.
                ducking = false;
                duckingIdle = false;
            }
        }

        //Turn towards direction of movement//
        if (CheckMaxTilt(rotation * Vector3.left, MyRigidbody.velocity, 0.1f, false)) {
            side = Vector3.left;
        }
        else if (CheckMaxTilt(rotation * Vector3.right, MyRigidbody.velocity, 0.1f, false)) {
            side = Vector3.right;
        }
        // lookTarget follows the surface or gravity frame, while direction only turns the director
        // rig about world up toward side.
        lookTarget = rotation * side;      
        direction = Quaternion.LookRotation(side, Vector3.up);   

        //Rotate to direction//
        iTween.RotateUpdate(rigRotator, iTween.Hash("rotation", rotation.eulerAngles, "islocal", true, "time", rotationEaseTime));
        iTween.RotateUpdate(rigDirector, iTween.Hash("rotation", direction.eulerAngles, "islocal", true, "time", rotationEaseTime));


        //Flash when damage taken//
        if (damageTaken) {
            // Toggling every frame alternates the two invincible textures while damageTaken is
            // set. Damage_Coroutine restores the base texture afterwards.
            if (invincible) {
                garyMaterial.mainTexture = invincibleTexture;
                //check which invincible texture would've been off
                invincible = false;
            }
            else {
                garyMaterial.mainTexture = invincible2Texture;
                invincible = true;
            }
        }
    }

    /// <summary>
    /// None is always accepted, even out of Death or Respawn, which is how the respawn and teleport
    /// coroutines release the character. Other states are refused from Death or Respawn, and a
    /// repeat of the current state is ignored. Any accepted change first stops the named animation
    /// coroutines, so a coroutine for the new action must be started after this call.
    /// </summary>
    private void SetState(State newState) {
        if (newState != State.None) {
            //Don't change state when dying//
            if (state == State.Death || state == State.Respawn) {
                return;
            }

            //Don't change state when in a state//
            if (state == newState) {
                return;
            }
        }

        //Stop animation coroutines//
        StopAnimationCoroutines();

        state = newState;
    }

    /// <summary>
    /// Refused in the air, while jumping or rolling, when dead or when already ducking.
    /// </summary>
    public void Duck() {
        if (state == State.Duck || state == State.Jump || state == State.Death 
            || state == State.Roll || !grounded) {
            return;
        }

        ducking = true;

        //Set Gary state//
        SetState(State.Duck);

        //Play animation//
        AnimationCrossFade(1, 0);

        //Achievements//
        SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_DUCK");

        //Squishy//
        Vector3 offset = groundDirection * (1f - duckScale);
        // With duckScale 0.6 and groundDirection (0,-1,0), the collider gets scale 0.6 and local
        // position (0,-0.4,0).
        Vector3 scale = Vector3.one * duckScale;
        ChangeColliderSizeSmall(scale, offset);

        //Start Coroutines//
        StartCoroutine("Duck_Coroutine");
        // duckingIdle is set last, and from then on UnDuck can undo the duck.
        duckingIdle = true;
    }
    /// <summary>
    /// Started after SetState, so any later state change stops it through StopAnimationCoroutines
    /// before DuckIdle plays.
    /// </summary>
    private IEnumerator Duck_Coroutine() {
        //wait for animation//
        yield return new WaitForSeconds(MyAnimation["Duck"].length);

        if (ducking) {
            //play idle animation until key up//
            MyAnimation.Play("DuckIdle");
        }
    }

    /// <summary>
    /// Restores the full-size collider and ends in None, so the next grounded Update picks idle,
    /// walk or run.
    /// </summary>
    public void UnDuck() {
        if (!ducking) {
            return;
        }

        if (duckingIdle) {
            ducking = false;
            duckingIdle = false;

            //Set Gary state//
            SetState(State.UnDuck);

            //Play animation//
            MyAnimation.Play("UnDuck");
            AnimationCrossFade(1, 0);

            //Squishy//
            Vector3 scale = Vector3.one;
            Vector3 offset = Vector3.zero;
            ChangeColliderSizeLarge(scale, offset);

            SetState(State.None);
        }
    }
    private IEnumerator UnDuck_Coroutine() {
        yield return new WaitForSeconds(MyAnimation["UnDuck"].length);

        if (grounded) {
            Idle();
        }
        else {
            JumpIdle();
        }
    }

    /// <summary>
    /// Every call restarts the 0.3-second justPushed window, even when the rest of the method
    /// returns early.
    /// </summary>
    public void Push() {
        //Thats it//
        justPushed = true;

        StopCoroutine("JustPushed_Coroutine");
        StartCoroutine("JustPushed_Coroutine");

        // An ongoing push, a jump or a fall keeps its current state; only a grounded call enters
        // Push.
        if (pushing || !grounded || state == State.Jump || state == State.JumpIdle) {
            return;
        }

        if((!Input.GetKey(KeyCode.D) && !Input.GetKey(KeyCode.A))
            || acceleration.x < tiltAmount && acceleration.x > -tiltAmount) {
            SetState(State.None);
        }

        if (grounded) {
            pushing = true;

            //Set Gary state//
            SetState(State.Push);

            StartCoroutine("Push_Coroutine");
        }
    }
    //Push//
    public IEnumerator Push_Coroutine() {
        // After half a second, the push ends if neither walk flag is set. This coroutine is not in
        // the stopped list, so it still runs after other state changes.
        MyAnimation.Play("Push");

        yield return new WaitForSeconds(0.5f);

        if (!walkingLeft && !walkingRight) {
            UnPush();
        }
    }
    //For if Gary stops completely or hits something//
    private IEnumerator JustPushed_Coroutine() {
        // If Push stops being called, the flag lapses here and Update ends the push.
        yield return new WaitForSeconds(0.3f);
        justPushed = false;
    }

    /// <summary>
    /// Ignored during Death. Otherwise the state passes through None before Idle, and Idle still
    /// refuses while ducking, jumping or teleporting.
    /// </summary>
    public void UnPush() {
        if (state == State.Death) {
            return;
        }

        pushing = false;

        SetState(State.None);

        Idle();
    }

    /// <summary>
    /// Refuses when already idle, jumping, teleporting or ducking. A leftover push flag is cleared
    /// so Walk and Run are not blocked afterwards.
    /// </summary>
    private void Idle() {
        if (state == State.Idle || state == State.Jump || state == State.Teleport || ducking) {
            return;
        }

        if (pushing) {
            pushing = false;
        }

        //Set Gary state//
        SetState(State.Idle);

        //Play animation//
        AnimationCrossFade(0.5f);
    }

    /// <summary>
    /// Refuses during flips, jumps, falls, teleports, ducks and pushes.
    /// </summary>
    private void Walk() {
        if (state == State.Flip || state == State.Jump || state == State.Teleport 
            || state == State.JumpIdle || state == State.Push || ducking 
            || pushing) {
            return;
        }

        //Set Gary state//
        SetState(State.Walk);

        //Calculate direction walking//
        MyAnimation["Walk"].speed = MyRigidbody.velocity.magnitude;
        // Clip speed follows body speed: a speed of 1.3 plays the walk at 1.3 times normal, and
        // anything above 2 is held at 2.
        float maxWalk = 2f;
        if (MyAnimation["Walk"].speed > maxWalk) {
            //cap the walking anim
            MyAnimation["Walk"].speed = maxWalk;
        }

        //Play animation//
        AnimationCrossFade();
    }

    /// <summary>
    /// Unlike Walk, it also requires grounded and does not check the Flip or Teleport states.
    /// </summary>
    private void Run() {
        //Don't Run when already running or jumping or ducking//
        if (state == State.Run || state == State.Jump || state == State.JumpIdle
            || ducking || pushing) {
            return;
        }

        if (!grounded) {
            return;
        }

        //Set Gary state//
        SetState(State.Run);

        //Play animation//
        AnimationCrossFade();
    }

    /// <summary>
    /// In a minecart, the jump is passed to the minecart stored by EnteredMinecart.
    /// </summary>
    public void Jump() {
        if(GameManager.Instance.GameState == GameManager.State.Minecart) {
            playerMinecart.Jump();
            return;
        }

        //Don't jump when flying or land or rolling or in the air//
		if (state == State.Jump || state == State.Roll || state == State.JumpIdle ||
		  !grounded) {
			return;
		}

        if (pushing) {
            pushing = false;
        }
        
        // A jump straight out of a duck restores the full collider.
        if (smallCollider) {
            Vector3 scale = Vector3.one;
            Vector3 offset = Vector3.zero;
            ChangeColliderSizeLarge(scale, offset);
        }

        //Set Gary state//
        SetState(State.Jump);

        // This runs after SetState(Jump). The player's own object is never a ground entry, so
        // RemoveGround takes its branch that clears the whole list while jumping.
        RemoveGround(gameObject);

        //Achievements//
        SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_JUMP");

        //Start Coroutine//
        StartCoroutine("Jump_Coroutine");
    }
    /// <summary>
    /// Runs up to its first yield within the Jump call, so the friction and velocity changes land
    /// immediately. A state change from elsewhere stops it before it reaches JumpIdle.
    /// </summary>
    private IEnumerator Jump_Coroutine() {
        //Reset friction//
        SetFriction(0);

        //Plays jump animation while still on the ground//
        AnimationCrossFade(MyAnimation["Jump"].length / 2f);
        audio_jump.Play();

        //if the state has already been changed to stop this jump, dont!
        if (state != State.None 
            || state != State.JumpIdle) {
            //Must be off ground//
            grounded = false;

            //find the direction of gravity//
            Vector3 jumpDirection = GravityManager.Instance.gravity;
            jumpDirection.Normalize();
            Vector3 jumpAmount = MyRigidbody.velocity;
            // Only the component along gravity is replaced, with the sign opposite to gravity, and
            // z is zeroed. For example, gravity (0,-20,0) normalizes to (0,-1,0), so velocity
            // becomes (vx, jumpSpeed, 0). Gravity not exactly on an axis after normalizing leaves
            // velocity unchanged.
            if (System.Math.Abs(jumpDirection.y) == 1.0f) {
                if (jumpDirection.y == -1.0f) {
                    jumpAmount = new Vector3(MyRigidbody.velocity.x, jumpSpeed, 0);
                }
                else if (jumpDirection.y == 1.0f) {
                    jumpAmount = new Vector3(MyRigidbody.velocity.x, -jumpSpeed, 0);
                }
            }
            else if (System.Math.Abs(jumpDirection.x) == 1.0f) {
                if (jumpDirection.x == -1.0f) {
                    jumpAmount = new Vector3(jumpSpeed, MyRigidbody.velocity.y, 0);
                }
                else if (jumpDirection.x == 1.0f) {
                    jumpAmount = new Vector3(-jumpSpeed, MyRigidbody.velocity.y, 0);
                }
            }

            //Add velocity upwards//
            MyRigidbody.velocity = jumpAmount;
        }

        //Wait for animation//
        yield return new WaitForSeconds(AnimationLength());
        
        //Set state to None//
        SetState(State.None);

        //instead of land get back to jump idle first, then land when hits ground//
        JumpIdle();
    }

    /// <summary>
    /// Enters the falling state only while airborne and during play. Flip, Teleport and zero
    /// gravity keep their own handling.
    /// </summary>
    private void JumpIdle() {
        if (state == State.Flip || state == State.JumpIdle || state == State.Teleport
            || grounded || GameManager.Instance.GameState == GameManager.State.None 
            || GameManager.Instance.GameState == GameManager.State.Finish || zeroGravity) {
            return;
        }

        //Set Gary state//
        SetState(State.JumpIdle);

        //Play animation//
        AnimationCrossFade();
    }
    //hack function for collisions going on and off for any contact//
    IEnumerator JumpIdle_Coroutine() {
        //the amount of time for a collision to turn off to force Gary to change his falling animation//
        yield return new WaitForSeconds(0.1f);
        // Contact must be lost for 0.1 seconds before the falling clip starts; if grounded
        // returned in between, JumpIdle returns early.
        JumpIdle();
    }

	//Find cracks in the ground, pop off edges or flat ground collisions//
	void PopOffCorner() {
		// With jumpSpeed 18, this adds 5 units per second against gravity. The one-second lock
		// prevents repeated nudges while the body settles.
		if (poppingOff == false && state == State.JumpIdle) {
			poppingOff = true;
			Vector3 jumpDirection = GravityManager.Instance.gravity;
			jumpDirection.Normalize();
			MyRigidbody.velocity += -jumpDirection * (jumpSpeed / 3.6f);
			StartCoroutine("PoppingOff_Co");
		}
	}
	IEnumerator PoppingOff_Co() {
		yield return new WaitForSeconds(1f);
		poppingOff = false;
	}


    /// <summary>
    /// Entered whatever the current state is, since a flip skips the Death and same-state checks
    /// only when those do not apply.
    /// </summary>
    public void Flip() {
        //Set Gary state//
        SetState(State.Flip);

        //Turn off grounds manually since gravity is going to change//
        grounded = false;
        groundObjects.Clear();

        StartCoroutine("Flip_Coroutine");
    }

    private IEnumerator Flip_Coroutine() {
        //Animation//
        AnimationCrossFade();

        //Set Gary state//
        yield return new WaitForSeconds(AnimationLength()/2);
        // None must be set before SetGround, which returns early while the state is Flip.
        SetState(State.None);

        //Check for ground//
        SetGround();

        if (!grounded) {
            JumpIdle();
        }
    }


	/// <summary>
	/// With a 1-second Roll clip and rollSpeed 0.5, the clip plays at half speed from the start
	/// with a 0.5-second crossfade. AnimationLength is read after SetState, so it measures the Roll
	/// clip.
	/// </summary>
	public void Roll() {
		if (state == State.Roll) {
			return;
		}

        //Set Gary state//
        SetState(State.Roll);

        //Animation//
        AnimationCrossFade(rollSpeed, 0, AnimationLength() * rollSpeed);
	}

    //Land is called for Gary falling back on the ground//
    public void Land() {
        // Only a fall ends in a landing. SetGround calls this on every ground contact, and the
        // JumpIdle check filters out contacts while walking.
        if (state == State.Land || zeroGravity || state != State.JumpIdle) {
            return;
        }

        //Set Gary state//
        SetState(State.Land);

		//Start Coroutine//
        StartCoroutine("Land_Coroutine");
		// Opens the short canJump window alongside the landing clip.
		StartCoroutine("canJump_Coroutine");
    }
    /// <summary>
    /// Waits the clip length plus a quarter second. Idle then refuses if a duck or jump has started
    /// meanwhile.
    /// </summary>
    private IEnumerator Land_Coroutine() {
		//Play animation//
		MyAnimation.Play ("Land");
		AnimationCrossFade ();

		//Wait for animation//
        yield return new WaitForSeconds(AnimationLength() + 0.25f);

		//Return to Idle//
		Idle ();
    }
	private IEnumerator canJump_Coroutine() {
		canJump = true;
		yield return new WaitForSeconds(0.1f);
		canJump = false;
	}

    /// <summary>
    /// With gravity (0,-10,0) and lookTarget (1,0,0), the impulse is (-20,20,0): against gravity
    /// and away from the facing. Roll skips both the impulse and the Hit clip, while Jump keeps its
    /// motion and still plays Hit. The icon gets health minus damage before SetHealth applies the
    /// damage.
    /// </summary>
    private void Hit(float damage) {
        audio_hit.Play();
        if (state != State.Roll) {

            //Air hit//
            if (state != State.Jump) {
                MyRigidbody.AddForce(GravityManager.Instance.gravity * -2 + lookTarget * -20, ForceMode.Impulse);
            }
            MyAnimation.Play("Hit");
        }

        //Play animation//
        AnimationCrossFade();

        //Icon// 
        HealthIcon.Instance.IconAnim(health - damage);
    }

    //Animation Playing//
    private void AnimationCrossFade(float speed, float normalizedTime, float crossfade) {
        // First sets speed and position on the current state's clip and crossfades with no fade
        // length, then crossfades again with the requested length.
        AnimationCrossFade(speed, normalizedTime);
        AnimationCrossFade(crossfade);
    }
    /// <summary>
    /// Speed is set on the current state's clip. normalizedTime is rewritten only when the clip has
    /// already advanced, so a fresh clip still starts at zero.
    /// </summary>
    private void AnimationCrossFade(float speed, float normalizedTime) {
        string animation = state.ToString();

        MyAnimation[animation].speed = speed;
        if (MyAnimation[animation].normalizedTime > 0) {
            MyAnimation[state.ToString()].normalizedTime = normalizedTime;
        }

        AnimationCrossFade();
    }
    /// <summary>
    /// The clip is the one named after state. In None, everything stops, Idle plays and Idle() sets
    /// state to Idle. Clips shorter than 0.3 seconds always use a 0.1-second fade; otherwise a fade
    /// of zero or less falls back to CrossFade's default length.
    /// </summary>
    private void AnimationCrossFade(float crossfade) {
        string animation = state.ToString();

        //Play idle animation//
        if (state == State.None) {
            MyAnimation.Stop();
            MyAnimation.Rewind();
            MyAnimation.Play("Idle");

            Idle();
        }
        else if (MyAnimation[animation].length < 0.3f) {
            MyAnimation.CrossFade(animation, 0.1f);
        }
        else {
            if (crossfade <= 0) {
                MyAnimation.CrossFade(animation);
            }
            else {
                MyAnimation.CrossFade(animation, crossfade);
            }
        }
    }
    private void AnimationCrossFade() {
        AnimationCrossFade(0);
    }
    /// <summary>
    /// Measures the clip named after the current state, so a coroutine waiting on a new action's
    /// clip must read it after SetState.
    /// </summary>
    private float AnimationLength() {
        return MyAnimation[state.ToString()].length;
    }

    //Set Health//
    public void SetHealth(float oldHealth, float damage) {
        // Health is kept between 0 and 1. For example, oldHealth 0.4 and damage 0.5 give -0.1,
        // which is clamped to 0, and Die follows; at zero the bar is left for Die to set.
        health = oldHealth - damage;

        if (health <= 0) {
            health = 0;

            // The death achievement depends on the exact damage of the final hit: 0.15 or 0.3
            // unlocks heavy, 0.1 unlocks light, and anything between 0.23 and 0.27 unlocks medium.
            if (damage == 0.15f || damage == 0.3f) {
                SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_DEATH_HEAVY");
            }
            if (damage == 0.1f) {
                SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_DEATH_LIGHT");
            }
            if (damage > 0.23f && damage < 0.27f) {
                SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_DEATH_MEDIUM");
            }
        }
        else if (health >= 1) {
            health = 1;
            HUDManager.Instance.SetHealthBar(health);
        }
        else {
            HUDManager.Instance.UpdateHealthBar(health);
        }

        if (health <= 0) {
            Die();
        }
    }

    //Damage//
    public void Damage(float damage) {
        // The invincibility toggle blocks all damage; otherwise only one hit is taken per
        // damageDelay window.
        if (invinvibilityEnabled == true) {
            return;
        }

        if (!damageTaken) {

            // Hit runs before the coroutine, and the coroutine calls SetHealth before its first
            // yield, so health drops in the same frame.
            Hit(damage);

            damageTaken = true;

            StartCoroutine(Damage_Coroutine(damage));
        }
    }
    /// <summary>
    /// Started from an IEnumerator rather than by name, so StopAnimationCoroutines does not cancel
    /// it.
    /// </summary>
    private IEnumerator Damage_Coroutine(float coDamage) {
        SetHealth(health, coDamage);

        yield return new WaitForSeconds(damageDelay);
        damageTaken = false;

        // After the flash, the base texture matches the gas state at that moment.
        if (gassed ) {
            garyMaterial.mainTexture = gassedTexture;
        }
        else {
            garyMaterial.mainTexture = normalTexture;
        }
    }

    //Gassed//
    public void Gassed() {
        // While the purple gas toggle is on, gassed is held true and both Gassed and Ungassed do
        // nothing.
        if(purpleGasEnabled == true) {
            return;
        }

        if (!gassed) {
            gassed = true;

            garyMaterial.mainTexture = gassedTexture;
        }
    }
    public void Ungassed() {
        if (purpleGasEnabled == true) {
            return;
        }

        if (gassed) {
            gassed = false;

            garyMaterial.mainTexture = normalTexture;
        }
    }

    //Boost//
    public void MoveLeft() {
        // Left is taken in the current rotation frame, so on a wall or ceiling it follows the
        // surface. Each call adds the gravity component across the move axis divided by 4,
        // truncated to an int. With that component at 20 the ramp grows by 5 per step and passes
        // 100 after 20 steps; the next call then clamps it to 100. A component under 4 adds
        // nothing.
        Vector3 direction = rotation * Vector3.left;
        if (moveEnabled) {
            if (moveAcceleration < 100) {
                float temp = 0;
                if (direction.x > .5f || direction.x < -.5f) {
                    temp = Mathf.Abs(GravityManager.Instance.gravity.y) / 20;
                } else if (direction.y > .5f || direction.y < -.5f) {
                    temp = Mathf.Abs(GravityManager.Instance.gravity.x) / 20;
                }
                moveAcceleration += (int)(5f * temp);
            }
            else {
                moveAcceleration = 100;
            }
            Move(direction);
        }
    }
    /// <summary>
    /// Same ramp as MoveLeft, using the right of the current rotation.
    /// </summary>
    public void MoveRight() {
        Vector3 direction = rotation * Vector3.right;
        if (moveEnabled) {
            if (moveAcceleration < 100) {
                float temp = 0;
                if (direction.x > .5f || direction.x < -.5f) {
                    temp = Mathf.Abs(GravityManager.Instance.gravity.y) / 20;
                } else if (direction.y > .5f || direction.y < -.5f) {
                    temp = Mathf.Abs(GravityManager.Instance.gravity.x) / 20;
                }
                moveAcceleration += (int)(5f * temp);
            }
            else {
                moveAcceleration = 100;
            }
            Move(direction);
        }
    }
    /// <summary>
    /// Ducking blocks all movement, and positive gravity reverses the requested direction.
    /// </summary>
    public void Move(Vector3 direction) {
        if (ducking) { //if Ducking, don't move//
            return;
        }
        //Flip movement direction when reverse gravity//
        if (GravityManager.Instance.state == GravityManager.State.Positive) {
            direction *= -1;
        }

        //when grounded//
        if (grounded) {


            // On the ground, the direction snaps to its dominant axis and the ramp is added with
            // the same sign. For example, direction (-0.98,0.2,0), moveAcceleration 40 and
            // moveSpeed 30 give a force of (-69.4,0,0).
            int tempAccelCalc = moveAcceleration;

            //if it's moving on the x//
            if (direction.x > .5f || direction.x < -.5f) {
                if (direction.x < 0) {
                    tempAccelCalc = tempAccelCalc * -1;
                }
                tempAccel = new Vector3(tempAccelCalc, 0, 0);
                direction = new Vector3(direction.x, 0, 0);
            }
            //if it's moving on the y//
            else if (direction.y > .5f || direction.y < -.5f) {
                if (direction.y < 0) {
                    tempAccelCalc = tempAccelCalc * -1;
                }
                tempAccel = new Vector3(0, tempAccelCalc, 0);
                direction = new Vector3(0, direction.y, 0);
            }
            
            moveForce = direction * moveSpeed + tempAccel;
            MyRigidbody.AddForce(moveForce, ForceMode.Force);
        }
        //when falling//
        else if (!zeroGravity) {
            // In the air only floatSpeed applies, with no ramp; zero gravity applies no input
            // force at all.
            moveForce = direction * floatSpeed;
            MyRigidbody.AddForce(moveForce, ForceMode.Force);
        }
    }
    
    //Collision/Grounds stuff//
    void OnCollisionEnter(Collision collision) {
        // The dictionary keeps the first Collision per object, while ground is re-evaluated on
        // every enter, stay and exit.
        if (!collisions.ContainsKey(collision.gameObject)) {
            AddCollision(collision);
        }

		AddGround(collision);

		SetGround();
    }
    void OnCollisionStay(Collision collision) {
		AddGround(collision);

        // A surface that stops passing the tilt test while still touching is dropped from the
        // ground list.
        if (!CheckGround(collision)) {
			RemoveGround(collision.gameObject);
        }

		SetGround();
    }
    void OnCollisionExit(Collision collision) {
        RemoveCollision(collision);
		RemoveGround(collision.gameObject);
		SetGround();
    }

    //Collision//
    private void AddCollision(Collision collision) {
        // Dictionary.Add throws on a duplicate key, and the ContainsKey check in OnCollisionEnter
        // keeps that from happening.
        collisions.Add(collision.gameObject, collision);
    }
    private void UpdateCollision(Collision collision) {
        collisions[collision.gameObject] = collision;
    }
    private void RemoveCollision(Collision collision) {
        collisions.Remove(collision.gameObject);
    }
    private void RemoveCollision(GameObject collision) {
        collisions.Remove(collision);
    }

    //Grounds//
    public void AddGround(Collision collision) {
        // Only the first contact point's normal is used, both here and in CheckGround.
        if (CheckGround(collision)) {
            groundDirection = -collision.contacts[0].normal;

            if (!groundObjects.Contains(collision.gameObject)) {
                // A new ground object replaces the old one, so the list never holds more than one.
                groundObjects.Clear();
                groundObjects.Add(collision.gameObject);
                
            }
        }
    }
    /// <summary>
    /// With gravity pointing down and a floor normal of (0,1,0), the dot is 1, which counts as
    /// ground for any maxGroundTilt below 1. A wall normal of (1,0,0) gives 0, which is not ground
    /// for a maxGroundTilt of 0 or above. Only the listed layer names are considered.
    /// </summary>
    public bool CheckGround(Collision collision) {
        string layer = LayerMask.LayerToName(collision.gameObject.layer);
        if (layer == "Ground" || layer == "Box" || layer == "Valve" 
            || layer == "Platform" || layer == "Minecart" || layer == "Spikes") {
            // This local shadows the grounded field; CheckGround never changes the field.
            bool grounded = CheckMaxTilt(GravityManager.Instance.gravity.normalized, 
                -collision.contacts[0].normal, maxGroundTilt, false);
            //PRO: Round off corners and dont stay on surfaces that you shouldnt// 
            if (grounded) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Removes a known ground object. An unknown object while jumping or falling clears the whole
    /// list, which Jump relies on.
    /// </summary>
    public void RemoveGround(GameObject groundObject) {
        if (groundObjects.Contains(groundObject)) {

            groundObjects.Remove(groundObject);
        }
        else if (state == State.Jump || state == State.JumpIdle) {
            groundObjects.Clear();
        }
    }
    /// <summary>
    /// Returns early during a flip, because Flip_Coroutine calls it once it has finished.
    /// </summary>
    public void SetGround() {

        if (state == State.Flip) {
            return;
        }

        // Here wasGrounded true means the ground list is empty right now. grounded is not cleared
        // at once: Grounded_Coroutine clears it only if the list is still empty 0.07 seconds
        // later, so brief gaps in contact do not count as falling.
        if (groundObjects.Count == 0) {
            wasGrounded = true;
            StartCoroutine("Grounded_Coroutine");
        }
        else {
            grounded = true;
            wasGrounded = false;
        }

        if (grounded) {
            // Land is called on every callback that finds ground objects, and it returns unless
            // the state is JumpIdle.
            if (!wasGrounded) {
                Land();
            }
            GravityManager.Instance.resetSlider = true;
        }
        else if (wasGrounded) {
            floatEnabled = true;

            if (state != State.Jump) {
				StartCoroutine("JumpIdle_Coroutine");
            }
        }
    }
    /// <summary>
    /// Each SetGround that finds an empty list starts another one of these timers.
    /// </summary>
    IEnumerator Grounded_Coroutine() {
        yield return new WaitForSeconds(0.07f);
        if (groundObjects.Count == 0) {
            grounded = false;
        }
    }
    /// <summary>
    /// Returns true when the dot product exceeds maxTilt; with absolute set, opposite directions
    /// also pass. For example, forward (0,-1,0) and normal (0.6,-0.8,0) give 0.8, which passes a
    /// threshold of 0.5.
    /// </summary>
    bool CheckMaxTilt(Vector3 forward, Vector3 normal, float maxTilt, bool absolute) {
        float tilt = Vector3.Dot(forward, normal);
        if (absolute) {
            tilt = Mathf.Abs(tilt);
        }
        if (tilt > maxTilt) {
            return true;
        }
        return false;
    }

    //Physics Material//
    public PhysicMaterial playerPhysicsMaterial;
    public PhysicMaterial groundPhysicsMaterial;
    /// <summary>
    /// Bounciness goes onto both the player and ground materials, and drag becomes 1 - bounce. The
    /// zero-gravity bounce of 1 therefore means no drag, and a bounce of 0 means drag 1.
    /// </summary>
    public void SetBounce(float bounce) {
        this.bounce = bounce;

        playerPhysicsMaterial.bounciness = bounce;
        groundPhysicsMaterial.bounciness = bounce;
        MyRigidbody.drag = 1 - bounce;

        collider.material = playerPhysicsMaterial;
    }
    /// <summary>
    /// Friction 0 with Minimum combine makes contacts frictionless whatever the other surface.
    /// Otherwise Maximum combine means a contact uses at least this friction.
    /// </summary>
    public void SetFriction(float friction) {
        this.friction = friction;

        playerPhysicsMaterial.staticFriction = friction;
        playerPhysicsMaterial.dynamicFriction = friction;
		if (friction == 0) {
			playerPhysicsMaterial.frictionCombine = PhysicMaterialCombine.Minimum;
		} else {
			playerPhysicsMaterial.frictionCombine = PhysicMaterialCombine.Maximum;
		}

        collider.material = playerPhysicsMaterial;
    }

    /// <summary>
    /// Tells Jump that the ducking collider is still in place.
    /// </summary>
    public bool smallCollider;
    public void ChangeColliderSizeSmall(Vector3 scale, Vector3 offset) {
        collider.transform.localScale = scale;
        collider.transform.localPosition = offset;

        this.smallCollider = true;
        MyRigidbody.WakeUp();
    }
    public void ChangeColliderSizeLarge(Vector3 scale, Vector3 offset) {
        collider.transform.localScale = scale;
        collider.transform.localPosition = offset;

        this.smallCollider = false;
        MyRigidbody.WakeUp();
    }

    //Teleport//
	public void Teleport(Teleporter teleporter, float time) {
        //Set state//
        SetState(State.Teleport);

        //Achievements//
        SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_TELEPORT");

        //Start Coroutine//
		StartCoroutine(Teleport_Coroutine(teleporter, time));
	}
	/// <summary>
	/// Takes 2.5 times time in all: with time 1, one second gliding into the trigger, one second
	/// with the camera on the receiver, the jump to the receiver, then half a second before physics
	/// resumes. Override(true) makes the body kinematic so iTween moves it. The Teleport state
	/// blocks Idle, Walk and JumpIdle until SetState(None) and Idle release it.
	/// </summary>
	private IEnumerator Teleport_Coroutine(Teleporter teleporter, float time) {
		//Teleport/Slow down//
		Override(true);

        //Animation//
		MyAnimation.CrossFade("JumpIdle");

        //Animation to go into teleporter//
		iTween.MoveTo(gameObject, iTween.Hash("position", teleporter.trigger.transform.position, 
            "time", time, "easetype", iTween.EaseType.easeOutQuad));

        //Wait time//
		yield return new WaitForSeconds(time);

        //Freeze camera//
        GameCamera.Instance.SetManual(true);

        //Move Gary to other teleporter//
		GameCamera.Instance.SetPosition(teleporter.receiver.trigger.transform.position);

        //Wait time//
        yield return new WaitForSeconds(time);

        //Animation to move to other side//
        transform.position = teleporter.receiver.trigger.transform.position;

        //Unfreeze camera//
        GameCamera.Instance.SetManual(false);

		yield return new WaitForSeconds(time/2);

        //Stop teleporting//
		Override(false);

        //Set state//
        SetState(State.None);

        //Idle State//
        Idle();
	}

    //Force Stop all animation coroutines//
    public void StopAnimationCoroutines() {
        // Stopping by name affects only coroutines started with the same string. Damage and
        // Teleport, started from IEnumerators, keep running, and so do the string-started Push,
        // JustPushed, JumpIdle, PoppingOff, Grounded, canJump, Die, Respawn and Finish coroutines.
        StopCoroutine("Duck_Coroutine");
        StopCoroutine("UnDuck_Coroutine");
        StopCoroutine("UnPush_Coroutine");
        StopCoroutine("Jump_Coroutine");
        StopCoroutine("Flip_Coroutine");
        StopCoroutine("Land_Coroutine");
    }

    /// <summary>
    /// When true, Die_Coroutine adds no death tick; NewLevel clears it.
    /// </summary>
    public bool checkpointDeath;

    //Die//
    public void Die() {
        //Don't Die if you're currently dying//
        if (state == State.Death || GameManager.Instance.GameState == GameManager.State.Finish 
            || GameManager.Instance.GameState == GameManager.State.None 
            || GameCamera.Instance.mapOut == true) {
            // No death when already dead, when the game is finished or not started, or when the
            // map view is out.
            return;
        }

        //Unpop Minecart Camera/only if minecarting/
        if (GameManager.Instance.GameState == GameManager.State.Minecart) {
            // Setting Death here makes the later SetState(Death) a same-state no-op.
            SetState(State.Death);
            GameManager.Instance.GameState = GameManager.State.Play;
            this.gameObject.transform.rotation = Quaternion.identity;
        }
        if (Info_BUTTON.Instance.isActiveAndEnabled == true) {
            Info_BUTTON.Instance.hideButton();
        }

        if (Info_BUTTON.Instance.canShowHelp == true) {
            Info_BUTTON.Instance.helpActive();
        }

        //Set Gary state//
        SetState(State.Death);


        //Set Achievements//
        SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_DIE");
        if (gassed == true) {
            SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_DIE_GASSED");
        }

        //HUD//
        HUDManager.Instance.HideJoystick();
        HUDManager.Instance.UpdateHealthBar(0);

        //Clear ground//
        groundObjects.Clear();

        // Stored for later use; ground was cleared above so no landing fires during the death
        // sequence.
        gravityAtDeath = GravityManager.Instance.lowerLevel;
        HealthIcon.Instance.Dead();

        playerDeaths += 1;

        minecartRotation = 0;

        GravityManager.Instance.resetSlider = true;
		// A level reset sends the next spawn back to point 0.
		if (GameManager.Instance.resettingLevel) {
			i = 0;
		}

        //Start Coroutine//
        StartCoroutine("Die_Coroutine");
    }
    /// <summary>
    /// The collider is turned off and the body made kinematic so it stays put; FixedUpdate also
    /// keeps it kinematic while in Death. The fade starts two seconds before the Death clip ends.
    /// </summary>
    private IEnumerator Die_Coroutine() {
        audio_death.Play();

        //Play animation//
        AnimationCrossFade();

        //Turn off collisions//
        collider.enabled = false;
        // Reset turns both the collider and physics back on before NewLevel.
        MyRigidbody.isKinematic = true;

        //Wait for animation//
        yield return new WaitForSeconds(MyAnimation["Death"].length - 2);

        //Add death tick//
		if (!checkpointDeath) {
			HUDManager.Instance.AddDeathTick();
		}

        //Respawn//
		LevelManager.Instance.FadeMusic();
        ScreenFadeInOut.Instance.EndScene(2);
        if (pushing) {
            pushing = false;
        }

        if (gassed == true && purpleGasEnabled == false) {
            gassed = false;
            garyMaterial.mainTexture = normalTexture;
        }
    }


    //Override//
    public void Override(bool on) {
        // Clears velocity and puts the body to sleep before making it kinematic. Releasing it
        // wakes the body and turns physics and input back on.
        if (on) {
            MyRigidbody.velocity = Vector3.zero;
            MyRigidbody.Sleep();
            MyRigidbody.isKinematic = true;
            moveEnabled = false;
        }
        else {
            MyRigidbody.WakeUp();
            MyRigidbody.isKinematic = false;
            moveEnabled = true;
        }
    }

    //Load new Level//
    public void NewLevel() {
        //set settings from the master storage//
        SetHealth(1, 0);

        //Make sure the gravity state is set to negative//
        GravityManager.Instance.negativeButton.Play("Action");
        GravityManager.Instance.SetGravityState(GravityManager.State.Negative);
        GravityManager.Instance.SetGravityLevel(-1.5f);

        GravityCrown.Instance.SetRed();

        checkpointDeath = false;

        minecartSpeed = 0;

		//Set Gary position via spawns//
		i = GameManager.Instance.CurrentCheckpoint();
		// A checkpoint past 0 places the body 2 units along x and 0.75 up from the spawn; spawn 0
		// places it one unit above.
		if(i > 0) {
			transform.position = SpawnMaster.Instance.SpawnPoints[i].gameObject.transform.position 
				+ new Vector3(2, 0.75f, 0);
		}
		else {
			transform.position = SpawnMaster.Instance.SpawnPoints[i].gameObject.transform.position + Vector3.up;
		}

        //Clear grounds//
        groundObjects = new List<GameObject>();
        // Fresh lists drop any ground or box left over from before.
        boxObjects = new List<Box>();

        //Move Camera//
        GameCamera.Instance.SetPosition(MyRigidbody.position);

		// At a checkpoint, the Respawn clip plays and Respawn_Coroutine later returns the game to
		// Play. At the level start, the character idles at once and the game returns to Play here.
		if (i > 0) {
			SetState(State.Respawn);
			StartCoroutine("Respawn_Coroutine");
		}
		else {
	        //Set Gary state//
	        SetState(State.None);

            //Set GameManager//
            if(GameManager.Instance.GameState == GameManager.State.Respawn) {
                GameManager.Instance.GameState = GameManager.State.Play;
            }

	        Idle();
		}

        if(purpleGasEnabled == false) {
            garyMaterial.mainTexture = normalTexture;
        }
    }

    //When respawning in minecart//
    private IEnumerator Respawn_Coroutine() {

        // Respawn_Coroutine: Turns the body back 180 degrees about Y if a minecart ride left it
        // rotated.
        if (didRotate == true) {
            rotationCorrect = new Vector3(0, -180f, 0);
            MyRigidbody.transform.Rotate(rotationCorrect);
            didRotate = false;
        }
            
		MyAnimation.Play("Respawn");
        yield return new WaitForSeconds(MyAnimation["Respawn"].length);
        
        //Animation//
        SetState(State.None);
		// Setting None works out of Respawn because None skips the guard. Physics then resumes
		// with grounded forced true until the contacts say otherwise.
		MyRigidbody.isKinematic = false;
		grounded = true;
		transform.rotation = Quaternion.identity;

        //Set state//
        if (GameManager.Instance.GameState == GameManager.State.Respawn) {
            GameManager.Instance.GameState = GameManager.State.Play;
        }
        Idle();
    }

    //GravityManager//
    public void ChangeGravityState(GravityManager.State state, GravityManager.State newState) {
        // The parameter state is the previous gravity state and shadows the field, so every
        // comparison in this method is between gravity states, not player states.
        SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_GRAVITY_CHANGE");

        if (newState == GravityManager.State.Positive) {
            zeroGravity = false;
            SetBounce(0.0f);
        }
		else if (newState == GravityManager.State.Zero) {
            zeroGravity = true;

            //Bounce//
			SetBounce(1.0f);
		}
        else if (newState == GravityManager.State.Negative) {
            zeroGravity = false;

            //Bounce//
            SetBounce(0.0f);
        }

        // floatEnabled is cleared only when the gravity state actually changes.
        if (state != newState) {
            floatEnabled = false;
        }

        if (newState == GravityManager.State.Zero) {
            moveEnabled = false;
        }
        else {
            moveEnabled = true;
        }

        //flip if reverse gravity//
        if (state == GravityManager.State.Positive && newState == GravityManager.State.Negative 
            || state == GravityManager.State.Negative && newState == GravityManager.State.Positive) {
            // Only a full reversal flips; switching to or from zero gravity does not.
            Flip();
        }



        //stop minecarting

        if (GameManager.Instance.GameState == GameManager.State.Minecart) {
            // A gravity change ends a minecart ride, and ExitMinecart needs playerMinecart to have
            // been set.
            GameManager.Instance.GameState = GameManager.State.Play;
            this.gameObject.transform.rotation = Quaternion.identity;
            this.ExitMinecart();
        }

        //unpush//
        if (pushing) {
            pushing = false;
            UnPush();
        }
    }

    //restart the current level Gary is on//
    public void Reset() {
        //reset properties//
        MyRigidbody.position = SpawnMaster.Instance.SpawnPoints[i].gameObject.transform.position;
        // Both rigs go back to upright, and the 90-degree Y turn matches the director rotation
        // Update produces when side is right.
        rigRotator.transform.rotation = Quaternion.identity;
        rigDirector.transform.rotation = Quaternion.identity;
        rigDirector.transform.Rotate(0, 90, 0);

        //Go back to normal gravity//
        if (!firstSpawn) {
            // Skipped only before Start has run.
            GravityManager.Instance.SetRotation(Quaternion.identity);
        }

        //crown color red//
        HealthIcon.Instance.Reset();

        //Bounciness//
        SetBounce(0.0f);

        if (ducking == true) {
            UnDuck();
        }

        if (purpleGasEnabled == false) {
            gassed = false;
        }

        collider.enabled = true;
        MyRigidbody.isKinematic = false;

        // Respawn makes FixedUpdate and Update skip while NewLevel repositions the body; NewLevel
        // or Respawn_Coroutine sets Play again.
        GameManager.Instance.GameState = GameManager.State.Respawn;

        //reset the scene//
        NewLevel();
    }

    //Save Velocity for pausing//
    public void SaveVelocity() {
        // Used as a pair around a pause: SaveVelocity before, LoadVelocity after.
        pauseVelocity = MyRigidbody.velocity;
    }
    public void LoadVelocity() {
        MyRigidbody.velocity = pauseVelocity;
        pauseVelocity = Vector3.zero;
    }

    //for item pickups//
    //play sounds for pickup//
    public void ItemSound (int itemNumber) {
        // 1 plays the hotdog and health sounds, 2 the apple, 3 the bonus; any other number plays
        // nothing.
        switch (itemNumber) {
        case 1:
            audio_hotdog.Play ();
            audio_healthItem.Play ();
                break;
            case 2:
            audio_apple.Play ();
                break;
            case 3:
            audio_bonus.Play ();
                break;
            default:
                break;
        }
    }

    //#########################//
    //
    //
    //Minecart Functions for Gary
    //
    //
    //#########################//

    public Minecart playerMinecart;
    public int minecartRotation;

    //add in beginning minecart rotation, store it as a global, then reset in reset function//
    public void SaveMinecartRotation (int worldRotation) {
        // Die sets this back to 0.
        this.minecartRotation = worldRotation;
    }

    //used for getting in the minecart. this is how we signal to turn the camera, etc//
    public void EnteredMinecart (Minecart minecart) {
        // Jump and ExitMinecart both use the minecart stored here.
        playerMinecart = minecart;
    }
    public void ExitMinecart () {
        // Calls GravityChange on the stored minecart.
        playerMinecart.GravityChange ();
    }

    //#########################//
    //
    //
    //End of Minecart Functions
    //
    //
    //#########################//



    //for the finish line and ending//
    public void Finish () {
        //no foot steps//
        if (audio_footsteps.isPlaying) {
            audio_footsteps.Stop ();
        }

        //move Gary's position//
        MyRigidbody.transform.position = FinishGate.Instance.transform.position + new Vector3(0, 0.75f, 0);

        //move his rotation//
        rotatorFix.rotation = Quaternion.identity;
        // This is the same facing-right rotation Reset gives. Setting GameState to Finish next
        // makes FixedUpdate freeze the body and Update return early.
        directorFix.rotation = Quaternion.Euler(0, 90.0f, 0);

        //change the gamestate//
        GameManager.Instance.GameState = GameManager.State.Finish;

        //center the camera//
        GameCamera.Instance.Finish();
        
        StartCoroutine ("Finish_Coroutine");     
    }
    private IEnumerator Finish_Coroutine () {
        //Animation//
        MyAnimation.Play("FinishStart");

        // After the start clip, the award picks the sequence: gold, silver and bronze each play
        // their clip for a fixed time and then the end clip, while no award plays the broken
        // sequence.
        yield return new WaitForSeconds(MyAnimation["FinishStart"].length);

        if (HUDManager.Instance.awardState == HUDManager.AwardState.Gold) {
            MyAnimation.Play("FinishGold");
            yield return new WaitForSeconds(8);
            MyAnimation.Play("FinishEnd");
        }
        else if (HUDManager.Instance.awardState == HUDManager.AwardState.Silver) {
            MyAnimation.Play("FinishSilver");
            yield return new WaitForSeconds(8.3f);
            MyAnimation.Play("FinishEnd");
        }
        else if (HUDManager.Instance.awardState == HUDManager.AwardState.Bronze) {
            MyAnimation.Play("FinishBronze");
            yield return new WaitForSeconds(8);
            MyAnimation.Play("FinishEnd");
        }
        else {
            AnimationCrossFade();
            MyAnimation.Play("FinishBrokenStart");

            yield return new WaitForSeconds(5);
            
            AnimationCrossFade();
            MyAnimation.Play("FinishBroken");
        }

        // The next spawn goes back to point 0.
        i = 0;
    }

    /// <summary>
    /// Damage checks this flag before anything else.
    /// </summary>
    public void ToggleInvincibility () {
        if (invinvibilityEnabled == true) {
            invinvibilityEnabled = false;
        }
        else {
            invinvibilityEnabled = true;
        }
    }

    /// <summary>
    /// Turning it on forces gassed and the gassed texture and hides the background group; turning
    /// it off restores all three.
    /// </summary>
    public void TogglePurpleGas () {
        if (purpleGasEnabled == true) {
            purpleGasEnabled = false;
            gassed = false;
            garyMaterial.mainTexture = normalTexture;
            LevelManager.Instance.Background_grp.SetActive (true);
        }
        else {
            purpleGasEnabled = true;
            gassed = true;
            garyMaterial.mainTexture = gassedTexture;
            LevelManager.Instance.Background_grp.SetActive(false);
        }
    }

    /// <summary>
    /// The speed cap is 40 per axis when on and 10 per axis when off.
    /// </summary>
    public void ToggleSuperSpeed () {
        if (superSpeedEnabled == true) {
            superSpeedEnabled = false;
            maxVelocity = new Vector3(10, 10, 0);
            maxSpeed = 20;
        }
        else {
            superSpeedEnabled = true;
            maxVelocity = new Vector3(40, 40, 0);
            maxSpeed = 80;
        }
    }
}
