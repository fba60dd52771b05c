/*
 * Runs a gas vent whose trigger and particles cycle on and off, and hides BackgroundGO for a set
 * time while the player is gassed. Start begins the cycle after a random delay, and TriggerOff and
 * TriggerOn then keep starting each other. Entering the trigger gasses the player and starts a
 * timer coroutine. Pausing stops that coroutine, and Pause_Co restarts it with the time that is
 * left.
 */
using UnityEngine;
using System.Collections;

public class CrazyGas : MonoBehaviour {
	
	public GameObject BackgroundGO;
	public Collider trigger;
	public ParticleSystem particles;

	public AudioSource audio_gasOn;

	/// <summary>
	/// Seconds the player stays gassed; remainingTime counts down from this value only while gassed
	/// is true.
	/// </summary>
	public float time = 10f;

	private bool gassed;
	private float remainingTime;

	void Start () {
		StartCoroutine("GasDelay_Coroutine");
		
		remainingTime = time;
	}
	
	void Update () {
		// Clearing gassed here stops the countdown, and Pause_Co later resumes from remainingTime.
		// For example, with time 10, pausing after about 4 seconds resumes with about 6.
		if(GameManager.Instance.GameState == GameManager.State.Pause && gassed) {
			gassed = false;
			StopCoroutine("ResetBackground_Coroutine");
			StartCoroutine("Pause_Co");
		}
	
		if(gassed) {
			remainingTime -= Time.deltaTime;
		}
	}

	void OnTriggerEnter(Collider collider) {

		if(!gassed && !Player.Instance.gassed) {
			if(!Player.Instance.purpleGasEnabled) {
				if(collider.gameObject.layer == LayerMask.NameToLayer("Player")) {
					gassed = true;
					remainingTime = time;
					Player.Instance.Gassed();
					BackgroundGO.SetActive(false);
					SocialManager.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_GASSED");

					StartCoroutine("ResetBackground_Coroutine", time);
				}
			}
		}

	}

	IEnumerator ResetBackground_Coroutine(float newTime) {
		yield return new WaitForSeconds(newTime);
		
		if(GameManager.Instance.GameState != GameManager.State.Pause) {
			gassed = false;
			Player.Instance.Ungassed();
			BackgroundGO.SetActive(true);
			
			// The background colour is set from the current gravity state: red for Negative, blue
			// for Positive and yellow otherwise.
			if(GravityManager.Instance.state == GravityManager.State.Negative) {
				Background.Instance.Red();
			} else if(GravityManager.Instance.state == GravityManager.State.Positive) {
				Background.Instance.Blue();
			} else {
				Background.Instance.Yellow();
			}
		}
	}

	IEnumerator Pause_Co() {
		
		while(GameManager.Instance.GameState == GameManager.State.Pause) {
			yield return new WaitForFixedUpdate();
		}
		
		gassed = true;
		StartCoroutine("ResetBackground_Coroutine", remainingTime);
		
	}

	IEnumerator GasDelay_Coroutine() {
		
		float delayTime = Random.Range(0.1f, 1f);
		
		yield return new WaitForSeconds(delayTime);
		
		StartCoroutine("TriggerOff_Coroutine");
	}
	
	IEnumerator TriggerOn_Coroutine() {
		particles.Play();
		
		yield return new WaitForSeconds(0.5f);

		audio_gasOn.Play();
		trigger.enabled = true;

		yield return new WaitForSeconds(1.88f);
		
		StartCoroutine("TriggerOff_Coroutine");
	}
	
	IEnumerator TriggerOff_Coroutine() {
		particles.Stop();
		
		yield return new WaitForSeconds(0.5f);
		trigger.enabled = false;
		
		yield return new WaitForSeconds(2.08f);
		StartCoroutine("TriggerOn_Coroutine");
	}
}
