/*
 * Runs a help panel tied to a trigger zone. Entering the zone shows a question mark and the info
 * button, and while the button's canShowHelp flag is on, Update places the panel by the camera and
 * sets the game state to Info. Dropping the flag or leaving the zone hides the panel and returns
 * to Play. With showAutomatically set on a first play, entering opens the panel at once and
 * freezes the player.
 */
using UnityEngine;
using System.Collections;

public class InfoPage : MonoBehaviour {
    public static InfoPage Instance { get; private set; }
    public GameObject questionMark;
    public GameObject infoScreen;
    public bool help;
    /// <summary>
    /// Set 0.1 s after the panel opens. Until then, the opening block in Update can run again each
    /// frame.
    /// </summary>
    public bool showHelp;
    public bool showAutomatically;
    public bool upsideDown;

	// Use this for initialization
	void Start () {
        Instance = this;
        if(!GameManager.Instance.firstPlay) {
            showAutomatically = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (Info_BUTTON.Instance.canShowHelp && help && !showHelp) {
            Vector3 panelPosition = Vector3.zero;
            if (upsideDown)
                panelPosition = this.gameObject.transform.position + new Vector3(0, -0.84f, 0);
            else
                panelPosition = this.gameObject.transform.position + new Vector3(0, .3f, 0);
            // The panel keeps the trigger's height offset (0.3 up, or 0.84 down when upsideDown).
            // It takes the camera's x and sits 11 units past the camera on z.
            panelPosition.z = GameCamera.Instance.transform.position.z + 11;
            panelPosition.x = GameCamera.Instance.transform.position.x;
            infoScreen.gameObject.transform.position = panelPosition;
            infoScreen.gameObject.SetActive(true);
            questionMark.gameObject.SetActive(false);
            GameManager.Instance.GameState = GameManager.State.Info;
            StartCoroutine("Help_Coroutine");
        }
        if(showHelp && !Info_BUTTON.Instance.canShowHelp) {
            // Unfreezes the player only when the state is not already Play, which undoes the
            // kinematic freeze from the automatic opening.
            if(GameManager.Instance.GameState != GameManager.State.Play) {
                Player.Instance.GetComponent<Rigidbody>().isKinematic = false;
                GameManager.Instance.GameState = GameManager.State.Play;
            }
            infoScreen.gameObject.SetActive(false);
            questionMark.gameObject.SetActive(true);
            showHelp = false;
            if (showAutomatically)
                showAutomatically = false;
        }

        // On death the panel is hidden, but showHelp stays set, so the closing block still runs
        // once the flag drops.
        if(Player.Instance.state == Player.State.Death && showHelp) {
            infoScreen.gameObject.SetActive(false);
        }
	}

    IEnumerator Help_Coroutine() {
        yield return new WaitForSeconds(.1f);
        showHelp = true;
    }

    void OnTriggerEnter(Collider collision) {

        if (collision.gameObject.layer == LayerMask.NameToLayer("Player") && !help) {
            questionMark.gameObject.SetActive(true);
            help = true;
            Info_BUTTON.Instance.showButton();
            if (showAutomatically) {
                // Freezes the player with no state while the automatic panel is open. helpActive
                // also raises canShowHelp, so Update treats the panel as open.
                Player.Instance.GetComponent<Rigidbody>().isKinematic = true;
                Player.Instance.state = Player.State.None;
                Player.Instance.GetComponent<Rigidbody>().sleepThreshold = 0;
                Info_BUTTON.Instance.helpActive();
                Vector3 panelPosition = Vector3.zero;
                if (upsideDown)
                    panelPosition = this.gameObject.transform.position + new Vector3(0, -0.84f, 0);
                else
                    panelPosition = this.gameObject.transform.position + new Vector3(0, .3f, 0);
                panelPosition.z = GameCamera.Instance.transform.position.z + 11;
                panelPosition.x = GameCamera.Instance.transform.position.x;
                infoScreen.gameObject.transform.position = panelPosition;
                infoScreen.gameObject.SetActive(true);
                questionMark.gameObject.SetActive(false);
                GameManager.Instance.GameState = GameManager.State.Info;
                StartCoroutine("Help_Coroutine");
            }
        }
    }

    void OnTriggerExit(Collider collision) {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
            questionMark.gameObject.SetActive(false);
            help = false;
            Info_BUTTON.Instance.hideButton();
            if (showHelp) {
                GameManager.Instance.GameState = GameManager.State.Play;
                infoScreen.gameObject.SetActive(false);
                showHelp = false;
            }
            if (showAutomatically) {
                showAutomatically = false;
            }
            // Clears the flag so Update does not reopen the panel when the player comes back into
            // the zone.
            if (Info_BUTTON.Instance.canShowHelp) {
                Info_BUTTON.Instance.canShowHelp = false;
            }
        }
    }
}
