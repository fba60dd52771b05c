/*
 * Lights or dims a panel to match GravityManager's state and level, which Update polls every
 * frame. The first block sees the configured condition become true, sends onMessage, brightens the
 * matching renderer and sets setOn. The second block runs in the same frame and undoes all three
 * once the condition no longer holds. setOn keeps each message from repeating every frame, and the
 * visibility callbacks stop polling while the panel is off screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColourPanel : MonoBehaviour {

	public Message onMessage;
	public Message offMessage;
	
	public Type type;
	/// <summary>
	/// True while the panel is lit; a message is sent only when this value flips.
	/// </summary>
	public bool setOn;
	
	public Texture bright;
	public Texture dim;

	public Renderer BG;
	public Renderer OR;
	public Renderer GYO;
	public Renderer R;
	public Renderer O;

	public enum Type
	{
		Positive,
		Zero,
		Negative,
		Orange,
		Red,
		Green,
		Blue
	}

	[System.Serializable]
	public class ColourPanelType {
		public Type type;
		public GameObject panelObject;
	}

	public List<ColourPanelType> colourPanelTypes;
	
	/// <summary>
	/// Every type except Negative sends offMessage once at start.
	/// </summary>
	void Start () {
		if(type != Type.Negative) {
			Off();
		}
	}
	
	void Update () {
	
		if(!setOn) {
			// Orange lights for negative gravity with level in (-1.28, -1]; for example, -1.1
			// passes and -1.3 does not. Red needs a level under -1.72, so neither type lights
			// between those two bounds.
			if(type == Type.Orange && GravityManager.Instance.state == GravityManager.State.Negative
			&& GravityManager.Instance.level > -1.28 && GravityManager.Instance.level <= -1f) {
				On();
				O.material.SetTexture ("_MainTex", bright);
				setOn = true;
			}
			if(type == Type.Red && GravityManager.Instance.state == GravityManager.State.Negative
			&& GravityManager.Instance.level < -1.72) {
				On();
				R.material.SetTexture ("_MainTex", bright);
				setOn = true;
			}
			// Green mirrors Orange on the positive side and lights for a level in [1, 1.28).
			if(type == Type.Green && GravityManager.Instance.state == GravityManager.State.Positive
			&& GravityManager.Instance.level < 1.28 && GravityManager.Instance.level >= 1f) {
				On();
				setOn = true;
			}
			if(type == Type.Blue && GravityManager.Instance.state == GravityManager.State.Positive
			&& GravityManager.Instance.level > 1.72) {
				On();
				setOn = true;
			}
			if(type == Type.Positive && GravityManager.Instance.state == GravityManager.State.Positive) {
				setOn = true;
				On();
				BG.material.SetTexture ("_MainTex", bright);
			}
			if(type == Type.Negative && GravityManager.Instance.state == GravityManager.State.Negative) {
				setOn = true;
				On();
				OR.material.SetTexture ("_MainTex", bright);
			}
			if(type == Type.Zero && GravityManager.Instance.state == GravityManager.State.Zero) {
				setOn = true;
				On();
				GYO.material.SetTexture ("_MainTex", bright);
			}
		}
		
		if(setOn) {
			if(type == Type.Orange) {
				if(GravityManager.Instance.state == GravityManager.State.Negative) {
					// Orange stays lit until the level falls below -1.28 or gravity leaves
					// Negative, so a level rising above -1 does not dim it.
					if(GravityManager.Instance.level < -1.28) {
						Off();
						O.material.SetTexture ("_MainTex", dim);
						setOn = false;
					}
				} else {
					Off();
					O.material.SetTexture ("_MainTex", dim);
					setOn = false;
				}
			}
			if(type == Type.Red) {
				if(GravityManager.Instance.state == GravityManager.State.Negative ) {
					if(GravityManager.Instance.level > -1.72) {
						Off();
						R.material.SetTexture ("_MainTex", dim);
						setOn = false;
					}
				} else {
					Off();
					R.material.SetTexture ("_MainTex", dim);
					setOn = false;
				}
			}
			if(type == Type.Green) {
				if(GravityManager.Instance.state == GravityManager.State.Positive) {
					if(GravityManager.Instance.level > 1.28) {
						Off();
						setOn = false;
					}
				} else {
					Off();
					setOn = false;
				}
			}
			if(type == Type.Blue) {
				if(GravityManager.Instance.state == GravityManager.State.Positive) {
					if(GravityManager.Instance.level < 1.72) {
						Off();
						setOn = false;
					}
				} else {
					Off();
					setOn = false;
				}
			}
			if(type == Type.Positive && GravityManager.Instance.state != GravityManager.State.Positive) {
				Off();
				BG.material.SetTexture ("_MainTex", dim);
				setOn = false;
			}
			if(type == Type.Negative && GravityManager.Instance.state != GravityManager.State.Negative) {
				Off();
				OR.material.SetTexture ("_MainTex", dim);
				setOn = false;
			}
			if(type == Type.Zero && GravityManager.Instance.state != GravityManager.State.Zero) {
				Off();
				GYO.material.SetTexture ("_MainTex", dim);
				setOn = false;
			}
		}
	}

	/// <summary>
	/// Shows only the panelObject entries whose type matches; if none match, every entry is hidden.
	/// </summary>
	public void SetColourPanelType() {
		foreach(ColourPanelType ct in colourPanelTypes) {
			if(ct.type == type) {
				ct.panelObject.SetActive(true);
			} else {
				ct.panelObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Update does not run while the component is disabled, so changes made off screen are only
	/// handled once the panel is visible again.
	/// </summary>
	void OnBecameVisible() {
		enabled = true;
	}
	
	void OnBecameInvisible() {
		enabled = false;
	}

	void On() {
		onMessage.Send();
	}

	void Off() {
		offMessage.Send();
	}
}
