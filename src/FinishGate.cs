/*
 * Ends a level the first time the player reaches the gate. It unlocks the level achievement, swaps
 * the level music for a finish tune chosen by the HUD's award state, resets gravity and camera
 * rotation, and calls Player.Finish. Scoring_Coroutine then computes bonuses from health, time,
 * deaths, award and coins, fills ScoringText and reveals the Scoring objects one by one. It then
 * posts achievements and leaderboard entries, saves stats and ends the scene. Awake fills the word
 * lists and scales the scoring group to the screen, and activated blocks re-entry until scoring
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinishGate : MonoBehaviour {
	
	public GameObject scoringBackdrop;
	public GameObject scoringGRP;
	private float tempScale = 0f;
	
	/// <summary>
	/// Set on the first player entry and cleared near the end of Scoring_Coroutine, so the sequence
	/// runs once per visit.
	/// </summary>
	private bool activated = false;

	public AudioSource finishMusic_Gold;
	public AudioSource finishMusic_Silver;
	public AudioSource finishMusic_Bronze;
	public AudioSource finishMusic_Broken;
	
	public List<GameObject> Scoring = new List<GameObject>();
	public List<TextMesh> ScoringText = new List<TextMesh>();
	
	private List<string> GoldWords = new List<string>();
	private List<string> SilverWords = new List<string>();
	private List<string> BronzeWords = new List<string>();
	private List<string> BrokenWords = new List<string>();

	public static FinishGate Instance { get; private set; }
	/// <summary>
	/// Instance refers to the most recently woken gate, and other code reaches it through this
	/// property.
	/// </summary>
	void Awake() {
		Instance = this;

		GoldWords.Add("SIZZLING!");
		GoldWords.Add("SCRUMPTIOUS!");
		GoldWords.Add("WONDERFUL!");
		GoldWords.Add("YUMMY!");
		GoldWords.Add("VICTORIOUS!");
		GoldWords.Add("UNSTOPPABLE!");
		GoldWords.Add("ENVIOUS");

		SilverWords.Add("BOOTYLICIOUS");
		SilverWords.Add("CELESTIAL");
		SilverWords.Add("DELICIOUS");
		SilverWords.Add("ENJOYABLE");
		SilverWords.Add("SOLID");
		SilverWords.Add("LOVELY");
		SilverWords.Add("MOTIVATING");

		BronzeWords.Add("CURIOUS");
		BronzeWords.Add("SKETCHY");
		BronzeWords.Add("SILLY");
		BronzeWords.Add("QUESTIONABLE");
		BronzeWords.Add("GRIZZLY");
		BronzeWords.Add("SUBPAR");
		BronzeWords.Add("FRUSTRATING");

		BrokenWords.Add("PUTRID.");
		BrokenWords.Add("AWFUL.");
		BrokenWords.Add("OFFENSIVE.");
		BrokenWords.Add("GRUESOME.");
		BrokenWords.Add("FECES.");
		BrokenWords.Add("USELESS.");
		BrokenWords.Add("THE WORST.");
		
		float sWidth = Screen.width;
		float sHeight = Screen.height;
		
		float ratio = 0f;
		float size = 0f;
		
		// size is the longer screen side in inches and ratio is long side over short side. For
		// example, 2048x1536 at 264 dpi gives a size of about 7.76 and a ratio of about 1.33.
		if(sWidth >= sHeight) {
			size = Screen.width / Screen.dpi;
			ratio = sWidth / sHeight;
		} else {
			size = Screen.height / Screen.dpi;
			ratio = sHeight / sWidth;
		}
		
		// Large, squarish screens shrink the group to 60 percent; all others scale by (width +
		// 2500) / 4420, so a width of 1920 gives exactly 1.0.
		if(size > 5f && ratio < 1.5f) {
			scoringGRP.transform.localScale *= 0.6f;
		} else {
			float multi = (Screen.width + 2500) / 4420f;
			Vector3 tempVec = (multi * scoringGRP.transform.localScale);
			scoringGRP.transform.localScale = tempVec;
		}
	}
	
	void OnTriggerEnter(Collider collision) {
		if(!activated && collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
			activated = true;

			// The achievement and leaderboard switches use currentLevel.number minus one; values
			// outside 1 to 4 match no case.
			switch(GameManager.Instance.currentLevel.number-1) {
			case 1:
				SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_LEVEL_1");
				break;
			case 2:
				SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_LEVEL_2");
				break;
			case 3:
				SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_LEVEL_3");
				break;
			case 4:
				SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_LEVEL_4");
				break;
			}

			GravityManager.Instance.Rotate(Vector3.zero);
			LevelManager.Instance.LevelMusic.Stop();
			if(HUDManager.Instance.awardState == HUDManager.AwardState.Gold) {
				finishMusic_Gold.Play();
			} else if(HUDManager.Instance.awardState == HUDManager.AwardState.Silver) {
				finishMusic_Silver.Play();
			} else if(HUDManager.Instance.awardState == HUDManager.AwardState.Bronze) {
				finishMusic_Bronze.Play();
			} else {
				finishMusic_Broken.Play();
			}
			GameCamera.Instance.SetRotation(Quaternion.identity);
			Player.Instance.Finish();
			
			StartCoroutine("Scoring_Coroutine");
		}
	}
	
	/// <summary>
	/// The 2-second wait comes before any scoring is shown; the backdrop then grows while the texts
	/// are filled in.
	/// </summary>
	IEnumerator Scoring_Coroutine() {
		yield return new WaitForSeconds(2f);
		
		StartCoroutine("ScoringBackdrop_Coroutine");
		
		HUDManager.Instance.HideJoystick();
		
		// The health bonus is (health + 1) * 5000, truncated; health 0.5 gives 7500 and full
		// health 1 gives 10000.
		float tempBonus = (Player.Instance.health + 1) * 5000;
		if(Player.Instance.health == 1f) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_FULL_HEALTH");
		} else if(Player.Instance.health <= 0.2f) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_LOW_HEALTH");
		}

		float healthBonus = (int)tempBonus;
		ScoringText[0].text = healthBonus.ToString();
		
		// The time bonus truncates 999 - roundedTime and then multiplies by 300; a roundedTime of
		// 120 gives 879 * 300 = 263700.
		float timeBonus = (int)(999 - HUDManager.Instance.roundedTime)*300;
		ScoringText[1].text = timeBonus.ToString();
		int newTime = (int)HUDManager.Instance.roundedTime;
		if(newTime == 666) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_TIME_666");
		}

		// The death bonus is 100000 / (deaths + 1); 0 deaths give 100000 and 1 death gives 50000.
		float deathBonus = 100000 / (HUDManager.Instance.deaths + 1);
		ScoringText[2].text = deathBonus.ToString();
		if(HUDManager.Instance.deaths == 0) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_NO_DEATHS");
		} else if(HUDManager.Instance.deaths >= 41) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MANY_DEATHS");
		}
		
		float eggBonus = 0f;
		string eggText = string.Empty;
		// The award state sets the egg bonus and label. SaveEggBonus receives 1 to 4, from gold to
		// broken, and is skipped when cheats were used.
		if(HUDManager.Instance.awardState == HUDManager.AwardState.Gold) {
			eggBonus = 50000f;
			eggText = "(Gold) ";
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_GOLD_EGG");
			if(!CheatsManager.Instance.cheatsUsed) {
				GameManager.Instance.SaveEggBonus(1);
			}
		} else if(HUDManager.Instance.awardState == HUDManager.AwardState.Silver) {
			eggBonus = 25000f;
			eggText = "(Silver) ";
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SILVER_EGG");
			if(!CheatsManager.Instance.cheatsUsed) {
				GameManager.Instance.SaveEggBonus(2);
			}
		} else if(HUDManager.Instance.awardState == HUDManager.AwardState.Bronze) {
			eggBonus = 10000f;
			eggText = "(Bronze) ";
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_BRONZE_EGG");
			if(!CheatsManager.Instance.cheatsUsed) {
				GameManager.Instance.SaveEggBonus(3);
			}
		} else {
			eggBonus = 1f;
			eggText = "(Broken) ";
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_BROKEN_EGG");
			if(!CheatsManager.Instance.cheatsUsed) {
				GameManager.Instance.SaveEggBonus(4);
			}
		}
		ScoringText[3].text = eggText + eggBonus.ToString ();
		
		// The coin bonus grows with the square of bonusCount; for example, 3 coins give 90000.
		int coinBonus = HUDManager.Instance.bonusCount * HUDManager.Instance.bonusCount * 10000;
		ScoringText[4].text = coinBonus.ToString();
		if(HUDManager.Instance.bonusCount == 3) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_ALL_COINS");
		}
		
		if(CheatsManager.Instance.cheatsUsed) {
			Scoring[12].GetComponent<TextMesh>().text = "CHEATING!";
		} else {
			// Integer Random.Range(0, 7) yields 0 to 6, an index into whichever seven-word list
			// matches the eggBonus value set above.
			int tempInt = Random.Range(0, 7);
			if(eggBonus == 50000) {
				Scoring[12].GetComponent<TextMesh>().text = GoldWords[tempInt];
			} else if(eggBonus == 25000) {
				Scoring[12].GetComponent<TextMesh>().text = SilverWords[tempInt];
			} else if(eggBonus == 10000) {
				Scoring[12].GetComponent<TextMesh>().text = BronzeWords[tempInt];
			} else {
				Scoring[12].GetComponent<TextMesh>().text = BrokenWords[tempInt];
			}
		}
		
		// With cheats, the total is zeroed for display and saving, but each separate bonus is
		// still shown.
		float totalBonus = healthBonus + timeBonus + deathBonus + eggBonus + coinBonus;
		if(CheatsManager.Instance.cheatsUsed) {
			totalBonus = 0f;
		}
		ScoringText[6].text = totalBonus.ToString();
		
		Scoring[0].SetActive(true);
		
		// Before each even index up to 12 the loop waits 0.8 s, before index 15 an extra 1.5 s,
		// and after every object 0.4 s. Scoring must therefore hold at least 16 entries;
		// Scoring[0] is already active from the line above.
		for(int i = 0; i < 16; i++) {
			
			if(i < 13 && i % 2 == 0) {
				yield return new WaitForSeconds(0.8f);
			}
			if(i == 15) {
				yield return new WaitForSeconds(1.5f);
			}
			Scoring[i].SetActive(true);
			yield return new WaitForSeconds(0.4f);
			
		}

		yield return new WaitForSeconds(2f);

		activated = false;

		// Each score band also unlocks every lower band's achievement; for example, a total of
		// 250000 unlocks the 200K and 100K ones.
		if(totalBonus >= 100000 && totalBonus < 200000) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_100K");
		} else if(totalBonus >= 200000 && totalBonus < 300000) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_200K");
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_100K");
		} else if(totalBonus >= 300000 && totalBonus < 400000) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_300K");
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_200K");
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_100K");
		} else if(totalBonus >= 400000) {
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_400K");
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_300K");
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_200K");
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_100K");
		}

		switch(GameManager.Instance.currentLevel.number-1) {
		case 1:
			SocialManager.Instance.AddLeaderboardScore(totalBonus, "YOUR_LEADERBOARD_ID_SCORE_1");
			SocialManager.Instance.AddLeaderboardTime(HUDManager.Instance.roundedTime, "YOUR_LEADERBOARD_ID_TIME_1");
			break;
		case 2:
			SocialManager.Instance.AddLeaderboardScore(totalBonus, "YOUR_LEADERBOARD_ID_SCORE_2");
			SocialManager.Instance.AddLeaderboardTime(HUDManager.Instance.roundedTime, "YOUR_LEADERBOARD_ID_TIME_2");
			break;
		case 3:
			SocialManager.Instance.AddLeaderboardScore(totalBonus, "YOUR_LEADERBOARD_ID_SCORE_3");
			SocialManager.Instance.AddLeaderboardTime(HUDManager.Instance.roundedTime, "YOUR_LEADERBOARD_ID_TIME_3");
			break;
		case 4:
			SocialManager.Instance.AddLeaderboardScore(totalBonus, "YOUR_LEADERBOARD_ID_SCORE_4");
			SocialManager.Instance.AddLeaderboardTime(HUDManager.Instance.roundedTime, "YOUR_LEADERBOARD_ID_TIME_4");
			SocialManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_GAME_COMPLETE");
			break;
		}

		SetLevelStats(totalBonus);
		GameManager.Instance.ResetLevelStats();
		
		HUDManager.Instance.timerBarUpdated = false;
		GameCamera.Instance.cameraFinish = false;
		
		ScreenFadeInOut.Instance.loadLevelNumber = 1;
		ScreenFadeInOut.Instance.EndScene(0);
	}

	/// <summary>
	/// Grows the backdrop's z scale by 0.015 per frame until it passes 2.5, which takes about 167
	/// frames when starting from 0.
	/// </summary>
	IEnumerator ScoringBackdrop_Coroutine() {
		while(tempScale <= 2.5f) {
			tempScale += 0.015f;
			Vector3 tempVec = new Vector3(1.6f, 1.0f, tempScale);
			scoringBackdrop.transform.localScale = tempVec;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Max level, score, final bonus and time are saved only without cheats; SaveLevelStats and
	/// Save run either way.
	/// </summary>
	void SetLevelStats(float totalScore) {
		if(!CheatsManager.Instance.cheatsUsed) {
			GameManager.Instance.SetMaxLevel();
			GameManager.Instance.SaveLevelScore(totalScore);
			GameManager.Instance.SetFinalBonus();
			GameManager.Instance.SaveLevelTime(HUDManager.Instance.currentTime);
		}
		GameManager.Instance.SaveLevelStats(Player.Instance.i, HUDManager.Instance.roundedTime);
		GameManager.Instance.Save();
	}
}
