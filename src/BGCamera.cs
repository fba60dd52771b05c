using UnityEngine;
using System.Collections;

/// <summary>
/// Background camera that follows the player like the game camera. It adds an arrow-key offset, a
/// timed Z shift and the finish zoom-out. It does nothing in the Main state.
/// </summary>
public class BGCamera : MonoBehaviour
{
	// singleton pattern
	public static BGCamera Instance { get; private set; }
	
	public float tweenTime;
	public float maxDistance = 1.0f;

	private bool manual;		// used to sync with point game camera manager

	// dynamic camera Z transition
	private bool cameraShift; 
	private float cameraShiftTime; 
	private float cameraZ = -15.0f;

	// controls when to zoom out camera when egg finishes level
	public bool cameraFinish;
	
	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// update camera movement if we are playing
		if (GameManager.Instance.GameState != GameManager.State.Main)
		{
			// move camera to player position (copy of game camera update)
			if (GameManager.Instance.GameState != GameManager.State.Finish)
			{
				if (!manual)
				{
					// Each held arrow key adds 2 units along the camera's own right or up axis,
					// and opposite keys cancel. Left plus Up with maxDistance 1 gives (-2, 2).
					Vector3 overflow = Vector3.zero;
					
					if (Input.GetKey(KeyCode.LeftArrow))
					{
						overflow += transform.right * -2;
					}
					if (Input.GetKey(KeyCode.RightArrow))
					{
						overflow += transform.right * 2;
					}
					if (Input.GetKey(KeyCode.UpArrow))
					{
						overflow += transform.up * 2;
					}
					if (Input.GetKey(KeyCode.DownArrow))
					{
						overflow += transform.up * -2;
					}
					
					// normalise overflow
					overflow *= maxDistance;
					
					// what to tween to on a 2nd level
					Vector3 pos = Player.Instance.transform.position;
					// Keeps the camera's own depth, so following moves only in x and y.
					pos.z = transform.position.z;
					iTween.MoveUpdate(
						gameObject,
						iTween.Hash(
						"position", pos + overflow,
						"time", tweenTime / 1.5f));
				}
			}

			// dynamic Z
			if (cameraShift)
			{
				// tween camera to player position + z shift
				Vector3 pos = Player.Instance.transform.position;
				pos.z = cameraZ;
				
				// Unlike the follow target, this target carries its own depth, cameraZ.
				iTween.MoveUpdate(
					gameObject,
					iTween.Hash(
					"position", pos,
					"time", cameraShiftTime));
			}
		
			// camera move after level finish
			if (cameraFinish)
			{
				// A fixed offset from the finish gate: 8 right, 3.5 up and 30 toward the viewer.
				Vector3 newPos = FinishGate.Instance.transform.position + new Vector3(8f, 3.5f, -30f);
				iTween.MoveUpdate(
						gameObject,
						iTween.Hash(
						"position", newPos,
						"time", cameraShiftTime));
			}
		}
	}

	// moves camera to a specific place
	public void SetPosition(Vector3 position)
	{
		// Jumps at once with no tween and keeps the current depth.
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
		cameraZ = newCameraZ;
		// The shift lasts twice the requested time. A time of 1 gives a 2 s tween and a 2 s timer.
		cameraShiftTime = time * 2.0f;
		cameraShift = true;
		// An earlier timer is stopped, so it cannot clear cameraShift partway through this shift.
		StopCoroutine("CameraShift_Coroutine");
		StartCoroutine("CameraShift_Coroutine", cameraShiftTime);
	}

	// for dynamic Z shift
	IEnumerator CameraShift_Coroutine(float time)
	{
		yield return new WaitForSeconds(time);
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
}
