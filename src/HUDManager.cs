/*
 * Drives the in-level HUD: a three-dial timer, a shrinking award bar with four eggs, death ticks,
 * health bar, bonus coins, banners and level name plates. Update advances the timer each unpaused
 * frame; on each new whole second, UpdateTime turns the dials and moves the award state from Gold
 * to Silver, Bronze and Zero at the thresholds given to SetLevelTime, starting each egg swap as a
 * coroutine. Banners show for a fixed time in coroutines, and other scripts reach the manager
 * through the static Instance.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class HUDManager : MonoBehaviour
{

	/// MEMBERS ///
	public static HUDManager Instance
	{
		get; private set;
	}
	
	public List<GameObject> DeathTicks = new List<GameObject>();
	
	public int deaths;
	
	public Transform healthBar;
	
	public List <GameObject> LevelNamePlates = new List<GameObject>();
	
	/// <summary>
	/// Award bar height from 1 down to 0, one third per award stage.
	/// </summary>
	private float fraction = 1f;
	
	public enum AwardState
	{
		Gold,
		Silver,
		Bronze,
		Zero
	}

	public AwardState awardState;
	
	public Transform awardBar;
	
	public Animation[] eggs;
	
	public float goldEggTime;
	public float silverEggTime;
	public float bronzeEggTime;
	
	public bool timerBarUpdated = false;
	
	public Transform[] dials;
	
	public float totalTime;
	
	public float currentTime;
	
	public float roundedTime;
	
	public bool bonus1Got;
	public bool bonus2Got;
	public bool bonus3Got;
	
	public int bonusCount=0;
	
	public List<GameObject> BonusBanner = new List<GameObject>();
	public List<GameObject> BonusCoins = new List<GameObject>();
	
	public GameObject keyBanner;
	
	public GameObject joystick;
	
	public GameObject HUDScaler;
	
	/// METHODS ///
	
	
	void Awake()
	{
		Instance = this;
		
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		
		float aspectRatio = 0f;
		float distance = 0f; 

		// Size in inches of the longer screen side and the long-to-short ratio; 2048 by 1536 at
		// 264 dpi gives about 7.8 inches and 1.33, so the HUD is scaled to 0.88.
		if (screenWidth >= screenHeight)
		{
			distance = Screen.width/Screen.dpi;
			aspectRatio = (screenWidth/screenHeight);
		}
		else
		{
			distance = Screen.height/Screen.dpi;
			aspectRatio = (screenHeight/screenWidth);
		}
		
		// A platform that cannot tell its dpi reports 0, which gives no size.
		if (Screen.dpi > 0 && distance > 5)
		{
				if(aspectRatio < 1.5f)
				{
					Vector3 HUDSizeBigger = new Vector3(0.88f, 0.88f, 0.88f);
					HUDScaler.transform.localScale = HUDSizeBigger;
				}
		}
		
		

		deaths = 0;
		
		keyBanner.SetActive(false);
		appleBonusBanner.SetActive(false);
		cheatsBanner.SetActive(false);
	}
	
	void Update()
	{
		if (GameManager.Instance.GameState == GameManager.State.Pause ||
			GameManager.Instance.GameState == GameManager.State.Finish ||
			GameManager.Instance.GameState == GameManager.State.Info ||
			GameManager.Instance.GameState == GameManager.State.Respawn)
		{
			return ;
		}
		
		UpdateTime();
	}
	
	
	public void SetHealthBar(float value)
	{
		// Time 0 sets the bar at once; UpdateHealthBar eases over one second instead.
		iTween.ScaleTo (healthBar.gameObject, 
						iTween.Hash("z", value,
									"time", 0));
	}
	
	public void UpdateHealthBar(float value)
	{
		iTween.ScaleTo (healthBar.gameObject, 
						iTween.Hash("z", value,
									"time", 1));
	}
	
	public void HealthIcon(float health)
	{
		GetComponent<Renderer>().material.SetTexture("_MainTex", multiple01_TEX);
	}
	
	public void AddDeathTick()
	{

		// Ticks fill DeathTicks from index 0, capped at 41; the stats save runs on every call,
		// even past the cap.
		if (deaths < 41)
		{
			DeathTicks[deaths].SetActive(true);
			deaths ++;
		}
		GameManager.Instance.SaveLevelStats(Player.Instance.i, roundedTime);

		
	}
	
	public void ResetDeathTicks()
	{
		for (int i = 0; i < deaths; i ++)
		{
			DeathTicks[i].SetActive(false);
		}
		deaths = 0;
	}
	
	
	public void UpdateDeathTicks()
	{
		for (int i = 0; i < deaths; i ++)
		{
			DeathTicks[i].SetActive(true);
		}
	}
	
	public void SetLevelTime(float goldTime, float silverTime, float bronzeTime )
	{
		totalTime = 999;
	
		goldEggTime = goldTime;
		silverEggTime = silverTime;
		bronzeEggTime = bronzeTime;
		
		// The timer and eggs restart only when the player has no deaths and Player.Instance.i is
		// 0; otherwise the running time carries on.
		if (Player.Instance.playerDeaths == 0 &&
			Player.Instance.i == 0)
		{
			currentTime = 0;
			
			GoldAward();
			awardState = AwardState.Gold;
			
			fraction = 1;
			
			foreach (Transform dial in dials)
			{
				dial.localRotation = Quaternion.identity;
			}
		}
	
	}
	
	public void UpdateTimerBar()
	{
		// Rebuilds fraction from currentTime, each stage owning a third of the bar. With gold 30 s
		// and silver 60 s, 15 s gives 1 - 1/3 × 15/30 ≈ 0.83, and 45 s in Silver gives 2/3 - 1/3 ×
		// 15/30 = 0.5. Level 1 keeps a full bar.
		fraction = 1;
		if (GameManager.Instance.currentLevel.number != 1)
		{
			if (awardState == AwardState.Gold)
			{
				
				fraction -= 1f/3f/goldEggTime*currentTime;
			}
			else if (awardState == AwardState.Silver)
			{
				fraction = 2f/3f;
		
				float adjustedCurrentTime = currentTime - goldEggTime;
				float adjustedSilverEggTime = silverEggTime - goldEggTime;
				fraction -= 1f/3f/adjustedSilverEggTime*adjustedCurrentTime;
				
			} 
			else if (awardState == AwardState.Bronze)
			{
				
				fraction = 1f/3f;
				float adjustedCurrentTime = currentTime - silverEggTime;
				float adjustedBronzeEggTime = bronzeEggTime - silverEggTime;
				fraction -= 1f/3f/adjustedBronzeEggTime*adjustedCurrentTime;
			}
			else
			{
				fraction = 0;
			}
	
		}
		
	}
	
	public void UpdateTime()
	{
		currentTime += Time.deltaTime;
		
		// Whole seconds, held between 0 and 999 to fit three dials.
		roundedTime = Mathf.Floor(currentTime);
		
		if (roundedTime < 0 )
		{
			roundedTime = 0;
		}
		if (roundedTime > 999)
		{
			roundedTime = 999;
		}
		
		// Runs once per new whole second; tempTime starts at 0, so the dials first move at 1 s.
		if (roundedTime != tempTime)
		{
			string t = roundedTime.ToString("000");
			
			
			if(roundedTime == 999f)
			{
				t = roundedTime.ToString("999");
			}
			
			// Seperate each number individually
			var digits = t.Select(q => q.ToString()).ToArray();
			
			for (int i = 0; i < 3; i ++)
			{
				int digit = int.Parse(digits[i]);
				
				// Each digit is 36 degrees, ten to a turn: 7 turns its dial to -252 degrees on z.
				iTween.RotateTo(dials[i].gameObject, 
					iTween.Hash("z", -36*digit,
						"time", .75f,
						"easeType", iTween.EaseType.easeOutElastic));
			}
			
			if (roundedTime <= totalTime )
			{
				// Whole seconds are compared with the egg times, and awardState keeps each stage's
				// coroutine from starting twice.
				if (roundedTime >= goldEggTime && 
					roundedTime < silverEggTime &&
					awardState != AwardState.Silver)
				{
					awardState = AwardState.Silver;
					StartCoroutine ("SilverAward");
				}
				
				if (roundedTime >= silverEggTime &&
					roundedTime < bronzeEggTime &&
					awardState != AwardState.Bronze)
				{
					awardState = AwardState.Bronze;
					// Started by name so ZeroAward can stop it with StopCoroutine("BronzeAward").
					StartCoroutine ("BronzeAward");
				}
				
				if (roundedTime >= bronzeEggTime &&
					awardState != AwardState.Zero)
				{
					awardState = AwardState.Zero;
					fraction = 0;
					StartCoroutine("ZeroAward");
				}
				
				
				if (awardState == AwardState.Gold)
				{
					
					// Each second takes a third divided by the stage length, so a full third goes
					// over the stage: with gold at 30 s, 1/90 per second.
					fraction -= 1f/3f/goldEggTime;
					awardBar.localScale = new Vector3(1, fraction, 1);
				}
				else if (awardState == AwardState.Silver)
				{
					
					fraction -= 1/3f/(silverEggTime - goldEggTime);
					awardBar.localScale = new Vector3(1, fraction, 1);
				} 
				else if (awardState == AwardState.Bronze)
				{
					
					fraction -= 1/3f/(bronzeEggTime - silverEggTime);
					awardBar.localScale = new Vector3(1, fraction, 1);
				}
				else
				{
					awardBar.localScale = new Vector3(1, 0, 1);
				}
			}
			
			tempTime = roundedTime;
			
			// The first tick while timerBarUpdated is false resyncs fraction with the elapsed
			// time.
			if(timerBarUpdated == false)
				{
					UpdateTimerBar();
					timerBarUpdated = true;
				}
		}
		
		
	}
	
	
	private void GoldAward()
	{
		// Shows only the first egg, at full scale, with its animation rewound.
		foreach (Animation egg in eggs)
		{
			egg.gameObject.SetActive(false);
			egg.gameObject.transform.localScale = new Vector3(1,1,1);
		}
		
		eggs[0].gameObject.SetActive(true);
		eggs[0].Rewind();
	}
	
	
	
	private IEnumerator SilverAward()
	{
		eggs[0].Play ("Action");
		
		// Waits the Action clip's length before swapping to the next egg.
		yield return new WaitForSeconds(eggs[0]["Action"].length);

		eggs[0].gameObject.SetActive(false);
		eggs[1].gameObject.SetActive(true);

	}
	
	private IEnumerator BronzeAward()
	{
		// If the silver swap has not finished or never ran, the bronze path starts from egg 1.
		if (eggs[0].gameObject.activeSelf)
		{
			eggs[0].gameObject.SetActive (false);
			eggs[1].gameObject.SetActive (true);
		}
		eggs[1].Play ("Action");
		yield return new WaitForSeconds(eggs[1]["Action"].length);

		eggs[1].gameObject.SetActive(false);
		eggs[2].gameObject.SetActive(true);

	}
	
	private IEnumerator ZeroAward()
	{
		// A bronze swap still running is cut short, and whichever earlier egg shows gives way.
		StopCoroutine("BronzeAward");
		if (eggs[0].gameObject.activeSelf || eggs[1].gameObject.activeSelf)
		{
			eggs[0].gameObject.SetActive (false);
			eggs[1].gameObject.SetActive (false);
			eggs[2].gameObject.SetActive (true);
		}
		eggs[2].Play ("Action");
		yield return new WaitForSeconds(eggs[2]["Action"].length);

		eggs[2].gameObject.SetActive(false);
		eggs[3].gameObject.SetActive(true);
		eggs[3].Play ("Action");

	}
	
	public void GotBonus(int bonusNumber)
	{
		
		// Each bonus counts once until ResetBonus; numbers other than 1 to 3 do nothing.
		if (bonusNumber == 1 && !bonus1Got)
		{
			bonus1Got = true;
			
			StartCoroutine (Bonus_Coroutine(bonusNumber));
		}
		if (bonusNumber == 2 && !bonus2Got)
		{

			bonus2Got = true;

			StartCoroutine (Bonus_Coroutine(bonusNumber));
		}
		if (bonusNumber == 3 && !bonus3Got)
		{
			bonus3Got = true;
			
			StartCoroutine (Bonus_Coroutine(bonusNumber));
		}
		
	}

	
	private IEnumerator Bonus_Coroutine(int bonusNumber)
	{
		Player.Instance.ItemSound(3);
		
		BonusBanner[bonusNumber - 1].SetActive(true);
		
		BonusCoins[bonusNumber - 1].SetActive(true);
		
		bonusCount += 1;
		
		
		// The banner hides after 4 s while the coin stays shown.
		yield return new WaitForSeconds(4);
		
		
		BonusBanner[bonusNumber - 1].SetActive(false);
	}
	
	public void ResetBonus()
	{
		bonus1Got = false;
		bonus2Got = false;
		bonus3Got = false;
		
		BonusCoins[0].SetActive(false);
		BonusCoins[1].SetActive(false);
		BonusCoins[2].SetActive(false);

		bonusCount = 0;
		
	}
	
	/// <summary>
	/// Restores coins from the flags, adding one to bonusCount per flag on top of its current
	/// value.
	/// </summary>
	public void UpdateBonus()
	{
		if (bonus1Got)
		{
			BonusCoins[0].SetActive(true);
			
			bonusCount += 1;
			
		}
		
		if (bonus2Got)
		{
			BonusCoins[1].SetActive(true);
			
			bonusCount += 1;
			
		}
		
		if (bonus3Got)
		{
			BonusCoins[2].SetActive(true);
			
			bonusCount += 1;
			
		}
	}
	
	public void KeyDestroyed()
	{
		StartCoroutine ("Key_Coroutine");
	}
	
		
	private IEnumerator Key_Coroutine()
	{
		keyBanner.SetActive(true);
		
		Player.Instance.ItemSound(3);
		
		yield return new WaitForSeconds(6);
		
		keyBanner.SetActive(false);
	}

	/// <summary>
	/// Public iterator: the caller must run it with StartCoroutine, as calling it alone runs none
	/// of its body.
	/// </summary>
	public IEnumerator AppleBonus_Co()
	{
		appleBonusBanner.SetActive(true);

		Player.Instance.ItemSound(3);

		yield return new WaitForSeconds(6);

		appleBonusBanner.SetActive(false);
	}

	public IEnumerator CheatsBanner_Co()
	{
		cheatsBanner.SetActive(true);

		Player.Instance.ItemSound(3);

		yield return new WaitForSeconds(6);

		cheatsBanner.SetActive(false);
	}
	
	public void SetLevelNamePlate(int area)
	{
		// Hides all six plates, then shows the one for area; areas outside 0 to 5 show none.
		for (int i = 0; i < 6; i ++)
		{
			LevelNamePlates[i].SetActive(false);
		}
		switch (area)
		{
			case 0: LevelNamePlates[0].SetActive(true);
					break;
				
			case 1: LevelNamePlates[1].SetActive(true);
					break;
					
			case 2: LevelNamePlates[2].SetActive(true);
				break;
				
			case 3: LevelNamePlates[3].SetActive(true);
				break;
				
			case 4: LevelNamePlates[4].SetActive(true);
				break;

			case 5: LevelNamePlates[5].SetActive(true);
				break;

			default:
				break;
			}
		}

	public GameObject appleBonusBanner;

	public GameObject cheatsBanner;
	
	public Texture multiple01_TEX;
	
	/// <summary>
	/// Last whole second shown on the dials.
	/// </summary>
	private float tempTime;

	/// <summary>
	/// Only stored here; HideJoystick and ShowJoystick set it.
	/// </summary>
	public bool hideJoystick = false;
	
	public void HideJoystick()
	{
		hideJoystick = true;
	}

	public void ShowJoystick()
	{
		hideJoystick = false;
	}
}
