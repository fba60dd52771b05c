using UnityEngine;
using System.Collections;

public class BlockSpear : Block {
	
	public Animation animation;
	public BoxCollider spear;
	public ParticleSystem particles;
	public AudioSource spearOn;
	
	/// <summary>
	/// Starts on, so the first On() call does nothing until Off() has run.
	/// </summary>
	bool on = true;
	
	
	void OnTriggerEnter(Collider collision) {
		
		if (collision.gameObject.layer == LayerMask.NameToLayer("Player") && !Player.Instance.invinvibilityEnabled) {
			Player.Instance.Die();	
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_WATCH_OUT");
    	}
   	}//end function
	
	public void On() {
		if (!on) {
			spearOn.Play();
			animation.Play("Action");
			particles.Play();
			StartCoroutine("On_Coroutine");
			on = true;
		}
	}//end function

   	/// <summary>
   	/// The hitbox is enabled 0.2 s after the animation starts, giving the spear time to rise.
   	/// </summary>
   	IEnumerator On_Coroutine() {
		yield return new WaitForSeconds(.2f);
		spear.center = new Vector3(1f, 1.25f, 0f);
		spear.enabled = true;
	}//end coroutine	
	
	public void Off() {
		if (on) {
			// A rise still waiting to raise the hitbox is called off, or it would bring it back.
			StopCoroutine("On_Coroutine");
			animation.Play("End");
			StartCoroutine("Off_Coroutine");
			particles.Stop();
			on = false;
		}
	}

	IEnumerator Off_Coroutine() {
		// Six frames of 0.4 lower the centre by 2.4 units before the collider is disabled.
		for (int i = 0; i < 6; i++) {
			spear.center -= new Vector3(0f, .4f, 0);
			yield return null;
		}
		
		spear.enabled = false;
	}//end coroutine
}//end class
