using System.Collections;
using UnityEngine;

/// <summary>
/// End-of-level trigger. The set flag picks the warp: level N loads scene N+1, and level5 loads 6
/// with stats for 0.
/// </summary>
public class LevelWarp : MonoBehaviour {
	public bool level1;
	public bool level2;
	public bool level3;
	public bool level4;
	public bool level5;

	bool isWarping;

	// tell the game manager this is beat, send to next level

	void OnTriggerEnter(Collider collider)
	{
		// Only the player ends the level; repeat triggers are blocked until WarpReset_Co clears the
		// flag after 10 s.
		if(!isWarping && collider.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			isWarping = true;
			// player roll
			Player.Instance.Roll();
			// remove movement capabilities
			GameManager.Instance.GameState = GameManager.State.Pause;
			// Kinematic, so the ball stays put while the screen fades.
			Player.Instance.GetComponent<Rigidbody>().isKinematic = true;

			// disable joystick
			HUDManager.Instance.HideJoystick();

			// player sleep threshold needs to be 0 and push away needs to be false since physics dont exist when the level loads
			Player.Instance.GetComponent<Rigidbody>().sleepThreshold = 0.0f;

			// disable the sliders
			CheatsManager.Instance.DisableCheats();
			
			// look ahead to the next level	load the level
			if(level1)
			{
				// More than one flag set would start several warps.
				ScreenFadeInOut.Instance.LevelWarp(2);
				GameManager.Instance.GetLevelStats(1);
			}
			if(level2)
			{
				ScreenFadeInOut.Instance.LevelWarp(3);
				GameManager.Instance.GetLevelStats(2);
			}
			if(level3)
			{
				ScreenFadeInOut.Instance.LevelWarp(4);
				GameManager.Instance.GetLevelStats(3);
			}
			if(level4)
			{
				ScreenFadeInOut.Instance.LevelWarp(5);
				GameManager.Instance.GetLevelStats(4);
			}
			if(level5)
			{
				ScreenFadeInOut.Instance.LevelWarp(6);
				GameManager.Instance.GetLevelStats(0);
			}

			// stop the foot noise
			if(Player.Instance.audio_footsteps.isPlaying)
			{
				Player.Instance.audio_footsteps.Stop();
			}

			// first play is over
			if(GameManager.Instance.firstPlay)
			{
				GameManager.Instance.firstPlay = false;
			}

			// have the time bar refresh
			HUDManager.Instance.timerBarUpdated = false;

			// failsafe
			StartCoroutine("WarpReset_Co");

		}
	}

	IEnumerator WarpReset_Co()
	{
		yield return new WaitForSeconds(10);
		isWarping = false;
	}
}
