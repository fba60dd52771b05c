/*
 * Fills score and time labels from GameManager, for one level or, when associatedLevel is 0, for
 * the overall totals. The totals path also posts the score to a leaderboard, and the time once
 * maxLevel reaches 5. Nothing is filled for levels at or above maxLevel.
 */
using UnityEngine;

public class LevelScore : MonoBehaviour
{
	int currentScore;
	int currentTime;

	public int associatedLevel;		// 0 is the total score, aka title screen

	// references to the text
	public TextMesh score;

	public TextMesh timeMinutes;
	public TextMesh timeSeconds;

	// for total time
	public TextMesh timeHours;

	void Start()
	{
		// Skipped levels keep whatever text their labels were authored with.
		if(associatedLevel < GameManager.Instance.maxLevel)
		{
			UpdateScore();
			UpdateTime();
		}
	}

	void UpdateScore()
	{
		// total score is stored as 0
		if(associatedLevel > 0)
		{
			// associatedLevel is used directly as the index into levelScores.
			currentScore = GameManager.Instance.levelScores[associatedLevel];
		}
		else
		{
			currentScore = GameManager.Instance.totalScore;
			// The total score is posted each time a level-0 display starts.
			SocialManager.Instance.AddLeaderboardScore(currentScore, "SCORE_LEADERBOARD_ID_PLACEHOLDER");
		}
		// update score
		score.text = currentScore.ToString();
	}

	void UpdateTime()
	{
		if(associatedLevel > 0)
		{
			currentTime = GameManager.Instance.levelTimes[associatedLevel];
			// Times are whole seconds: 125 gives 2 minutes and 5 seconds, shown as 02 and 05.
			int currentMinutes = currentTime / 60;
			int currentSeconds = currentTime % 60;
			
			if(currentMinutes < 10)
			{
				timeMinutes.text = "0" + currentMinutes.ToString();
			}
			else
			{
				timeMinutes.text = currentMinutes.ToString();
			}
			if(currentSeconds < 10)
			{
				timeSeconds.text = "0" + currentSeconds.ToString();
			}
			else
			{
				timeSeconds.text = currentSeconds.ToString();
			}
		}
		else
		{
			currentTime = GameManager.Instance.totalTime;

			int currentHours = 0;
			// For totals under an hour these values are final and the hours label shows 00.
			int currentMinutes = currentTime / 60;
			int currentSeconds = currentTime % 60;
			
			// cecks if hours is needed
			if(currentTime >= 3600)
			{
				// Example: 3725 gives 1 hour, 3725 - 3600 = 125 so 2 minutes, and 3725 % 60 = 5
				// seconds, shown as 01, 02, 05.
				currentHours = (currentTime / 3600);	// rounds down 
				int temp = (currentTime - (currentHours * 3600));
				currentMinutes = temp / 60;								// rounds down
				currentSeconds = (currentTime % 60);
			}
			
			if(currentHours < 10)
			{
				timeHours.text = "0" + currentHours.ToString();
			}
			else
			{
				timeHours.text = currentHours.ToString();
			}
			if(currentMinutes < 10)
			{
				timeMinutes.text = "0" + currentMinutes.ToString();
			}
			else
			{
				timeMinutes.text = currentMinutes.ToString();
			}
			if(currentSeconds < 10)
			{
				timeSeconds.text = "0" + currentSeconds.ToString();
			}
			else
			{
				timeSeconds.text = currentSeconds.ToString();
			}

			// only post time once we unlock level5? only after step 5 and then step 3
			if(associatedLevel == 0 && GameManager.Instance.maxLevel >= 5)
			{
				// associatedLevel is always 0 in this branch, so only maxLevel decides whether the
				// total time is posted.
				SocialManager.Instance.AddLeaderboardTime(currentTime, "TIME_LEADERBOARD_ID_PLACEHOLDER");
			}
		}
	}
}
