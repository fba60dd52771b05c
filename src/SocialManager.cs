/*
 * Reports achievements and leaderboard scores to Google Play Games. Start copies the login state
 * from LogInManager once. Each reporting method returns early when the player is not logged in or
 * cheats were used.
 */
using UnityEngine;
using GooglePlayGames;


public class SocialManager : MonoBehaviour {

    public static SocialManager Instance { get; private set; }
    public bool loggedIn;


	void Awake () {
		Instance = this;
		PlayGamesPlatform.Activate();
	
	}

	void Start(){
		
		if (LogInManager.Instance.loggedIn) {
			loggedIn = true;
			// Adds one step to this achievement on each start while logged in.
			IncrementAchievement("YOUR_ACHIEVEMENT_ID_PLAYED_THE_WHOLE_THING");
		}
	}
	
	public void UnlockAchievement(string name) {
		if (!loggedIn || CheatsManager.Instance.cheatsUsed) {
			return;
		} else {
			Social.ReportProgress(name, 100, (bool success) => {});
		}
	}
		
	public void IncrementAchievement(string name) {
		if (!loggedIn || CheatsManager.Instance.cheatsUsed) {
			return;
		} else {
			PlayGamesPlatform.Instance.IncrementAchievement(name, 1, (bool success) => {
				});
			}
	}//end function

	
	public void AddLeaderboardScore(float score, string name) {
		if (!loggedIn || CheatsManager.Instance.cheatsUsed) {
			return;
		} else {
			// The cast truncates, so a score of 12.9 is reported as 12.
			int myScore = (int)score;
			Social.ReportScore(myScore, name, (bool success) => {});
		}
		
		// This is reached only after a report. It opens the leaderboard UI for every board except
		// the apples board.
		if (name != "YOUR_LEADERBOARD_ID_MOST_APPLES") {
			PlayGamesPlatform.Instance.ShowLeaderboardUI(name);
		}
	}//end function
	
	public void AddLeaderboardTime (float time, string name) {
		if (!loggedIn || CheatsManager.Instance.cheatsUsed) {
			return;
		} else {
			// For example, 12.3456 seconds gives 12345.6, which is reported as 12345.
			int myTime  = (int)(time * 1000); //the leaderboard expects milliseconds, so we multiply by 1000
			Social.ReportScore(myTime, name, (bool success) => {});
		}
	}	
}
