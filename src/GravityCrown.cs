/*
 * Textures a crown renderer to show the gravity colour, and other code reaches it through
 * Instance. SetPurple shows purple for one second, after which the coroutine sets the texture that
 * matches GravityManager's current state rather than the one it replaced.
 */
using UnityEngine;
using System.Collections;

public class GravityCrown : MonoBehaviour {
	public Texture redCrown;
	public Texture blueCrown;
	public Texture yellowCrown;
	public Texture purpleCrown;

	bool purpleOn = false;

	Renderer MyRenderer;

	public static GravityCrown Instance { get; private set; }
	void Awake() {
		Instance = this;
		MyRenderer = GetComponent<Renderer>();
	}

	// Use this for initialization
	void Start () {
		// The crown starts red whatever the gravity state is.
		MyRenderer.material.SetTexture ("_MainTex", redCrown);
	}
	
	public void SetRed() {
		MyRenderer.material.SetTexture ("_MainTex", redCrown);
	}

	public void SetBlue() {
		MyRenderer.material.SetTexture ("_MainTex", blueCrown);
	}

	public void SetYellow() {
		MyRenderer.material.SetTexture ("_MainTex", yellowCrown);
	}

	public void SetPurple() {
		// purpleOn makes further calls do nothing while a purple flash is running, so a second
		// coroutine never starts alongside the first.
		if(!purpleOn) {
			purpleOn = true;
			Texture oldTexture = MyRenderer.material.mainTexture;
			MyRenderer.material.SetTexture ("_MainTex", purpleCrown);
			StartCoroutine(Purple_Coroutine(oldTexture));
		}
	}

	IEnumerator Purple_Coroutine(Texture oldTexture) {
		yield return new WaitForSeconds(1f);
		if(GravityManager.Instance.state == GravityManager.State.Negative) {
			MyRenderer.material.SetTexture ("_MainTex", redCrown);
		} else if(GravityManager.Instance.state == GravityManager.State.Positive) {
			MyRenderer.material.SetTexture ("_MainTex", blueCrown);
		} else if(GravityManager.Instance.state == GravityManager.State.Zero) {
			MyRenderer.material.SetTexture ("_MainTex", yellowCrown);
		}
		purpleOn = false;
	}
}
