using UnityEngine;

/// <summary>
/// Joins the cheat screen's buttons to the cheats of Player and GravityManager. Any toggle marks
/// the level as cheated; DisableCheats turns every cheat off again.
/// </summary>
public class CheatsManager : MonoBehaviour {

	public static CheatsManager Instance {get; private set;}

	public bool cheatsUsed;

	void Awake() {
		Instance = this;
	}

	public void ToggleInvincibility() {
		SetCheating();
		Player.Instance.ToggleInvincibility();
	}

	public void TogglePurpleGas() {
		SetCheating();
		Player.Instance.TogglePurpleGas();
	}

	public void ToggleSuperSpeed() {
		SetCheating();
		Player.Instance.ToggleSuperSpeed();
	}

	public void ToggleFreePlay() {
		SetCheating();
		GravityManager.Instance.ToggleFreePlay();
	}

	void SetCheating() {
		cheatsUsed = true;
		GameManager.Instance.SetCheating();
	}

	public void DisableCheats() {
		if (Player.Instance.invinvibilityEnabled) {
			Player.Instance.ToggleInvincibility();
		}
		if (Player.Instance.purpleGasEnabled) {
			Player.Instance.TogglePurpleGas();
		}
		if (Player.Instance.superSpeedEnabled) {
			Player.Instance.ToggleSuperSpeed();
		}
		if (GravityManager.Instance.freePlayEnabled) {
			GravityManager.Instance.ToggleFreePlay();
		}
		cheatsUsed = false;
	}
}
