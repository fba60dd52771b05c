/*
 * Keeps one GameManager alive across scenes that owns the game state, level loading, per-level
 * progress and the save file. Awake sets the singleton, reads the binary save, parses the level
 * list from JSON and picks the current level from the loaded scene. Level changes then go through
 * LoadLevel, a coroutine that loads the scene asynchronously and ends in Reset and
 * LevelManager.StartLevel. Most per-level methods switch on currentLevel.number minus one, so the
 * level numbered 2 uses the level1 fields, and they share those fields with HUDManager and Player.
 * Save and Load copy the same fields to and from a PlayerData object in playerInfo.dat under the
 * persistent data path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;

/// <summary>
/// Sits on the root object kept by DontDestroyOnLoad, and other scripts reach it through Instance
/// rather than a scene reference.
/// </summary>
public class GameManager : MonoBehaviour
{
	// Game States
	public enum State
	{
		Pause,
		Play,
		Respawn,
		Info,
		Minecart,
		Spoon,
		Finish,
		None,
		Main,
		Loading
	}
	/// <summary>
	/// Pause, Unpause and MainMenu are guarded on this state, and MenuButtonPressed refuses to open
	/// while it is Finish, Minecart or Pause.
	/// </summary>
	public State GameState;

	/// <summary>
	/// The starting 4 is also what AreaCheck picks for any level number outside 0 to 6, and Reset
	/// passes this value to the HUD name plate.
	/// </summary>
	public int Area = 4;

	// For Mobile Builds
	public bool mobile;

	// Starting scene for debugging (enable for release builds)
	public string startLevel;			
	// Current level reference
	public Level currentLevel;
	// Progress tracker for loading bar
	public float progress;
	// Whether we are loading or not
	public bool loading;
	// List of all levels
	public List<Level> levels;			
	// Reference to the JSON text
	public TextAsset levelsText;		

	public GameObject joystick;

	/// <summary>
	/// Progress counter raised by at most one per call in SetMaxLevel; a value of 5 or more makes
	/// SaveLevelScore post the total score to the leaderboard.
	/// </summary>
	public int maxLevel = 1;

	///
	/// Saved Level Stats
	///

	// Resetting a level after completing it?
	public bool resettingLevel;

	/// <summary>
	/// Checkpoints of an unfinished run; levelN belongs to the level whose number is N+1, because
	/// the writers switch on currentLevel.number minus one.
	/// </summary>
	public int level1Checkpoint;
	public int level2Checkpoint;
	public int level3Checkpoint;
	public int level4Checkpoint;
	
	/// <summary>
	/// Elapsed time of the unfinished run, which GetLevelStats copies back into
	/// HUDManager.currentTime.
	/// </summary>
	public float level1Time;
	public float level2Time;
	public float level3Time;
	public float level4Time;

	/// <summary>
	/// Save and Load never touch these; the saved final times are taken from levelTimes instead.
	/// </summary>
	public float finalLevel1Time;
	public float finalLevel2Time;
	public float finalLevel3Time;
	public float finalLevel4Time;

	public int level1Deaths;
	public int level2Deaths;
	public int level3Deaths;
	public int level4Deaths;
	
	/// <summary>
	/// Bonuses picked up in the unfinished run, which ResetLevelStats clears, unlike the final
	/// bonuses below.
	/// </summary>
	private bool level1Bonus1;
	private bool level1Bonus2;
	private bool level1Bonus3;
	
	private bool level2Bonus1;
	private bool level2Bonus2;
	private bool level2Bonus3;
	
	private bool level3Bonus1;
	private bool level3Bonus2;
	private bool level3Bonus3;
	
	private bool level4Bonus1;
	private bool level4Bonus2;
	private bool level4Bonus3;


	/// <summary>
	/// Bonuses ever collected per level; SetFinalBonus only turns them from false to true, adding
	/// one to bonusTotal each time.
	/// </summary>
	public bool final1Bonus1;
	public bool final1Bonus2;
	public bool final1Bonus3;
	
	public bool final2Bonus1;
	public bool final2Bonus2;
	public bool final2Bonus3;
	
	public bool final3Bonus1;
	public bool final3Bonus2;
	public bool final3Bonus3;
	
	public bool final4Bonus1;
	public bool final4Bonus2;
	public bool final4Bonus3;

	/// <summary>
	/// Indexed by currentLevel.number minus one; Save and Load read and write indexes 1 to 4, so
	/// each list needs at least five entries before either runs.
	/// </summary>
	public List<int> levelScores = new List<int>();
	public List<int> levelTimes = new List<int>();

	/// <summary>
	/// Running sums of levelScores and levelTimes, kept in step by subtracting an entry's old value
	/// before adding its new one.
	/// </summary>
	public int totalScore;
	public int totalTime;


	/// <summary>
	/// Count of final bonuses set to true; 12 means all three bonuses on all four levels.
	/// </summary>
	public int bonusTotal;

	public bool appleBonusUnlocked;


	// Level Eggs

	public bool level1EggGold,		level1EggSilver,	level1EggBronze,	level1EggBroken;
	public bool level2EggGold,		level2EggSilver,	level2EggBronze,	level2EggBroken;
	public bool level3EggGold,		level3EggSilver,	level3EggBronze,	level3EggBroken;
	public bool level4EggGold,		level4EggSilver,	level4EggBronze,	level4EggBroken;

	/// <summary>
	/// Copied into CheatsManager.cheatsUsed when GetLevelStats restores a level.
	/// </summary>
	public bool cheatsUsed_Level1;
	public bool cheatsUsed_Level2;
	public bool cheatsUsed_Level3;
	public bool cheatsUsed_Level4;

	// Joystick Options

	public int joystickHorizontal;
	public int joystickVertical;
	public int joystickScale;

	///
	/// For First Launch
	/// 

	// Is this the first play session?
	public bool firstPlay;
	/// <summary>
	/// Set when bonusTotal first reaches 12 inside SetFinalBonus.
	/// </summary>
	public bool shouldShowCheatsBanner;

	///
	/// UI Elements
	///
	public GameObject MenuButton_grp;

	public GameObject controlsScreen;

	public GameObject cheatScreen_grp;
	public GameObject cheatButton;	

	public GameObject bonusButton;
	public GameObject bonusScreen;

	public GameObject muteButton_grp;
	public GameObject unmuteButton_grp;

	public GameObject joystickPrefs_grp;

	// Singleton
	public static GameManager Instance { get; private set; }

	/// <summary>
	/// The order matters: Load fills the saved fields first, LoadLevels then parses the list, and
	/// SetLevel needs that list to match the scene name.
	/// </summary>
	void Awake ()
	{
		// Set singleton reference
		Instance = this;
		// Main is loaded once and outlives the level scenes, which WaitLoadLevel and the stats
		// handed on by GetLevelStats rely on.
		DontDestroyOnLoad(transform.root.gameObject);

		// Enable or disable mobile features
		if (Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			mobile = true;
		}

		// Load sets this back to false only when a save file is read without a serialization
		// error.
		firstPlay = true;
		Load();

		// Set FPS target for less crashes on Android
		Application.targetFrameRate = 30;
		// Physics steps at the same 30 per second as the frame target, one step of about 0.033 s
		// per frame.
		Time.fixedDeltaTime = 1 / 30f;

		// Load levels via JSON
		LoadLevels();
		// The level scene that loaded Main is known now, before the level's own Start reads it.
		SetLevel();
	}

	/// <summary>
	/// A LevelManager means the level scene was entered normally; without one, startLevel must name
	/// an entry in levels or FindLevel returns null.
	/// </summary>
	void Start ()
	{
		// Start the game!
		GameState = State.Play;

		// If not loading from the menu scene and no LevelManager present, set the current level based off of startLevel
		if (LevelManager.Instance == null)
		{
			LoadLevel(startLevel);
		}

		// EnableBonusButton also calls Save, so an unlocked bonus rewrites the save file at each
		// start.
		if(appleBonusUnlocked) {
			EnableBonusButton();
		}
	}

	/// <summary>
	/// Acts only while paused, the state MenuButtonPressed leaves before LevelSelectButtonPressed
	/// gets here. The run is stored first, then GetLevelStats(0) takes its default branch, zeroing
	/// the player's deaths and HUD time without touching any saved field.
	/// </summary>
	public void MainMenu ()
	{
		if (GameState == State.Pause)
		{
			SaveLevelStats(Player.Instance.i, HUDManager.Instance.roundedTime);

			// Resume all game processes
			GetLevelStats(0);

			AudioListener.pause = false;
			// The player body is frozen and its state cleared so nothing moves or collides during
			// the fade.
			Player.Instance.GetComponent<Rigidbody>().isKinematic = true;
			Player.Instance.state = Player.State.None;
			Player.Instance.GetComponent<Rigidbody>().sleepThreshold = 0f;

			// Pause
			GameState = State.Pause;

			// Disable Cheats if enabled
			if (CheatsManager.Instance.cheatsUsed)
			{
				CheatsManager.Instance.DisableCheats();
			}

			// Tells the fade which scene number to load next; Reset sets this back to 0 once a
			// level is running.
			ScreenFadeInOut.Instance.loadLevelNumber = 1;
			ScreenFadeInOut.Instance.EndScene(0);

			// Safe to clear here because SaveLevelStats has already copied the checkpoint into the
			// level fields.
			Player.Instance.i = 0;

			// Reset HUD
			HUDManager.Instance.SetLevelTime(970f, 980f, 990f);
			HUDManager.Instance.ResetDeathTicks();
			HUDManager.Instance.SetHealthBar(1f);
			HUDManager.Instance.ResetBonus();

			// Init Camera
			GameCamera.Instance.CameraShift(-30, 1);

			// Init Gravity
			GravityManager.Instance.SetGravityLevel(-1.5f);
			GravityManager.Instance.canRotate = false;

			// Init Health
			HealthIcon.Instance.Reset();

			// Fade out music
			LevelManager.Instance.FadeMusic();
		}
	}

	/// <summary>
	/// The guard stops a second call from overwriting the velocity stored by SaveVelocity with a
	/// paused one.
	/// </summary>
	public void Pause ()
	{
		if (GameState != State.Pause)
		{
			AudioListener.pause = true;
			Player.Instance.SaveVelocity();
			GameState = State.Pause;
		}
	}

	/// <summary>
	/// The body is made non-kinematic before LoadVelocity, since a kinematic Rigidbody is not moved
	/// by its velocity.
	/// </summary>
	public void Unpause ()
	{
		if (GameState == State.Pause)
		{
			AudioListener.pause = false;
			Player.Instance.GetComponent<Rigidbody>().isKinematic = false;
			GameState = State.Play;
			Player.Instance.LoadVelocity();
		}
	}

	#region JSON Level Serialization

	// Write out JSON to a text file
	public void SaveLevels ()
	{
		// Serializes the whole levels list and hands JsonManager a path relative to wherever it
		// writes.
		string json = JsonManager.Json(levels);
		string data = "/Resources/JSON/Levels.json";
		JsonManager.WriteJson(json, data);
	}

	// Read JSON from textasset and deserialize
	public void LoadLevels ()
	{
		string data = levelsText.text;
		// LitJson maps each JSON object to a Level, replacing any list assigned in the inspector.
		levels = LitJson.JsonMapper.ToObject<List<Level>>(data);
	}

	#endregion

	///
	/// Level Loading Methods
	///

	public void PreviousLevel ()
	{
		// No range check: a number with no entry leaves FindLevel with a null result to pass on.
		LoadLevel(currentLevel.number - 1);
	}

	public void ReloadLevel ()
	{
		LoadLevel(currentLevel.number);
	}

	public void NextLevel ()
	{
		LoadLevel(currentLevel.number + 1);
	}

	public void LoadLevel (int level)
	{
		LoadLevel(FindLevel(level));
	}

	public void LoadLevel (string level)
	{
		LoadLevel(FindLevel(level));
	}

	public void LoadLevel (Level level)
	{
		StartLoadLevel(level);
	}

	/// <summary>
	/// The loading panel is shown before the coroutine starts so it covers the first frame of the
	/// load.
	/// </summary>
	void StartLoadLevel (Level level)
	{
		loading = true;
		MenuManager.Instance.SetPanel(Panel.Type.Loading);
		StartCoroutine(WaitLoadLevel(level));
	}

	public IEnumerator WaitLoadLevel (Level level)
	{
		// Waits one frame so the loading panel is drawn before the scene load begins.
		yield return null;
		// Loads by scene name, so each Level's name must match a scene in the build.
		AsyncOperation load = Application.LoadLevelAsync(level.name);

		while (!load.isDone)
		{
			// Polls ten times a second and copies the operation's 0 to 1 fraction into progress
			// for the loading bar.
			yield return new WaitForSeconds(0.1f);
			progress = load.progress;
		}

		// Set current Level object
		SetLevel(level);

		// Clean up after loading
		EndLoadLevel();
	}

	/// <summary>
	/// Runs only after the async load is done, so the HUD medal times are taken from the
	/// LevelManager of the scene just loaded.
	/// </summary>
	public void EndLoadLevel ()
	{
		Reset();

		HUDManager.Instance.SetLevelTime(LevelManager.Instance.goldTime, LevelManager.Instance.silverTime, LevelManager.Instance.bronzeTime);
		HUDManager.Instance.UpdateDeathTicks();

		LevelManager.Instance.StartLevel();
	}

	public void Reset() {
		MenuManager.Instance.SetPanel(Panel.Type.HUD);
		GameState = State.Play;

		Player.Instance.Reset();

		// AreaCheck stores its result in Area as well as returning it, which the name plate call
		// below reads.
		GravityManager.Instance.AreaCheck(AreaCheck(currentLevel.number));
		GameCamera.Instance.CameraShift(-30, 1);

		HUDManager.Instance.SetLevelNamePlate(GameManager.Instance.Area);

		HUDManager.Instance.bonusCount = 0;
		HUDManager.Instance.UpdateBonus();

		// ResetLevelStats clears this flag, so a restart wipes the stored run only once.
		if(resettingLevel) {
			ResetLevelStats();
		}

		ScreenFadeInOut.Instance.loadLevelNumber = 0;
		ScreenFadeInOut.Instance.sceneStarting = true;
	}

	/// <summary>
	/// Maps a level number to an area index and stores it in Area; for example number 3 gives 2,
	/// and 9 falls to the default 4.
	/// </summary>
	public int AreaCheck(int levelNumber) {
		switch(levelNumber) {
		case 0: Area = 0; 	break;	// Show title

		case 1: Area = 0; 	break;
		case 2: Area = 1; 	break;
		case 3: Area = 2; 	break;
		case 4: Area = 3; 	break;
		case 5: Area = 4; 	break;
		case 6: Area = 5; 	break;
			
		default: Area = 4; 	break;
		}

		return Area;
	}

	/// <summary>
	/// List.Find returns the first level with that number, or null when none matches, so duplicate
	/// numbers resolve to the earlier entry.
	/// </summary>
	public Level FindLevel (int level)
	{
		return levels.Find(x => x.number == level);
	}

	public Level FindLevel (string level)
	{
		return levels.Find(x => x.name == level);
	}

	/// <summary>
	/// Uses the name of the scene Unity has loaded, so it finds a Level only when that name equals
	/// a Level's name.
	/// </summary>
	public void SetLevel ()
	{
		SetLevel(Application.loadedLevelName);
	}

	public void SetLevel (string level)
	{
		SetLevel(FindLevel(level));
	}

	public void SetLevel (Level level)
	{
		currentLevel = level;
	}

	///
	/// Level Saving and Loading
	///

	// Save level deaths, current checkpoint, level total time on the last tick into the level
	public void SaveLevelStats(int currentCheckpoint, float savedTime) {
		// A level numbered 3 writes the level2 fields; level numbers outside 2 to 5 fall to the
		// default and store nothing.
		switch(currentLevel.number-1) {
		case 1:
			level1Checkpoint = currentCheckpoint;
			level1Time = savedTime;
			// Deaths and bonus flags are read from the HUD rather than passed in, so the HUD must
			// still hold the run being saved.
			level1Deaths = HUDManager.Instance.deaths;

			level1Bonus1 = HUDManager.Instance.bonus1Got;
			level1Bonus2 = HUDManager.Instance.bonus2Got;
			level1Bonus3 = HUDManager.Instance.bonus3Got;
			break;
		case 2:
			level2Checkpoint = currentCheckpoint;
			level2Time = savedTime;
			level2Deaths = HUDManager.Instance.deaths;
			
			level2Bonus1 = HUDManager.Instance.bonus1Got;
			level2Bonus2 = HUDManager.Instance.bonus2Got;
			level2Bonus3 = HUDManager.Instance.bonus3Got;
			break;
		case 3:
			level3Checkpoint = currentCheckpoint;
			level3Time = savedTime;
			level3Deaths = HUDManager.Instance.deaths;
			
			level3Bonus1 = HUDManager.Instance.bonus1Got;
			level3Bonus2 = HUDManager.Instance.bonus2Got;
			level3Bonus3 = HUDManager.Instance.bonus3Got;
			break;
		case 4:
			level4Checkpoint = currentCheckpoint;
			level4Time = savedTime;
			level4Deaths = HUDManager.Instance.deaths;
			
			level4Bonus1 = HUDManager.Instance.bonus1Got;
			level4Bonus2 = HUDManager.Instance.bonus2Got;
			level4Bonus3 = HUDManager.Instance.bonus3Got;
			break;
		default:																	break;
		}
	}

	// Get saved level stats
	public int GetLevelStats(int levelNumber) {
		// levelNumber picks the stored fields directly, with no minus one; any value outside 1 to
		// 4 zeroes player deaths and HUD time instead.
		int checkpointToReturn = 0;

		switch(levelNumber) {
		case 1:
			// The chained assignment sets both the player's checkpoint index and the value to
			// return.
			checkpointToReturn = Player.Instance.i = level1Checkpoint;
			HUDManager.Instance.currentTime = level1Time;
			// HUD and player death counts are both set to the same stored number.
			HUDManager.Instance.deaths = Player.Instance.playerDeaths = level1Deaths;

			HUDManager.Instance.bonus1Got = level1Bonus1;
			HUDManager.Instance.bonus2Got = level1Bonus2;
			HUDManager.Instance.bonus3Got = level1Bonus3;

			CheatsManager.Instance.cheatsUsed = cheatsUsed_Level1;
			break;
		case 2:
			checkpointToReturn = Player.Instance.i = level2Checkpoint;
			HUDManager.Instance.currentTime = level2Time;
			HUDManager.Instance.deaths = Player.Instance.playerDeaths = level2Deaths;
			
			HUDManager.Instance.bonus1Got = level2Bonus1;
			HUDManager.Instance.bonus2Got = level2Bonus2;
			HUDManager.Instance.bonus3Got = level2Bonus3;

			CheatsManager.Instance.cheatsUsed = cheatsUsed_Level2;
			break;
		case 3:
			checkpointToReturn = Player.Instance.i = level3Checkpoint;
			HUDManager.Instance.currentTime = level3Time;
			HUDManager.Instance.deaths = Player.Instance.playerDeaths = level3Deaths;
			
			HUDManager.Instance.bonus1Got = level3Bonus1;
			HUDManager.Instance.bonus2Got = level3Bonus2;
			HUDManager.Instance.bonus3Got = level3Bonus3;

			CheatsManager.Instance.cheatsUsed = cheatsUsed_Level3;
			break;
		case 4:
			checkpointToReturn = Player.Instance.i = level4Checkpoint;
			HUDManager.Instance.currentTime = level4Time;
			HUDManager.Instance.deaths = Player.Instance.playerDeaths = level4Deaths;
			
			HUDManager.Instance.bonus1Got = level4Bonus1;
			HUDManager.Instance.bonus2Got = level4Bonus2;
			HUDManager.Instance.bonus3Got = level4Bonus3;

			CheatsManager.Instance.cheatsUsed = cheatsUsed_Level4;
			break;
		default:
			Player.Instance.playerDeaths = 0;
			HUDManager.Instance.currentTime = 0f;
			break;
		}

		// Resetting level? Return 0
		if(resettingLevel) {
			// Only the returned value is zeroed; Player.Instance.i keeps the stored checkpoint set
			// above.
			checkpointToReturn = 0;
		}

		return checkpointToReturn;
	}

	/// <summary>
	/// Looks up the stored checkpoint for currentLevel.number minus one without copying anything
	/// into Player or the HUD.
	/// </summary>
	public int CurrentCheckpoint() {
		int checkpointToReturn;

		switch(currentLevel.number-1) {
		case 1:	checkpointToReturn = level1Checkpoint;		break;
		case 2:	checkpointToReturn = level2Checkpoint;		break;
		case 3:	checkpointToReturn = level3Checkpoint;		break;
		case 4:	checkpointToReturn = level4Checkpoint;		break;
		default:											checkpointToReturn = 0; 	break;
		}

		// Resetting level? Return 0
		if(resettingLevel) {
			checkpointToReturn = 0;
		}

		return checkpointToReturn;
	}

	// Clear save on death for the current level
	public void ResetLevelStats() {
		// Wipes the unfinished run of the current level only; final bonuses, scores, times and
		// eggs stay as they are.
		switch(currentLevel.number-1) {
			case 1:
				level1Checkpoint = 0;

				level1Time = 0f;
				level1Deaths = 0;

				level1Bonus1 = false;
				level1Bonus2 = false;
				level1Bonus3 = false;

				cheatsUsed_Level1 = false;
				break;
			case 2:
				level2Checkpoint = 0;

				level2Time = 0f;
				level2Deaths = 0;

				level2Bonus1 = false;
				level2Bonus2 = false;
				level2Bonus3 = false;

				cheatsUsed_Level2 = false;
				break;
			case 3:
				level3Checkpoint = 0;

				level3Time = 0f;
				level3Deaths = 0;

				level3Bonus1 = false;
				level3Bonus2 = false;
				level3Bonus3 = false;

				cheatsUsed_Level3 = false;
				break;
			case 4:
				level4Checkpoint = 0;

				level4Time = 0f;
				level4Deaths = 0;

				level4Bonus1 = false;
				level4Bonus2 = false;
				level4Bonus3 = false;

				cheatsUsed_Level4 = false;
				break;
			default:	
				break;
		}

		// Reset HUD on current level
		HUDManager.Instance.ResetBonus();
		HUDManager.Instance.ResetDeathTicks();
		Player.Instance.playerDeaths = 0;
		// Medal times are sent again from the current LevelManager, the same call EndLoadLevel
		// makes.
		HUDManager.Instance.SetLevelTime(LevelManager.Instance.goldTime, LevelManager.Instance.silverTime, LevelManager.Instance.bronzeTime);

		// Reset Cheats
		CheatsManager.Instance.DisableCheats();

		// Clearing the flag ends the restart, so later GetLevelStats and CurrentCheckpoint calls
		// return stored checkpoints again.
		resettingLevel = false;
	}

	///
	/// Manage User Progression
	///

	public void SetMaxLevel () {
		// if current level is greater than present max level, increment new max level
		if(currentLevel.number-1 >= maxLevel) {
			// With maxLevel 1, finishing the level numbered 2 gives 1 >= 1 and maxLevel becomes 2;
			// replaying that level gives 1 >= 2, false, so it stays 2.
			maxLevel++;
		}
	}
	
	/// <summary>
	/// Keeps the best score per level and adjusts totalScore by the difference; with 300 stored, a
	/// new 450.7 subtracts 300 and adds 450.
	/// </summary>
	public void SaveLevelScore(float currentLevelScore) {
		int currentLevelIndex = currentLevel.number-1;

		// Score is higher than previously saved
		if(currentLevelScore > levelScores[currentLevelIndex]) {
			totalScore -= levelScores[currentLevelIndex];
			
			// The comparison uses the float but the cast truncates, so 300.5 over a stored 300
			// passes the check yet stores 300 again.
			levelScores[currentLevelIndex] = (int)currentLevelScore;
			
			totalScore += levelScores[currentLevelIndex];
		}

		// Finished all levels
		if (maxLevel >= 5)
		{
			// Push High Scores
			SocialManager.Instance.AddLeaderboardScore(totalScore, "LEADERBOARD_ID_HIGH_SCORE");
		}
	}

	/// <summary>
	/// A stored 0 counts as no time yet; a first finish at 95.8 stores 95 and adds 95 to totalTime,
	/// and a later 80.2 subtracts 95 and adds 80.
	/// </summary>
	public void SaveLevelTime(float currentLevelTime) {
		int currentLevelIndex = currentLevel.number-1;

		// Time is less than previously saved
		if (currentLevelTime < levelTimes[currentLevelIndex] || levelTimes[currentLevelIndex] == 0)
		{
			totalTime -= levelTimes[currentLevelIndex];
			
			levelTimes[currentLevelIndex] = (int)currentLevelTime;
			
			totalTime += levelTimes[currentLevelIndex];
		}
	}

	public void SetFinalBonus() {
		// holder keeps the count from before this call, so the banner and achievement fire only on
		// the call that crosses to 12.
		int holder = bonusTotal;

		switch(currentLevel.number-1) {
		case 1:
			// Each final flag only moves from false to true, so a bonus counts once however often
			// the level is replayed.
			if(!final1Bonus1 && HUDManager.Instance.bonus1Got) {
				final1Bonus1 = HUDManager.Instance.bonus1Got;
				bonusTotal++;
			}
			if(!final1Bonus2 && HUDManager.Instance.bonus2Got) {
				final1Bonus2 = HUDManager.Instance.bonus2Got;
				bonusTotal++;
			}
			if(!final1Bonus3 && HUDManager.Instance.bonus3Got) {
				final1Bonus3 = HUDManager.Instance.bonus3Got;
				bonusTotal++;
			}
			break;
		case 2:
			if(!final2Bonus1 && HUDManager.Instance.bonus1Got) {
				final2Bonus1 = HUDManager.Instance.bonus1Got;
				bonusTotal++;
			}
			if(!final2Bonus2 && HUDManager.Instance.bonus2Got) {
				final2Bonus2 = HUDManager.Instance.bonus2Got;
				bonusTotal++;
			}
			if(!final2Bonus3 && HUDManager.Instance.bonus3Got) {
				final2Bonus3 = HUDManager.Instance.bonus3Got;
				bonusTotal++;
			}
			break;
		case 3:
			if(!final3Bonus1 && HUDManager.Instance.bonus1Got) {
				final3Bonus1 = HUDManager.Instance.bonus1Got;
				bonusTotal++;
			}
			if(!final3Bonus2 && HUDManager.Instance.bonus2Got) {
				final3Bonus2 = HUDManager.Instance.bonus2Got;
				bonusTotal++;
			}
			if(!final3Bonus3 && HUDManager.Instance.bonus3Got) {
				final3Bonus3 = HUDManager.Instance.bonus3Got;
				bonusTotal++;
			}
			break;
		case 4:
			if(!final4Bonus1 && HUDManager.Instance.bonus1Got) {
				final4Bonus1 = HUDManager.Instance.bonus1Got;
				bonusTotal++;
			}
			if(!final4Bonus2 && HUDManager.Instance.bonus2Got) {
				final4Bonus2 = HUDManager.Instance.bonus2Got;
				bonusTotal++;
			}
			if(!final4Bonus3 && HUDManager.Instance.bonus3Got) {
				final4Bonus3 = HUDManager.Instance.bonus3Got;
				bonusTotal++;
			}
			break;
		default:																	break;
		}

		// All bonuses collected and cheats not yet unlocked!
		if(bonusTotal == 12 && holder < 12) {
			shouldShowCheatsBanner = true;
			SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_ALL_BONUSES");
		}
	}

	/// <summary>
	/// eggNumber 1 to 4 marks gold, silver, bronze or broken for the level keyed by
	/// currentLevel.number minus one; other values mark nothing, and no flag is ever cleared here.
	/// </summary>
	public void SaveEggBonus(int eggNumber) {
		switch(currentLevel.number-1) {
		case 1:
			if(eggNumber == 1)			level1EggGold = true;
			else if(eggNumber == 2)		level1EggSilver = true;
			else if(eggNumber == 3)		level1EggBronze = true;
			else if(eggNumber == 4)		level1EggBroken = true;				break;
		case 2:
			if(eggNumber == 1)			level2EggGold = true;
			else if(eggNumber == 2)		level2EggSilver = true;
			else if(eggNumber == 3)		level2EggBronze = true;
			else if(eggNumber == 4)		level2EggBroken = true;				break;
		case 3:
			if(eggNumber == 1)			level3EggGold = true;
			else if(eggNumber == 2)		level3EggSilver = true;
			else if(eggNumber == 3)		level3EggBronze = true;
			else if(eggNumber == 4)		level3EggBroken = true;				break;
		case 4:
			if(eggNumber == 1)			level4EggGold = true;
			else if(eggNumber == 2)		level4EggSilver = true;
			else if(eggNumber == 3)		level4EggBronze = true;
			else if(eggNumber == 4)		level4EggBroken = true;				break;
		default:															break;
		}
		
		// All eggs grabbed!
		if(level1EggGold && level2EggGold && level3EggGold && level4EggGold) {
			// Checked on every call, so the unlock is requested again each time an egg is saved
			// once all four gold eggs are held.
			SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_ALL_GOLD_EGGS");
		}
	}

	/// <summary>
	/// Marks cheat use for the current level; ResetLevelStats clears it on a restart.
	/// </summary>
	public void SetCheating() {
		switch(currentLevel.number-1) {
		case 1:						cheatsUsed_Level1 = true;				break;
		case 2:						cheatsUsed_Level2 = true;				break;
		case 3:						cheatsUsed_Level3 = true;				break;
		case 4:						cheatsUsed_Level4 = true;				break;
		default:																	break;
		}
	}

	///
	/// UI Button Methods
	///

	public void MenuButtonPressed ()
	{
		// The menu opens only during plain play: not while finishing, in the minecart, already
		// paused, teleporting, dying or in map mode.
		if (GameState != State.Finish &&
		    GameState != State.Minecart &&
		    GameState != State.Pause &&
		    Player.Instance.state != Player.State.Teleport &&
		    Player.Instance.state != Player.State.Death &&
		    !GameCamera.Instance.inMapMode)
		{
			// Lets the screen sleep while the menu is open; ContinueButtonPressed and the restart
			// and level select buttons set NeverSleep again.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			if (GameState == State.Info)
			{
				// In the Info state, Info_BUTTON's helpActive is called before pausing.
				Info_BUTTON.Instance.helpActive();
			}

			Pause();

			MenuButton_grp.SetActive(true);
			
			HUDManager.Instance.HideJoystick();
		}
	}
	
	public void ContinueButtonPressed ()
	{
		// Undoes MenuButtonPressed step by step: no screen sleep, resumed play, hidden menu,
		// visible joystick.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Unpause();
		MenuButton_grp.SetActive(false);
		HUDManager.Instance.ShowJoystick();
	}

	public void ControlsButtonPressed() {
		controlsScreen.SetActive(true);
		MenuButton_grp.SetActive(false);

		SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_CONTROLS");
	}

	public void CloseControls() {
		controlsScreen.SetActive(false);
		MenuButton_grp.SetActive(true);
	}

	public void RestartLevelPressed ()
	{
		// Set before Die so Reset, GetLevelStats and CurrentCheckpoint treat the next spawn as a
		// fresh start; Unpause runs first so the body is no longer kinematic.
		resettingLevel = true;

		Unpause();
		MenuButton_grp.SetActive(false);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Player.Instance.consecutiveRespawns = 0;

		SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_RESTART");

		Player.Instance.Die();
	}

	public void LevelSelectButtonPressed() {
		MenuButton_grp.SetActive(false);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Player.Instance.consecutiveRespawns = 0;

		// MenuButton_grp is hidden but GameState is still Pause, which is what MainMenu requires
		// to act.
		MainMenu();
	}

	public void QuitButtonPressed ()
	{
		// Levels numbered 1 or lower are skipped, matching SaveLevelStats, which only stores
		// numbers 2 to 5; everything is then written to disk before quitting.
		if(currentLevel.number > 1)
			SaveLevelStats(Player.Instance.i, HUDManager.Instance.roundedTime);

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Save();
		Application.Quit();
	}

	public void UnmuteButtonPressed ()
	{
		// Tests for exactly 0 here and exactly 1 below, so any other volume leaves both buttons
		// unchanged; each press also resumes play through ContinueButtonPressed.
		if (AudioListener.volume == 0)
		{
			AudioListener.volume = 1;
			unmuteButton_grp.SetActive(false);
			muteButton_grp.SetActive(true);
			ContinueButtonPressed();
		}
	}
	
	public void MuteButtonPressed ()
	{
		if (AudioListener.volume == 1)
		{
			AudioListener.volume = 0;
			muteButton_grp.SetActive(false);
			unmuteButton_grp.SetActive(true);
			ContinueButtonPressed();
		}
	}

	public void LeaderboardsButtonPressed ()
	{
		Social.ShowLeaderboardUI();
	}
	
	public void AchievementsButtonPressed ()
	{
		Social.ShowAchievementsUI();
	}

	public void EnableCheatButton () {
		cheatButton.SetActive (true);
	}

	public void EnableBonusButton () {
		bonusButton.SetActive (true);
		// The unlock is persisted at once instead of waiting for the next Save.
		appleBonusUnlocked = true;
		Save();
	}

	public void CheatButtonPressed () {
		MenuButton_grp.SetActive (false);
		cheatScreen_grp.SetActive (true);
	}

	public void CheatBackButtonPressed () {
		cheatScreen_grp.SetActive (false);
		MenuButton_grp.SetActive (true);
	}

	public void BonusButtonPressed() {
		bonusScreen.SetActive(true);
		MenuButton_grp.SetActive(false);
	}

	public void CloseBonusScreen() {
		bonusScreen.SetActive(false);
		MenuButton_grp.SetActive(true);
	}

	public void JoystickPrefsButtonPressed() {
		joystickPrefs_grp.SetActive(true);
		MenuButton_grp.SetActive(false);
		HUDManager.Instance.ShowJoystick();
	}

	public void JoystickPrefsBackButtonPressed() {
		MenuButton_grp.SetActive(true);
		joystickPrefs_grp.SetActive(false);
		HUDManager.Instance.HideJoystick();
	}

	public void UpdateJoystickHorizontal(int value) {
		// These three values are only stored here; Save writes them and Load restores them.
		joystickHorizontal = value;
	}

	public void UpdateJoystickVertical(int value) {
		joystickVertical = value;
	}

	public void UpdateJoystickScale(int value) {
		joystickScale = value;
	}

	#region Save and Load Game

	// Only allows the save data type to be read back from the save file
	private sealed class PlayerDataBinder : SerializationBinder
	{
		/// <summary>
		/// Deserialization only resolves PlayerData. Any other type name in the stream raises
		/// SerializationException, which Load treats as a corrupt save.
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			// Compares the namespace-qualified type name and ignores assemblyName.
			if (typeName == typeof(PlayerData).FullName)
			{
				return typeof(PlayerData);
			}
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}

	public void Save() {
		// BinaryFormatter is a type sepcializing in serialization and deserialization and requires the System.Runtime.Serialization.Formatters.Binary
		BinaryFormatter bf = new BinaryFormatter();

		// Create a FileStream stream object to convert the data into a file readable by Unity
		FileStream file = File.Create(Application.persistentDataPath + "/playerInfo.dat");

		// Create a PlayerData struct object (serializable) and save the game parameters within
		PlayerData data = new PlayerData();
		data.level1Checkpoint = level1Checkpoint;
		data.level2Checkpoint = level2Checkpoint;
		data.level3Checkpoint = level3Checkpoint;
		data.level4Checkpoint = level4Checkpoint;
		data.level1Time = level1Time;
		data.level2Time = level2Time;
		data.level3Time = level3Time;
		data.level4Time = level4Time;
		// Indexes 1 to 4 hold the levels numbered 2 to 5, and the lists must already have five
		// entries or this throws.
		data.level1Score = levelScores[1];
		data.level2Score = levelScores[2];
		data.level3Score = levelScores[3];
		data.level4Score = levelScores[4];
		data.finalLevel1Time = levelTimes[1];
		data.finalLevel2Time = levelTimes[2];
		data.finalLevel3Time = levelTimes[3];
		data.finalLevel4Time = levelTimes[4];
		data.totalTime = totalTime;
		data.totalScore = totalScore;
		data.level1Deaths = level1Deaths;
		data.level2Deaths = level2Deaths;
		data.level3Deaths = level3Deaths;
		data.level4Deaths = level4Deaths;
		data.maxLevel = maxLevel;

		data.level1Bonus1 = level1Bonus1;
		data.level1Bonus2 = level1Bonus2;
		data.level1Bonus3 = level1Bonus3;

		data.level2Bonus1 = level2Bonus1;
		data.level2Bonus2 = level2Bonus2;
		data.level2Bonus3 = level2Bonus3;
		
		data.level3Bonus1 = level3Bonus1;
		data.level3Bonus2 = level3Bonus2;
		data.level3Bonus3 = level3Bonus3;

		data.level4Bonus1 = level4Bonus1;
		data.level4Bonus2 = level4Bonus2;
		data.level4Bonus3 = level4Bonus3;

		data.final1Bonus1 = final1Bonus1;
		data.final1Bonus2 = final1Bonus2;
		data.final1Bonus3 = final1Bonus3;
		
		data.final2Bonus1 = final2Bonus1;
		data.final2Bonus2 = final2Bonus2;
		data.final2Bonus3 = final2Bonus3;
		
		data.final3Bonus1 = final3Bonus1;
		data.final3Bonus2 = final3Bonus2;
		data.final3Bonus3 = final3Bonus3;
		
		data.final4Bonus1 = final4Bonus1;
		data.final4Bonus2 = final4Bonus2;
		data.final4Bonus3 = final4Bonus3;


		data.bonusTotal = bonusTotal;
		
		data.appleBonusUnlocked = appleBonusUnlocked;


		data.level1EggGold = level1EggGold;
		data.level1EggSilver = level1EggSilver;
		data.level1EggBronze = level1EggBronze;
		data.level1EggBroken = level1EggBroken;
		
		data.level2EggGold = level2EggGold;
		data.level2EggSilver = level2EggSilver;
		data.level2EggBronze = level2EggBronze;
		data.level2EggBroken = level2EggBroken;
		
		data.level3EggGold = level3EggGold;
		data.level3EggSilver = level3EggSilver;
		data.level3EggBronze = level3EggBronze;
		data.level3EggBroken = level3EggBroken;
		
		data.level4EggGold = level4EggGold;
		data.level4EggSilver = level4EggSilver;
		data.level4EggBronze = level4EggBronze;
		data.level4EggBroken = level4EggBroken;



		data.cheatsUsed_Level1 = cheatsUsed_Level1;
		data.cheatsUsed_Level2 = cheatsUsed_Level2;
		data.cheatsUsed_Level3 = cheatsUsed_Level3;
		data.cheatsUsed_Level4 = cheatsUsed_Level4;

		data.joystickHorizontal = joystickHorizontal;
		data.joystickVertical = joystickVertical;
		data.joystickScale = joystickScale;

		// Serialize the data and save it in the file, then close the file, even if writing fails
		try {
			bf.Serialize(file, data);
		} finally {
			file.Close();
		}
	}

	// Data loading method
	public void Load() {

		// Check if the file we are trying to open exists
		if (File.Exists(Application.persistentDataPath + "/playerInfo.dat")) {

			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new PlayerDataBinder();

			// Open the file
			FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);

			// Deserialize the file to a usable object; a corrupt save counts as none, so the
			// file is closed and Awake goes on to load the levels.
			PlayerData data;
			try {
				// Only SerializationException, including the one from PlayerDataBinder, is caught
				// as a corrupt save.
				data = (PlayerData)bf.Deserialize(file);
			} catch (SerializationException) {
				// Returning here leaves every saved field at its default and firstPlay true.
				return;
			} finally {
				file.Close();
			}

			// Reached only after a successful read, which marks a returning player.
			firstPlay = false;

			// Update game variables with the ones from the file
			level1Checkpoint = data.level1Checkpoint;
			level2Checkpoint = data.level2Checkpoint;
			level3Checkpoint = data.level3Checkpoint;
			level4Checkpoint = data.level4Checkpoint;
			level1Time = data.level1Time;
			level2Time = data.level2Time;
			level3Time = data.level3Time;
			level4Time = data.level4Time;
			// Writes into existing list slots, so levelTimes and levelScores must already hold at
			// least five entries.
			levelTimes[1] = data.finalLevel1Time;
			levelTimes[2] = data.finalLevel2Time;
			levelTimes[3] = data.finalLevel3Time;
			levelTimes[4] = data.finalLevel4Time;
			levelScores[1] = data.level1Score;
			levelScores[2] = data.level2Score;
			levelScores[3] = data.level3Score;
			levelScores[4] = data.level4Score;
			totalTime = data.totalTime;
			totalScore = data.totalScore;
			level1Deaths = data.level1Deaths;
			level2Deaths = data.level2Deaths;
			level3Deaths = data.level3Deaths;
			level4Deaths = data.level4Deaths;
			maxLevel = data.maxLevel;

			level1Bonus1 = data.level1Bonus1;
			level1Bonus2 = data.level1Bonus2;
			level1Bonus3 = data.level1Bonus3;

			level2Bonus1 = data.level2Bonus1;
			level2Bonus2 = data.level2Bonus2;
			level2Bonus3 = data.level2Bonus3;

			level3Bonus1 = data.level3Bonus1;
			level3Bonus2 = data.level3Bonus2;
			level3Bonus3 = data.level3Bonus3;

			level4Bonus1 = data.level4Bonus1;
			level4Bonus2 = data.level4Bonus2;
			level4Bonus3 = data.level4Bonus3;

			final1Bonus1 = data.final1Bonus1;
			final1Bonus2 = data.final1Bonus2;
			final1Bonus3 = data.final1Bonus3;
			
			final2Bonus1 = data.final2Bonus1;
			final2Bonus2 = data.final2Bonus2;
			final2Bonus3 = data.final2Bonus3;
			
			final3Bonus1 = data.final3Bonus1;
			final3Bonus2 = data.final3Bonus2;
			final3Bonus3 = data.final3Bonus3;
			
			final4Bonus1 = data.final4Bonus1;
			final4Bonus2 = data.final4Bonus2;
			final4Bonus3 = data.final4Bonus3;

			bonusTotal = data.bonusTotal;

			appleBonusUnlocked = data.appleBonusUnlocked;

					
			level1EggGold = data.level1EggGold;
			level1EggSilver = data.level1EggSilver;
			level1EggBronze = data.level1EggBronze;
			level1EggBroken = data.level1EggBroken;
			
			level2EggGold = data.level2EggGold;
			level2EggSilver = data.level2EggSilver;
			level2EggBronze = data.level2EggBronze;
			level2EggBroken = data.level2EggBroken;
			
			level3EggGold = data.level3EggGold;
			level3EggSilver = data.level3EggSilver;
			level3EggBronze = data.level3EggBronze;
			level3EggBroken = data.level3EggBroken;
			
			level4EggGold = data.level4EggGold;
			level4EggSilver = data.level4EggSilver;
			level4EggBronze = data.level4EggBronze;
			level4EggBroken = data.level4EggBroken;


			cheatsUsed_Level1 = data.cheatsUsed_Level1;
			cheatsUsed_Level2 = data.cheatsUsed_Level2;
			cheatsUsed_Level3 = data.cheatsUsed_Level3;
			cheatsUsed_Level4 = data.cheatsUsed_Level4;

			joystickHorizontal = data.joystickHorizontal;
			joystickVertical = data.joystickVertical;
			joystickScale = data.joystickScale;
		}
	}

	#endregion
}
