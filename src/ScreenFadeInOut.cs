/*
 * Drives a full-screen GUITexture fader that the HUD fade copies every frame. While sceneStarting
 * is set, Update fades to clear and then hides the fader. EndScene or LevelWarp enables it and
 * sets sceneEnding. Update then fades to black and, once nearly opaque, asks GameManager for a
 * level chosen from the flags those two methods set.
 */
using UnityEngine;

public class ScreenFadeInOut : MonoBehaviour {
    public static ScreenFadeInOut Instance { get; private set; }
	public GUITexture HUDFade;
	public bool sceneEnding;
	public bool nextLevel;
	public bool mainMenu;
	public int loadLevelNumber;
	public float fadeSpeed = 1.5f;
	public bool sceneStarting = true;

	GUITexture MyGUITexture;


	void Awake() {
		Instance = this;

	}


	void Start() {
		//fader
		MyGUITexture = GetComponent<GUITexture>();
		// Both textures are sized to twice the screen so they cover it wherever their inset
		// starts.
		MyGUITexture.pixelInset = new Rect(GameCamera.Instance.transform.position.x, GameCamera.Instance.transform.position.y - 1, Screen.width * 2, Screen.height * 2);
		HUDFade.pixelInset = new Rect(HUDManager.Instance.transform.position.x, HUDManager.Instance.transform.position.y, Screen.width * 2, Screen.height * 2);
		float myZ = 10;
		HUDFade.transform.position = new Vector3(HUDFade.transform.position.x, HUDFade.transform.position.y, myZ);

	}		
	
	// Update is called once per frame
	void Update() {
		
		HUDFade.color = MyGUITexture.color;

        if (sceneStarting) {
            StartScene();
        }
		
	//if we end the transition
		if (sceneEnding) {
			LoadingScreen.Instance.StartLoading();
			
			//fade alpha of black
			MyGUITexture.color = Color.Lerp(MyGUITexture.color, Color.black, fadeSpeed * Time.deltaTime);
			
            // The Lerp only closes part of the remaining gap each frame, about 2.5% at fadeSpeed
            // 1.5 and 60 fps. It never reaches black, so a threshold is needed.
            if (MyGUITexture.color.a >= .97f) {
				// A non-zero loadLevelNumber from LevelWarp takes precedence. Otherwise mainMenu
				// loads level 1, nextLevel advances, and neither reloads the current level.
				if (loadLevelNumber == 0) {
					if (!mainMenu) {
						if (nextLevel) {
							GameManager.Instance.NextLevel();
						} else {
							GameManager.Instance.ReloadLevel();	
						}
							
					} else {
						GameManager.Instance.LoadLevel(1);
					}
				} else {
                    GameManager.Instance.LoadLevel(loadLevelNumber);
				}
                
				// Snapping to black and clearing sceneEnding stops a second load request on the
				// next frame.
				MyGUITexture.color = Color.black;
				sceneEnding = false;
				mainMenu = false;
				GravityManager.Instance.Reset();
			}
		} 
	}//end function
	
	void FadeToClear() {
		MyGUITexture.color = Color.Lerp(MyGUITexture.color, Color.clear, fadeSpeed * Time.deltaTime);
	
	}//end function

   public void StartScene() {
		LoadingScreen.Instance.EndLoading();
		FadeToClear();
		
		// Same asymptote as the fade-out. Near-clear counts as done, and the fader is disabled so
		// it stops drawing.
		if (MyGUITexture.color.a <= .03f) {
			MyGUITexture.color = Color.clear;
			MyGUITexture.enabled = false;
			sceneStarting = false;
		}
	}//end function

   public void EndScene(int loadLevel) {
		MyGUITexture.enabled = true;
		// As in LevelWarp: a fade-in still running would hold this fade-out short of black.
		sceneStarting = false;
		
		// Code 0 sets mainMenu, 1 sets nextLevel, and any other value clears nextLevel so Update
		// reloads the level.
		if (loadLevel == 0) {
			mainMenu = true;
		} else if (loadLevel == 1) {
			nextLevel = true;
		} else {
			nextLevel = false;
		}
			
		
		sceneEnding = true;
	}//end function
	
	//warp levels for development pursposes using the menu
    public void LevelWarp(int levelNumber) {
		MyGUITexture.enabled = true;
		loadLevelNumber = levelNumber;
		
		sceneStarting = false;
		sceneEnding = true;
		LevelManager.Instance.FadeMusic();
	}
}//end class
