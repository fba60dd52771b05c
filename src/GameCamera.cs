using UnityEngine;
using System.Collections;

/// <summary>
/// Main camera. It follows the player and runs the map zoom-out and zoom-back, the close-up toggle
/// that halves depth, timed Z shifts and the finish zoom-out.
/// </summary>
public class GameCamera : MonoBehaviour
{
	// singleton pattern
	public static GameCamera Instance { get; private set; }
	
	public float tweenTime;
	public float maxDistance = 1.0f;
	float cameraShiftTime = 2f;

	// controls when followPlayer
	bool manual;		// used to sync with point game camera manager
	
	// dynamic camera Z transition
	public bool cameraShift; 
	float cameraZ = -15.0f;
	
	// controls when to zoom out camera when egg finishes level
	public bool cameraFinish;

	// camera map
	public bool inMapMode;
	public bool mapOut;
	public GameObject mapPlusSign;
	bool mapZooming;
	Vector3 currentPosition;
	
	// controls the ratio of the distance between egg and camera
	public bool closeUpEnabled = false;
	bool togglingCloseUp;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// map mode
		if(inMapMode)
		{
			Vector3 pos = gameObject.transform.position;
			// Map mode pulls back to z = -150, keeps x and y, and re-tweens every frame while
			// inMapMode.
			Vector3 newPos = new Vector3(pos.x, pos.y, -150f);
			iTween.MoveUpdate(
							gameObject,
							iTween.Hash(
							"position", newPos,
							"time", cameraShiftTime));
		}

		if(!inMapMode && mapZooming)
		{
			// A z more negative than the saved position means the camera is still zooming back.
			// Within 0.1 counts as arrived and ends mapZooming.
			if(gameObject.transform.position.z < currentPosition.z - 0.1f)
			{
				Vector3 pos = currentPosition;
				iTween.MoveUpdate(
					gameObject,
					iTween.Hash(
					"position", pos,
					"time", cameraShiftTime/1.25f));
			}
			else
			{
				mapZooming = false;
			}
		}
		// update camera movement if we are playing
		if(GameManager.Instance.GameState != GameManager.State.Main || togglingCloseUp)
		{
			// mapOut stays true for 0.7 s after leaving the map, so following does not compete
			// with the zoom-back tween.
			if(!mapOut)
			{
				// move camera to player position (copy of game camera update)
				if (GameManager.Instance.GameState != GameManager.State.Finish)
				{
					if (!manual)
					{
						// Nothing is added to overflow here, so this camera has no arrow-key
						// offset.
						Vector3 overflow = Vector3.zero;
						
						// normalise overflow
						overflow *= maxDistance;
						
						// what to tween to on a 2nd level
						Vector3 pos = Player.Instance.transform.position;
						pos.z = transform.position.z;
						
						iTween.MoveUpdate(
							gameObject,
							iTween.Hash(
							"position", pos + overflow,
							"time", tweenTime / 1.5f));
					}
				}
				
				// dynamic Z
				if (Player.Instance.state != Player.State.Teleport && cameraShift)
				{
					// tween camera to player position + z shift
					Vector3 pos = Player.Instance.transform.position;
					pos.z = cameraZ;
					
					iTween.MoveUpdate(
						gameObject,
						iTween.Hash(
						"position", pos,
						"time", cameraShiftTime));
				}
				
				// camera move after level finish
				if (cameraFinish)
				{
					Vector3 newPos = FinishGate.Instance.transform.position + new Vector3(8f, 3.5f, -30f);
					iTween.MoveUpdate(
						gameObject,
						iTween.Hash(
						"position", newPos,
						"time", cameraShiftTime));
				}
			}
		}
	}

	// moves camera to a specific place
	public void SetPosition(Vector3 position)
	{
		position.z = transform.position.z;
		transform.position = position;
	}
	
	// sets the manual boolean
	public void SetManual(bool manual)
	{
		this.manual = manual;
	}
	
	// moves camera to a rotation
	public void SetRotation(Quaternion rotation)
	{
		iTween.RotateTo(gameObject,iTween.Hash(
			"rotation",rotation.eulerAngles,
			"time", 0.75f,
			"easetype", iTween.EaseType.easeOutQuad));
	}

	// moves camera for dynamic z shift
	public void CameraShift(float newCameraZ, float time)
	{
		// Stops the running timer so it cannot clear cameraShift partway through the new shift.
		if(cameraShift)
		{
			StopCoroutine("CameraShift_Coroutine");
		}

		if(closeUpEnabled)
		{
			// Close-up halves the depth. -15 becomes -7.5.
			newCameraZ /= 2f;
		}

		cameraZ = newCameraZ;
		// cameraShiftTime is kept and reused by the map, zoom-back and finish tweens.
		cameraShiftTime = time * 2.0f;
		cameraShift = true;
		StartCoroutine("CameraShift_Coroutine");
	}

	// for dynamic Z shift
	IEnumerator CameraShift_Coroutine()
	{
		yield return new WaitForSeconds(cameraShiftTime);
		cameraShift = false;
	}

	// zooms out camera to fit snake
	public void Finish()
	{
		cameraFinish = true;
	}
	
	// texting cut scene compability
	IEnumerator Finish_Coroutine()
	{
		Vector3 newPosition = FinishGate.Instance.transform.position + new Vector3(8f, 3.5f, -30f);
		
		iTween.MoveUpdate(
			this.gameObject,
			iTween.Hash(
			"position", newPosition,
			"time", cameraShiftTime));
		yield return new WaitForFixedUpdate();
	}

	public void MapButtonPressed()
	{
		// The map is refused while finishing, in a minecart, in info, while respawning or while
		// the player is dead.
		if(GameManager.Instance.GameState == GameManager.State.Finish)
		{
			return;
		}
		if(GameManager.Instance.GameState == GameManager.State.Minecart)
		{
			return;
		}
		if(GameManager.Instance.GameState == GameManager.State.Info)
		{
			return;
		}
		if(GameManager.Instance.GameState == GameManager.State.Respawn)
		{
			return;
		}
		if(Player.Instance.state == Player.State.Death)
		{
			return;
		}

		// togglemap
		if(!inMapMode)
		{
			// map zoom out hack
			if(mapOut)
			{
				// mapOut is still true during the 0.7 s zoom-back, so presses are ignored until
				// MapOut_Co finishes.
				return;
			}
			if(GameManager.Instance.GameState == GameManager.State.Main)
			{
				return;
			}
			SocialManager.Instance.UnlockAchievement("MAP_ACHIEVEMENT_ID_PLACEHOLDER");

			// hide joystick
			HUDManager.Instance.HideJoystick();

			// game state play to pause
			Player.Instance.SaveVelocity();
			// Velocity is saved before pausing and restored in MapOut_Co.
			GameManager.Instance.GameState = GameManager.State.Pause;

			// if the finish marker is on, disable
			mapPlusSign.SetActive(false);

			// The zoom-back returns to this position.
			currentPosition = gameObject.transform.position;
			inMapMode = true;
			mapOut = true;
		}
		else
		{
			inMapMode = false;
			mapZooming = true;
			StartCoroutine("MapOut_Co");
		}
	}

	// delayed camera mode
	IEnumerator MapOut_Co()
	{
		yield return new WaitForSeconds(0.7f);
		mapOut = false;

		// just in case we were mid swipe when we entered mode
		HUDManager.Instance.ShowJoystick();
		GameManager.Instance.GameState = GameManager.State.Play;
		Player.Instance.GetComponent<Rigidbody>().isKinematic = false;
		Player.Instance.LoadVelocity();

		// show finish marker again
		mapPlusSign.SetActive(true);
	}

	// disables camera z zooming
	public void ToggleCloseUp()
	{
		if(closeUpEnabled)
		{
			closeUpEnabled = false;
			togglingCloseUp = true;
			// cameraZ is currently halved, so doubling it restores full depth. Half the time comes
			// back unchanged, because CameraShift doubles it: 2 → 1 → 2.
			CameraShift(cameraZ * 2f, cameraShiftTime / 2f);
			StartCoroutine("TogglingCloseUp_CO");
		}
		else
		{
			closeUpEnabled = true;
			togglingCloseUp = true;
			// CameraShift halves cameraZ now that closeUpEnabled is true.
			CameraShift(cameraZ, cameraShiftTime / 2f);
			StartCoroutine("TogglingCloseUp_CO");
		}
	}

	IEnumerator TogglingCloseUp_CO()
	{
		// default 1s
		yield return new WaitForSeconds(cameraShiftTime / 2f);
		togglingCloseUp = false;
	}
}
