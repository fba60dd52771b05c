/*
 * Toggles the help flag that InfoPage watches, drawing the button big while the flag is on and
 * small while it is off.
 */
using UnityEngine;
using System.Collections;

public class Info_BUTTON : MonoBehaviour {
    public static Info_BUTTON Instance { get; private set; }
    public GameObject infoButton;
    public bool canShowHelp;
    bool canTurnOff;
    float hitDelay = .2f;
    Vector3 bigScale = new Vector3(4, 4, 4);
    Vector3 littleScale = new Vector3(2, 2, 2);
    public AudioSource Info_on;

	// Use this for initialization
	void Awake () {
        Instance = this;
        infoButton.transform.localScale = littleScale;
	}

    /// <summary>
    /// Turning on plays a sound, counts an achievement and starts a 0.2 s delay. A later call turns
    /// the flag off only after that delay, so a quick double press does not cancel it.
    /// </summary>
    public void helpActive() {
        if(!canShowHelp) {
            canShowHelp = true;
            infoButton.transform.localScale = bigScale;
            Info_on.Play();
            SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_HELP");
            StartCoroutine(HitDelay_CO());
        }
        else if (canTurnOff) {
            canShowHelp = false;
            infoButton.transform.localScale = littleScale;
            canTurnOff = false;
        }
    }

    IEnumerator HitDelay_CO() {
        yield return new WaitForSeconds(hitDelay);
        canTurnOff = true;
    }

    public void showButton() {
        infoButton.SetActive(true);
    }

    /// <summary>
    /// Hiding shrinks a big button back to small but leaves canShowHelp as it is.
    /// </summary>
    public void hideButton() {
        infoButton.SetActive(false);
        if(infoButton.transform.localScale == bigScale)
            infoButton.transform.localScale = littleScale;
    }
}
