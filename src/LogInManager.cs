using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Activates Play Games and records whether sign-in succeeded; SocialManager reads loggedIn in its
/// Start.
/// </summary>
public class LogInManager : MonoBehaviour {
	
	public static LogInManager Instance {get; private set;}
	
	public bool loggedIn;
	
	//awake function
	void Awake() {
		Instance = this;
		PlayGamesPlatform.Activate();
	}//end function
	
	//delegate function
	void Start() {
		// The callback may arrive later; loggedIn stays false on failure.
		Social.localUser.Authenticate((bool success) => {
		if (success) {
			loggedIn = true;
			}
		});
	}//end function
}//end class
