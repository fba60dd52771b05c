/*
 * Swaps the texture on this object's renderer to match a health fraction, showing a hit texture
 * and animation first when damage is reported. Other code reaches it through the static Instance
 * set in Awake.
 */
using UnityEngine;
using System.Collections;

public class HealthIcon : MonoBehaviour {
    public static HealthIcon Instance { get; private set; }
    public Texture healthIdle;
    public Texture healthHit;
    public Texture healthHalf;
    public Texture healthWarning;
    public Texture healthDeath;
    public Animation IconHit;
    Renderer MyRenderer;

	// Use this for initialization
	void Awake () {
        Instance = this;
        MyRenderer = GetComponent<Renderer>();
	}
	
    void Start() {
        MyRenderer.material.SetTexture("_MainTex", healthIdle);
    }

    /// <summary>
    /// Shows the hit texture at once. After half a second the coroutine picks a band: 0.7 and up is
    /// idle, 0.35 up to 0.7 is half, above 0 is warning, and 0 or less is death. For example, 0.5
    /// gives healthHalf.
    /// </summary>
    public void IconAnim(float health) {
        MyRenderer.material.SetTexture("_MainTex", healthHit);
        StartCoroutine(Anim_Coroutine(health));
    }

    IEnumerator Anim_Coroutine(float health) {
        IconHit.Play();
        yield return new WaitForSeconds(0.5f);
        // The band swap is skipped if the player died during the wait, so the current texture
        // stays.
        if (Player.Instance.state != Player.State.Death) {
            if (health >= .7f) {
                MyRenderer.material.SetTexture("_MainTex", healthIdle);
            }
            if (health < .7f && health >= .35f) {
                MyRenderer.material.SetTexture("_MainTex", healthHalf);
            }
            if (health < .35f && health > 0) {
                MyRenderer.material.SetTexture("_MainTex", healthWarning);
            }
            if (health <= 0) {
                MyRenderer.material.SetTexture("_MainTex", healthDeath);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Uses the same bands as the hit path but has no case for 0 or less, so a value of 0 leaves
    /// the current texture in place.
    /// </summary>
    public void GainHealth(float health) {
        if (health >= .7f) {
            MyRenderer.material.SetTexture("_MainTex", healthIdle);
        }
        if (health < .7f && health >= .35f) {
            MyRenderer.material.SetTexture("_MainTex", healthHalf);
        }
        if (health < .35f && health > 0) {
            MyRenderer.material.SetTexture("_MainTex", healthWarning);
        }
    }

    public void Reset() {
        MyRenderer.material.SetTexture("_MainTex", healthIdle);
    }

    public void Dead() {
        MyRenderer.material.SetTexture("_MainTex", healthDeath);
    }
}
