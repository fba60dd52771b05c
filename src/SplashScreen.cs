/*
 * Runs the opening splash and menu. Start fades the logo in for 4.5 seconds and then fades it out.
 * When the screen turns black for the first time, Update hides the logo and calls OldStart.
 * OldStart shows the load buttons if a save exists, plays music, fades in and shows the play
 * button after 3 seconds. Starting a new game deletes the save and plays a timed intro story.
 * Update loads DEMO_A0 at black whenever newGame is false after the logo.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;

public class SplashScreen : MonoBehaviour {

    public GameObject playButton;

    public Image splashScreenFader;
    public GameObject splashScreen;
    public GameObject logoScreen;
    bool fadingOut;
    bool fadingIn;
    bool newGame;
    public Text introText;
    public GameObject sorryText;
    public GameObject loadGameButton;
    public GameObject loadGameButtonIMG;
    public GameObject skipButtonGRP;
    bool logoHasFinished;

    public GameObject overwrite_grp;
    public AudioSource LevelMusic; 
    public AudioSource IntroStoryMusic;

    /// <summary>
    /// Stays true until OldStart finds a save file. It decides whether NewGamePressed asks before
    /// overwriting.
    /// </summary>
    bool brandNewGame = true;
    void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StartCoroutine("NewStart_Co");
	}


    IEnumerator NewStart_Co() {
        fadingIn = true;
        yield return new WaitForSeconds(4.5f);
        fadingIn = false;
        fadingOut = true;
    }

    void OldStart() {
      
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat")) {
            loadGameButton.SetActive(true);
            loadGameButtonIMG.SetActive(true);
            brandNewGame = false;
        }
            LevelMusic.Play();

   
        fadingIn = true;

        StartCoroutine("StartGame_CO");
    }

	void Update () {
        if (fadingOut) {
            splashScreenFader.color = Color.Lerp(splashScreenFader.color, Color.black, 1.5f * Time.deltaTime);
           
            // Lerp toward black never arrives exactly, so 0.97 alpha counts as black.
            if (splashScreenFader.color.a >= .97f) {
                // newGame is true during the intro story, so its fade-outs do not load the level.
                if (!newGame && logoHasFinished) {
                    Application.LoadLevel("DEMO_A0");
                }

                // The first black frame ends the logo. It snaps to black so OldStart's fade-in
                // starts from full black.
                if (!logoHasFinished) {
                    fadingOut = false;
                    splashScreenFader.color = Color.black;
                    logoHasFinished = true;

                    logoScreen.SetActive(false);
                    OldStart();
                }
            }
        }

        if (fadingIn) {
            splashScreenFader.color = Color.Lerp(splashScreenFader.color, Color.clear, 1.5f * Time.deltaTime);
        }
	}

    IEnumerator StartGame_CO() {

        yield return new WaitForSeconds(3f);
      
        fadingIn = false;
        playButton.SetActive(true);
    }


    /// <summary>
    /// newGame stays false, so reaching black loads DEMO_A0.
    /// </summary>
    public void LoadGamePressed() {
        fadingOut = true;
        playButton.SetActive(false);
        StartCoroutine("FadeMusic_Coroutine");

    }


    /// <summary>
    /// With an existing save the overwrite prompt appears instead. NoPressed brings the play button
    /// back.
    /// </summary>
    public void NewGamePressed(){
        if (brandNewGame) {
            YesPressed();
            playButton.SetActive(false);
        }
        else {
            overwrite_grp.SetActive(true);
            playButton.SetActive(false);
        }
    }

    public void NoPressed() {
        overwrite_grp.SetActive(false);
        playButton.SetActive(true);
    }

    /// <summary>
    /// Setting newGame keeps the story's fade-outs from loading the level until it ends.
    /// </summary>
    public void YesPressed() {
        newGame = true;
        overwrite_grp.SetActive(false);
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat")) {
            File.Delete(Application.persistentDataPath + "/playerInfo.dat");
        }
        StartCoroutine("FadeMusic_Coroutine");
        StartCoroutine("StartIntro_Co");
    }

    /// <summary>
    /// Clearing newGame lets the fade-out that starts here load DEMO_A0.
    /// </summary>
    public void SkipButtonPressed() {
        // The story stops here, so it cannot turn the fade back or show its later steps.
        StopCoroutine("StartIntro_Co");
        skipButtonGRP.SetActive(false);
        fadingOut = true;
        fadingIn = false;
        IntroStoryMusic.Stop();

        newGame = false;
    }

    /// <summary>
    /// Alternates fade-outs and fade-ins around each text change, running about 25 seconds in
    /// total.
    /// </summary>
    IEnumerator StartIntro_Co() {
        fadingOut = true;
        yield return new WaitForSeconds(2f);
        IntroStoryMusic.Play();
        yield return new WaitForSeconds(2f);
        splashScreen.SetActive(false);
        skipButtonGRP.SetActive(true);
        fadingOut = false;
        fadingIn = true;
        yield return new WaitForSeconds(3f);
        fadingOut = true;
        fadingIn = false;
        yield return new WaitForSeconds(4f);
        introText.text = "ABOUT A GOOSE WHO LEARNED TO CONTROL GRAVITY";
        fadingOut = false;
        fadingIn = true;
        yield return new WaitForSeconds(3f);
        fadingOut = true;
        fadingIn = false;
        yield return new WaitForSeconds(4f);
        introText.text = "BUT IT WASN'T AVAILABLE AT THIS TIME";
        fadingOut = false;
        fadingIn = true;
        yield return new WaitForSeconds(4f);
        sorryText.SetActive(true);
        yield return new WaitForSeconds(3f);
        // With newGame cleared below, this final fade-out ends in the level load.
        fadingOut = true;
        fadingIn = false;

        //need to revert values
        skipButtonGRP.SetActive(false);
        IntroStoryMusic.Stop();
        newGame = false;
    }

    IEnumerator FadeMusic_Coroutine(){
		
		while(LevelMusic.volume > .01f) {
			// Dividing by 1.25 slows the fade. At 60 fps each frame removes about 1.3% of the
			// volume, until it drops under 0.01 and is zeroed.
			LevelMusic.volume = Mathf.Lerp(LevelMusic.volume, 0f, Time.deltaTime / 1.25f);
			yield return null;
		}
		
		LevelMusic.volume = 0f;
		
	}//end coroutine
	

}//end class
