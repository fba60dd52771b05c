using UnityEngine;
using System.Collections;

/// <summary>
/// Per-level controller; it loads the shared "Main" scene additively unless a MenuManager already
/// exists, and tracks music, key, apples and par times.
/// </summary>
public class LevelManager : MonoBehaviour {

    public static LevelManager Instance {get; private set;}
	
	//music
	public AudioSource LevelMusic;
	
	//key values
	public bool levelHasKey;
	public KeyBox keyBox;
	
	//background grp
	public GameObject Background_grp;
	
	//apple count
	public int appleCount;
	
	//par times
	public float goldTime = 999;
	/// <summary>
	/// Par times default to 999 seconds so an unset level has thresholds any run beats.
	/// </summary>
	public float silverTime = 999;
	public float bronzeTime = 999;
	
	//awake function
	void Awake () {
		Instance = this;
		
		if (LevelMusic) {
			LevelMusic.volume = .5f;
		}
		
		// Started from Awake so the additive load of "Main" is requested before any Start runs.
		StartCoroutine(LoadMain());
		
	}//end function

	
	void Start() {
		
		// Start assumes LevelMusic is assigned, unlike Awake which checks it.
		if (!LevelMusic.isPlaying) {
			LevelMusic.Play();
		}
		
		if (GravityManager.Instance.rotationGuide) {
			GravityManager.Instance.rotationGuide.SetActive(false);
		}
		
		if (Player.Instance.purpleGasEnabled) {
			Background_grp.SetActive(false);
		}
		
		HUDManager.Instance.ShowJoystick();
		
	}//end function
	
	
	void Update() {
		
		// A destroyed Unity object compares as false, so this fires once when the key box is gone;
		// clearing levelHasKey stops repeat HUD calls.
		if (levelHasKey && !keyBox) {
			HUDManager.Instance.KeyDestroyed();
			levelHasKey = false;
		}
		
	}//end function
	
	public void StartLevel() {
		gameObject.BroadcastMessage("AddListener", SendMessageOptions.DontRequireReceiver);
	}//end function
	
	IEnumerator LoadMain () {
		
		//if there is already a menu manager loaded then that means we are playing in unity instead of an actual build. (because we have already loaded main into the hierarchy
		//so if there is a menu manager, we leave this coroutine so we don't load Main again
		if (MenuManager.Instance != null) {
			yield break;
		}
		
		//load the main level
		Application.LoadLevelAdditive("Main");
		
		//wait until the next frame for "Main" to load
		yield return null;
		
		// Only Loading moves to Play, so a state set elsewhere is left alone.
		if (GameManager.Instance.GameState == GameManager.State.Loading){
			GameManager.Instance.GameState = GameManager.State.Play;
		}
		
		GravityManager.Instance.state = GravityManager.State.Negative;
		//tell game manager we have loaded the scene and the HUD so we can carry on
		GameManager.Instance.SetLevel();
		GameManager.Instance.EndLoadLevel();
		
	}//end coroutine
	
	public void FadeMusic() {
		StartCoroutine("FadeMusic_Coroutine");
	}
	
	IEnumerator FadeMusic_Coroutine() {
		
		// Lerp by deltaTime only approaches zero, so the loop stops at 0.1 and snaps to silence.
		while(LevelMusic.volume > .1f) {
			LevelMusic.volume = Mathf.Lerp(LevelMusic.volume, 0f, Time.deltaTime);
			yield return null;
		}
		
		LevelMusic.volume = 0f;
		
	}//end coroutine
	
	public void AddApple() {
		appleCount++;
		// Uses >= so the bonus also triggers if the count passes 190, but only while
		// appleBonusUnlocked is false.
		if (appleCount >= 190 && !GameManager.Instance.appleBonusUnlocked) {
			GameManager.Instance.EnableBonusButton();
			StartCoroutine(HUDManager.Instance.AppleBonus_Co());	
		}
	}
}
