/*
 * Holds the game's gravity as a level in multiples of earth gravity, a direction quaternion and
 * the resulting vector in gravity, and keeps the HUD slider, arrow, buttons and triangle in step
 * with it. Each state (Negative, Zero, Positive) fixes a band that clamps the level, so callers
 * set the state before the level. Phone tilt read in Update turns the direction in 90-degree
 * steps, while NGUI callbacks and game calls switch state and level. AreaCheck decides per area
 * which buttons and rotation are allowed, and other scripts reach the manager through the static
 * Instance.
 */
using UnityEngine;
using System.Collections;

public class GravityManager : MonoBehaviour
{

	/// STATES ///
	public State state;
	public float gravityAmount;
	/// <summary>
	/// Direction applied to Vector3.up when the gravity vector is built; turned by Rotate and set
	/// back to identity by Reset.
	/// </summary>
	public Quaternion gravityDirection;
	public Vector3 gravity;
	
	public float earthGravity = 9.81f; // earth's gravity

	/// <summary>
	/// Gravity level in multiples of earthGravity, kept between lowerLevel and upperLevel by
	/// SetGravityLevel.
	/// </summary>
	public float level;
	public float upperLevel;
	public float lowerLevel;

	public bool shift;
	/// <summary>
	/// Gate for the Positive and Negative NGUI buttons: they act only while it is true and then
	/// clear it, while the Zero button and each rotation set it again.
	/// </summary>
	public bool resetSlider = true;
	public bool positiveGravityEnabled=true;
	public bool zeroGravityEnabled=true;
	public bool negativeGravityEnabled=true;
	
	public PhysicMaterial playerMaterial;
	public PhysicMaterial groundMaterial;
	public UILabel label; // slider gravity level
	public UIScrollBar slider;
	public float sliderValue;
	public GameObject sliderArrow;
	public float sliderArrowPosition;
	/// <summary>
	/// Arrow target from the previous frame; Update compares it with sliderArrowPosition to fill
	/// sliderArrowMovement.
	/// </summary>
	public float sliderArrowCurrent;
	public float sliderArrowMovement;
	public Animation positiveButton;
	public Animation zeroButton;
	public Animation negativeButton;
	
	
	/// <summary>
	/// Tutorial area set by AreaCheck; 0 freezes gravity control, and values up to 3 hold back
	/// buttons or rotation.
	/// </summary>
	public int currentArea = 1;
	
	public bool canRotate;
	/// <summary>
	/// True from a tilt rotation until the device comes back near level and ResetRotate runs.
	/// </summary>
	private bool rotating;
	public bool rotationStationOn;
	
	public Animation sliderParts;
	public AudioSource gravityRotate; // play sound when triggered
	public AudioSource gravityRotateReverse;
	
	private Vector3 gravityAcceleration;
	public GameObject rotationGuide;
	/// <summary>
	/// Set by a rotation and cleared 0.3 s after the device settles, blocking the opposite rotation
	/// while the device swings back past center.
	/// </summary>
	public bool justRotatedCW;
	public bool justRotatedCCW;
	public bool enlargeBoxes;
	public bool freePlayEnabled;
	public Transform triangle;
	
	public enum State
	{
		Negative,
		Zero,
		Positive
	}
	
	/// SINGLETON ///
	public static GravityManager Instance
	{
		get; private set;
	}
	/// METHODS ///
	
	// On Load //
	void Awake()
	{
		// Set before anything else so other scripts can reach this object through Instance.
		Instance = this;
		
		EnableAllButtons(true);
		
		sliderArrowCurrent = sliderArrowPosition;
		
		SetGravityState (State.Negative);
		SetGravityLevel (-1.5f);
	}
	
	// Continuous //
	void Update()
	{
		// While paused, respawning, finished or in area 0, tilt is ignored; area 0 also pins the
		// level to -1.5 and keeps easing the arrow to match.
		if (GameManager.Instance.GameState == GameManager.State.Pause ||
			GameManager.Instance.GameState == GameManager.State.Respawn ||
			GameManager.Instance.GameState == GameManager.State.Finish ||
			currentArea == 0)
		{
			if (currentArea == 0)
			{
				SetGravityLevel(-1.5f);
				iTween.MoveUpdate(sliderArrow, 
					iTween.Hash("y", sliderArrowPosition,
							"time", 1,
							"islocal", true));
			}
			return;
		}
		
		// Only the x tilt is used: beyond ±0.27 it rotates, and it must return inside ±0.09 before
		// another rotation is allowed.
		gravityAcceleration = Input.acceleration;
		
		if (canRotate)
		{
			if (Player.Instance.state != Player.State.Death)
			{
				if (gravityAcceleration.x < -0.27f)
				{
					RotateCCW();
				}
				if (gravityAcceleration.x > 0.27f)
				{
					RotateCW();
				}
			}
		}
		
		if (rotating)
		{
			if (gravityAcceleration.x > -0.09f &&
				gravityAcceleration.x < 0.09f)
			{
				ResetRotate();
			}
		}
		
		// MoveUpdate eases the arrow toward sliderArrowPosition each frame over about one second,
		// in local space.
		iTween.MoveUpdate(sliderArrow, 
			iTween.Hash("y", sliderArrowPosition,
						"time", 1,
						"islocal", true));
		
		// Change of the arrow target since the last frame; zero while the level holds still.
		sliderArrowMovement = sliderArrowPosition - sliderArrowCurrent;
		
		
		sliderArrowCurrent = sliderArrowPosition;
		
	}

	/// CALLS FROM NGUI ///
	
	// GRAVITY SLIDER
	
	public void GravitySlider()
	{
		// An unchanged slider value is ignored so the same level is not reapplied.
		if (sliderValue == UIProgressBar.current.value)
		{
			return;
		}
		
		sliderValue = UIProgressBar.current.value;
		
		// ConvertSliderToGravityLevel reads the sliderValue field, so it must be stored before
		// this call.
		float newGravityLevel = ConvertSliderToGravityLevel(sliderValue);
		
		SetGravityLevel(newGravityLevel);
	}
	
	public void UpdateSlider()
	{
		// take the gravity levels and map them to a slider value
		sliderValue = RemapFloat(level, lowerLevel, upperLevel, 0,1);
		slider.value = sliderValue;
		
		// Label Value
		label.text = level.ToString("0.0")+"G";
		
		// Pivot
		float pivot = 4.05f;
		
		// Map Pivot
		sliderArrowPosition = RemapFloat(level, lowerLevel, upperLevel, -pivot, pivot);
		
	}
	
	// GRAVITY BUTTONS

	public void PressPositiveGravityButton()
	{
		// Switching to Positive needs an area above 1 and resetSlider still set, and clears
		// resetSlider so the Negative button is held until Zero is pressed or the device rotates.
		if (state == GravityManager.State.Positive)
		{		
			return;
		}
		if (positiveGravityEnabled == false)
		{
			return;
		}

		
		if (GameManager.Instance.GameState == GameManager.State.Pause ||
			GameManager.Instance.GameState == GameManager.State.Finish ||
			Player.Instance.state == Player.State.Death)
		{
			return;
		}
		
		if(GameManager.Instance.GameState != GameManager.State.Spoon)
			{
				if (currentArea > 1 && resetSlider)
				{	
					// Runs while state is still the old one, so the old button's Cancel plays; its
					// 1.5 clamps to the old band, and the two calls below move the band and set
					// 1.5 again. From Negative: 1.5 clamps to -1, then the Positive band of 1 to 2
					// lets 1.5 stand.
					PositiveGravityButton();
					
					SetGravityState (State.Positive);
					SetGravityLevel (1.5f);
					resetSlider = false;
					
					GravityCrown.Instance.SetBlue();
					if(!Player.Instance.gassed)
						{
							Background.Instance.Blue();
						}
				}
			
			}
	}
	
	/// <summary>
	/// Same gates as the Positive handler, except that no area is required.
	/// </summary>
	public void PressNegativeGravityButton()
	{
		
		if (state == GravityManager.State.Negative)
		{		
			return;
		}
		if (negativeGravityEnabled == false)
		{
			return;
		}
		
		if (GameManager.Instance.GameState == GameManager.State.Pause ||
			GameManager.Instance.GameState == GameManager.State.Finish ||
			Player.Instance.state == Player.State.Death)
		{
			return;
		}
		
		if(GameManager.Instance.GameState != GameManager.State.Spoon)
			{
				if (resetSlider)
				{
					NegativeGravityButton();
					
					SetGravityState( State.Negative );
					SetGravityLevel( -1.5f );
					resetSlider = false;
					
					GravityCrown.Instance.SetRed();
					if(!Player.Instance.gassed)
						{
							Background.Instance.Red();
						}
				}
			}
	}
	
	public void PressZeroGravityButton()
	{
		if (state == GravityManager.State.Zero)
		{		
			return;
		}
		if (zeroGravityEnabled == false)
		{
			return;
		}
		
		if (GameManager.Instance.GameState == GameManager.State.Pause ||
			GameManager.Instance.GameState == GameManager.State.Finish ||
			Player.Instance.state == Player.State.Death)
		{
			return;
		}

		if(GameManager.Instance.GameState != GameManager.State.Spoon)
			{
				// Zero needs an area above 2 and, unlike the other two, sets resetSlider so either
				// other button can be pressed next.
				if (currentArea > 2)
				{
					ZeroGravityButton();
					
					SetGravityState( State.Zero );
					SetGravityLevel( 0 );
					resetSlider = true;
					
					GravityCrown.Instance.SetYellow();
					if(!Player.Instance.gassed)
						{
							Background.Instance.Yellow();
						}
				}
			}
	}


	/// CALLS FROM GAME ///
	
	// GRAVITY BUTTONS

	public void PositiveGravityButton()
	{
		if (state == GravityManager.State.Positive)
		{		
			return;
		}
		if (positiveGravityEnabled == false)
		{
			return;
		}

		
		Player.Instance.grounded = false;
		Player.Instance.wasGrounded = false;
		Player.Instance.SetFriction(0);
		
		GravityButtonAnimation (GravityManager.State.Positive);
		
		
		SetGravityLevel (1.5f);
		
	}
	
	public void ZeroGravityButton()
	{
		if (state == GravityManager.State.Zero)
		{		
			return;
		}
		if (zeroGravityEnabled == false)
		{
			return;
		}
		// Zero is refused below area 3 even from game code.
		if (currentArea < 3)
		{
			return;
		}
		
		Player.Instance.grounded = false;
		Player.Instance.wasGrounded = false;
		Player.Instance.SetFriction(0);
		
		GravityButtonAnimation(GravityManager.State.Zero);
		
			SetGravityLevel (0);
		
	}
	
	
	public void NegativeGravityButton()
	{
		if (state == GravityManager.State.Negative)
		{		
			return;
		}
		if (negativeGravityEnabled == false)
		{
			return;
		}
		
		
		Player.Instance.grounded = false;
		Player.Instance.wasGrounded = false;
		Player.Instance.SetFriction(0);
		
		GravityButtonAnimation (GravityManager.State.Negative);
		
		
		SetGravityLevel (-1.5f);
		
	}
	
	/// <summary>
	/// Plays Cancel on the current state's button and Action on the one for newState, so it must
	/// run before state changes.
	/// </summary>
	public void GravityButtonAnimation(State newState)
	{
		if (state == GravityManager.State.Positive)
		{
			positiveButton.Play("Cancel");
		}
		else if (state == GravityManager.State.Zero)
		{
			zeroButton.Play("Cancel");
		}
		else if (state == GravityManager.State.Negative)
		{
			negativeButton.Play("Cancel");
		}
		
		
		if (newState == GravityManager.State.Positive)
		{
			positiveButton.Play("Action");
		}
		else if (newState == GravityManager.State.Zero)
		{
			zeroButton.Play("Action");
		}
		else if (newState == GravityManager.State.Negative)
		{
			negativeButton.Play("Action");
		}
		
		sliderParts.Play("Action");
	}
	
	public void EnableAllButtons( bool enable )
	{
		EnableButton(GravityManager.State.Positive, enable);
		EnableButton(GravityManager.State.Zero, enable);
		EnableButton(GravityManager.State.Negative, enable);
	}
	
	/// <summary>
	/// Keeps each enabled flag and its button's active object in step; the press handlers and game
	/// calls both check the flag.
	/// </summary>
	public void EnableButton( GravityManager.State enableState, bool enable)
	{
		if (enableState == GravityManager.State.Positive)
		{
			positiveGravityEnabled = enable;
			positiveButton.gameObject.SetActive(enable);
		}
		else if (enableState == GravityManager.State.Zero)
		{
			zeroGravityEnabled = enable;
			zeroButton.gameObject.SetActive(enable);
		}
		else if (enableState == GravityManager.State.Negative)
		{
			negativeGravityEnabled = enable;
			negativeButton.gameObject.SetActive(enable);
		}
	}
	
	
	// GRAVITY STATE
	
	public delegate void EventHandler(State state, State newState);
	public EventHandler GravityState;
	
	/// <summary>
	/// The delegate runs before state is assigned, so handlers get the old and new values and still
	/// see the old one in state.
	/// </summary>
	private void ChangeGravityState(State newState)
	{
		GravityState(state, newState);
		
		state = newState;
		
		if(LevelManager.Instance.levelHasKey)
			KeyBox.Instance.grounded = false;
	}
		
	/// <summary>
	/// Its body runs even when newState equals state, resetting collider, band and triangle each
	/// time. It changes only the band; the level is clamped to it at the next SetGravityLevel.
	/// </summary>
	public void SetGravityState(State newState)
	{
		if (state != newState)
		{
			ChangeGravityState(newState);
		}
		
		if(Player.Instance.smallCollider == true)
		{
			Vector3 colliderSizeNormal  = new Vector3(1f,1f,1f);
			Vector3 colliderPositionNormal = new Vector3(0f,0f,0f);
			Player.Instance.ChangeColliderSizeLarge(colliderSizeNormal, colliderPositionNormal);
		}
		
		if(currentArea > 2)
		{
			if(LevelManager.Instance.levelHasKey)
				KeyBox.Instance.roachPushing = false;
		}
		
		float triangleRotation;
		float newUpperLevel;
		float newLowerLevel;
		// Bands: Positive 1 to 2, Zero -0.5 to 0.5, Negative -2 to -1; the triangle turns to 240,
		// 120 or 0 degrees on local y.
		switch (state)
		{
			case State.Positive:
				
				triangleRotation = 240f;
				newUpperLevel = 2;
				newLowerLevel = 1;
				break;
			
			case State.Zero:
				triangleRotation = 120f;
				newUpperLevel = .5f;
				newLowerLevel = -.5f;
			
				break;
				
			case State.Negative:
				triangleRotation = 0;
				newUpperLevel = -1;
				newLowerLevel = -2;

				break;
			
			default:
			triangleRotation = 0;
			newUpperLevel = -1;
			newLowerLevel = -2;
			break;
		}
		
		// move triangle to a new position
		
		iTween.RotateTo(triangle.gameObject, 
			iTween.Hash("rotation", Vector3.up * triangleRotation,
				"islocal", true,
				"time", 0.5f,
				"easeType", iTween.EaseType.easeOutBounce));
		
		upperLevel = newUpperLevel;
		lowerLevel = newLowerLevel;

	}
	
	// GRAVITY LEVEL
	
	/// <summary>
	/// Sets the current level, and updates all required aspects of the game to reflect that (like gravity and slider)
	/// </summary>
	/// <param name="newLevel">New level.</param>
	public void SetGravityLevelFromSlider(float newLevel)
	{
		float setLevel = level;
		
		// Adds a fraction of the input to the current level rather than replacing it: an input of
		// 80 raises the level by 0.1 before clamping.
		setLevel += newLevel/800;

		SetGravityLevel(setLevel);
		
	}
	
	public void SetGravityLevelFromJoystick(float newLevel)
	{
		float setLevel;
		// Input is halved and centered on the state's default: in Negative, 1 gives -1 and -1
		// gives -2.
		if(state == GravityManager.State.Negative)
		{
			setLevel = newLevel /2 - 1.5f;
		}
		else if(state == GravityManager.State.Positive)
		{
			setLevel = newLevel / 2 + 1.5f;
		}
		else
		{
			setLevel = newLevel / 2;
		}
		SetGravityLevel(setLevel);
		
	}
	
	/// <summary>
	/// Sets the gravity level.
	/// </summary>
	/// <param name="newLevel">New level.</param>
	public void SetGravityLevel(float newLevel)
	{
		level = newLevel;
		
		// Clamp to the state's band; in Zero, 1.5 becomes 0.5.
		if (level < lowerLevel)
		{
			
			level = lowerLevel;
		}
		if (level > upperLevel)
		{
			level = upperLevel;
		}
		
		

		// Level is a multiple of earthGravity, so -1.5 gives -14.715 along the rotated up axis, a
		// pull down in negative state, and 1.5 gives +14.715.
		gravityAmount = earthGravity * level;
		
		// With identity direction, level -1.5 gives (0, -14.715, 0); after one clockwise turn of
		// 90 degrees about z, up maps to (-1, 0, 0) and the same level gives (14.715, 0, 0).
		gravity = gravityDirection * (Vector3.up * gravityAmount);


		

		// Keeps slider value, label and arrow target matched to the clamped level.
		UpdateSlider();
		
	}
	
	/// <summary>
	/// Rotate gravity Direction
	/// </summary>
	
	private void RotateCW()
	{
		// A rotation locks canRotate until the device is level again, and is refused while the
		// opposite direction's flag stands.
		if (!justRotatedCCW && canRotate)
		{
			canRotate = false;
			rotating = true;
			justRotatedCW = true;
			rotationGuide.SetActive(true);
			enlargeBoxes = true;
			gravityRotate.Play();
			Rotate(Vector3.forward * 90);
			
			
			// In a minecart the cart is turned too so it follows the new direction.
			if (GameManager.Instance.GameState == GameManager.State.Minecart)
				Player.Instance.playerMinecart.RotateCW();
			
			GravityCrown.Instance.SetPurple();
			resetSlider = true;
			
			SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
		}
	}
	
	private void RotateCCW()
	{
		if (!justRotatedCW && canRotate)
		{
			canRotate = false;
			rotating = true;
			justRotatedCCW = true;
			rotationGuide.SetActive (true);
			enlargeBoxes = true;
			gravityRotateReverse.Play();
			Rotate (Vector3.forward * -90);
			
			if (GameManager.Instance.GameState == GameManager.State.Minecart)
				Player.Instance.playerMinecart.RotateCCW();
			
			GravityCrown.Instance.SetPurple();
			resetSlider = true;
			SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
			
		}
	}
	
	private IEnumerator JustRotated_Coroutine()
	{
		yield return new WaitForSeconds(.3f);
		
		// Only one flag is cleared, the CW one first.
		if (justRotatedCW)
		{
			justRotatedCW = false;
		}
		else if(justRotatedCCW)
		{
			justRotatedCCW = false;
		}
	}
	
	private void ResetRotate()
	{
		
		rotationGuide.SetActive(false);

		canRotate = true;
		rotating = false;
		
		StartCoroutine (JustRotated_Coroutine());
		
	}
	
	public void Rotate(Vector3 rotation )
	{
		// Adds the step to the current Euler angles and rebuilds the quaternion from them.
		Quaternion newRotation = Quaternion.Euler (    gravityDirection.eulerAngles + rotation    );
		
		
		SetRotation(newRotation);
		
		// Reapplying the same level recomputes the gravity vector for the new direction.
		SetGravityLevel(level);
	}
	
	public void SetRotation(Quaternion rotation)
	{
		gravityDirection = rotation;
		
		// Rotate Camera
		GameCamera.Instance.SetRotation(gravityDirection);
		
		// Stays true only until Rotation_Coroutine's 0.01 s wait ends.
		rotationStationOn = true;
		
		StartCoroutine (Rotation_Coroutine());
	}
	
	private IEnumerator Rotation_Coroutine()
	{
		yield return new WaitForSeconds (0.01f);
		
		rotationStationOn = false;
	}
	
	// Converters
	/// <summary>
	/// Converts the slider value to an equivalent gravity amount, not multiplied by the earth gravity level.
	/// </summary>
	/// <returns>The slider to gravity.</returns>
	/// <param name="newSliderValue">New slider value.</param>
	public float ConvertSliderToGravity(float newSliderValue)
	{
		// Reads the sliderValue field, not newSliderValue, and maps 0 to 1 onto the band times
		// earthGravity: in the Positive band, 0.5 gives 14.715.
		float newGravityAmount = RemapFloat(sliderValue, 0, 1, (earthGravity*lowerLevel), (earthGravity*upperLevel));
		
		return newGravityAmount;
	}
	
	public float ConvertSliderToGravityLevel(float newSliderValue)
	{
		// Same mapping without earthGravity; in the Positive band, 0.25 gives 1.25.
		float newGravityLevel = RemapFloat(sliderValue, 0, 1, (lowerLevel), (upperLevel));
		return newGravityLevel;
	}
	
	public static float RemapFloat ( float val, float min1, float max1, float min2, float max2 )
	{
		// Linear map of val from [min1, max1] onto [min2, max2]; values outside the first range
		// land outside the second, with no clamping.
		return  ((val - min1) / (max1 - min1)) * (max2 - min2) + min2;
	}
	
	public void Reset() // called by Game Manager
	{
		// As in Awake: the state comes first, so -1.5 clamps to the Negative band.
		SetGravityState(State.Negative);
		SetGravityLevel(-1.5f);
		// Direction returns to identity after the level is set, so the gravity vector is assigned
		// directly below instead of being recomputed.
		SetRotation (Quaternion.identity);
		gravity = new Vector3 (0f,-20.715f,0f);
		justRotatedCW = false;
		justRotatedCCW = false;
	}
	
	public void AreaCheck(int Area)
	{
		// Turn off gravity functions for tutorials
		
		rotating = false;
		
		// Free play treats every area as 4, unlocking all buttons and rotation.
		if (freePlayEnabled)
		{
			Area = 4;
			Player.Instance.canRotate = true;
		}
		// All buttons are enabled first, then each area turns some off: area 1 or less keeps only
		// Negative, area 2 adds Positive, area 3 adds Zero, and only area 4 or more allows
		// rotation.
		EnableAllButtons (true);
		
		
		if (Area <= 1)
		{
			EnableButton( GravityManager.State.Zero, false);
			EnableButton( GravityManager.State.Positive, false);
			
			canRotate = false;
			Player.Instance.canRotate = false;
		}
		
		if (Area == 2)
		{
			EnableButton (GravityManager.State.Zero, false);
			
			canRotate = false;
			Player.Instance.canRotate = false;
		}
		
		if (Area == 3)
		{

			canRotate = false;
			Player.Instance.canRotate = false;
		}
		
		if (Area >= 4)
		{
			
			canRotate = true;
			Player.Instance.canRotate = true;
		}
		
		currentArea = Area;
		
		if (currentArea > 0)
		{
			sliderArrow.SetActive(true);
		}
		else
		{
			sliderArrow.SetActive(false);
		}
	}
	
	//Used to toggle free play mode on when in the menu

	public void ToggleFreePlay()
	{
		
		
		if (freePlayEnabled)
		{
			freePlayEnabled = false;
			canRotate = false;
			// Leaving free play restores the area from the current level's number minus one.
			AreaCheck(GameManager.Instance.currentLevel.number - 1);
		}
		else
		{
			freePlayEnabled = true;
			AreaCheck(4);
		}
		
	}
	
}
