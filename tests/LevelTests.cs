/*
 * Checks scene loading and the saved game across doors, finishes, deaths and menu buttons. Facts
 * often set GameManager fields in the DEMO_A0 menu scene, call Save, then start another scene, so
 * the load path has to read the save back. Results come from GameManager fields, HUDManager
 * values, active flags, TextMesh texts and the scene-load entries in Log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Level loading, the finish and the doors, the pause menu.
public class LevelTests : Play
{
	/// <summary>
	/// Uses activeSelf, so an object under an inactive parent still counts as on.
	/// </summary>
	static bool On(string name) { return Engine.Find(name).activeSelf; }
	static string Text(string name) { return Engine.Find(name).GetComponent<TextMesh>().text; }

	[Fact]
	public void ALevelLoadsMainAndStartsAtTheSlotsCheckpointWithItsAreaRules()
	{
		Start("DEMO_A0");
		Game.level2Checkpoint = 1;
		Game.Save();
		// DEMO_A2 is level number 3 and uses the level2 slot, so checkpoint 1 there starts the
		// hero at x 42.
		Start("DEMO_A2");
		Do("wait 0.1");

		// Main is loaded additively on top of the level. The HUD is on and the loading panel off,
		// and the scene shows the positive gravity button but not zero.
		Assert.Contains("Loaded scene Main (additive)", Log);
		Assert.Equal(3, Game.currentLevel.number);
		Assert.Equal(42, Player.Instance.transform.position.x, 1);
		Assert.True(On("HUD"));
		Assert.False(On("Loading"));
		Assert.True(On("PositiveButton"));
		Assert.False(On("ZeroButton"));
		Assert.True(On("LevelNamePlate3"));
		Assert.Equal(30, HUDManager.Instance.goldEggTime);
		Assert.Equal(90, HUDManager.Instance.bronzeEggTime);
	}

	[Fact]
	public void ACorruptSaveCountsAsNoneAndTheLevelStillLoads()
	{
		System.IO.Directory.CreateDirectory(SaveFolder);
		// An unreadable save counts as no save: firstPlay is true and the level loads as usual.
		// After one Save the next start finds a valid file.
		System.IO.File.WriteAllText(SaveFile, "not a save");
		Start("DEMO_A1");
		Do("wait 0.1");
		Assert.Equal(2, Game.currentLevel.number);
		Assert.True(Game.firstPlay);
		Game.Save();
		Start("DEMO_A1");
		Assert.False(Game.firstPlay);
	}

	[Fact]
	public void DoorsLoadTheNextAndPreviousLevelAFrameAfterTheLoadingPanel()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 0.1", "touch DoorNext", "wait 0.03");
		// 0.03 s after the door, the loading panel has replaced the HUD but the old scene is still
		// loaded; the next 0.03 s brings the new level.
		Assert.True(On("Loading"));
		Assert.False(On("HUD"));
		Assert.Equal("DEMO_A1", Application.loadedLevelName);

		Do("wait 0.03");
		Assert.Equal("DEMO_A2", Application.loadedLevelName);
		Do("wait 0.1", "touch Ground", "touch DoorPrevious", "wait 0.3");
		Assert.Equal("DEMO_A1", Application.loadedLevelName);
		Assert.Equal(2, Game.currentLevel.number);
	}

	[Fact]
	public void OnlyTheHeroEndsTheLevelAtItsWarp()
	{
		Start("DEMO_A1");
		// The red box pushed into the warp loads nothing in 4 s; only the hero's touch loads
		// DEMO_A2.
		Do("touch Ground", "wait 0.5", "touch BoxRed LevelWarp", "wait 4");
		Assert.Equal("DEMO_A1", Application.loadedLevelName);
		Assert.Equal(GameManager.State.Play, Game.GameState);
		Do("touch LevelWarp", "wait 4");
		Assert.Equal("DEMO_A2", Application.loadedLevelName);
	}

	[Fact]
	public void ADeathFadesOutWithTheLoadingEggsAndTheReloadKeepsTheDeath()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 1", "touch Lava", "wait 2");
		Assert.True(On("LoadingGroup"));
		Assert.True(On("LoadingEgg1"));

		Do("wait 2");
		// Four seconds after the lava the scene has reloaded with the death counted and ticked; by
		// 7 s the fader is disabled and the loading group hidden.
		Assert.Equal(2, Log.Count(l => l == "Loaded scene DEMO_A1"));
		Assert.Equal(1, HUDManager.Instance.deaths);
		Assert.True(On("DeathTick1"));
		Do("wait 3");
		Assert.False(Engine.Find("ScreenFader").GetComponent<GUITexture>().enabled);
		Assert.False(On("LoadingGroup"));
	}

	[Fact]
	public void TheFinishScoresTheRunLineByLineSavesItAndLoadsTheMenu()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 1", "touch Bonus1", "wait 1", "touch FinishGate", "wait 0.5");
		Assert.True(Engine.Find("FinishGateGold").GetComponent<AudioSource>().isPlaying);
		Assert.Equal("FinishStart", Engine.Find("GaryRealRig").GetComponent<Animation>().playing);
		Assert.Equal(GameManager.State.Finish, Game.GameState);

		Do("wait 2");
		Assert.Equal("FinishGold", Engine.Find("GaryRealRig").GetComponent<Animation>().playing);
		Assert.True(On("Score1"));
		Assert.False(On("Score3"));
		// The shown lines add up: 10000 + 299400 + 100000 + 50000 + 10000 = 469400, the total in
		// ScoreText6.
		Assert.Equal("10000", Text("ScoreText0"));
		Assert.Equal("299400", Text("ScoreText1"));
		Assert.Equal("100000", Text("ScoreText2"));
		Assert.Equal("(Gold) 50000", Text("ScoreText3"));
		Assert.Equal("10000", Text("ScoreText4"));
		Assert.Equal("469400", Text("ScoreText6"));
		Do("wait 13");
		// The score lines turn on one at a time; 13 s later Score16 is on, and Score13 holds one
		// of the listed praise words.
		Assert.True(On("Score16"));
		Assert.Contains(Text("Score13"), new[] { "SIZZLING!", "SCRUMPTIOUS!", "WONDERFUL!", "YUMMY!", "VICTORIOUS!", "UNSTOPPABLE!", "ENVIOUS" });

		Do("wait 5");
		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		// Back in the menu, the save holds max level 2 and the score as both level and total
		// score. It also holds a run time of 1 to 2 s, the coin and the gold egg, with the
		// checkpoint slot cleared.
		Assert.Equal(2, Game.maxLevel);
		Assert.Equal(469400, Game.levelScores[1]);
		Assert.Equal(469400, Game.totalScore);
		Assert.InRange(Game.levelTimes[1], 1, 2);
		Assert.True(Game.final1Bonus1);
		Assert.Equal(1, Game.bonusTotal);
		Assert.True(Game.level1EggGold);
		Assert.Equal(0, Game.level1Checkpoint);
	}

	[Fact]
	public void AReplayKeepsTheBetterSavedScoreTimeAndMaxLevel()
	{
		Start("DEMO_A0");
		Game.maxLevel = 3;
		Game.levelScores[1] = Game.totalScore = 900000;
		Game.levelTimes[1] = Game.totalTime = 1;
		Game.final1Bonus1 = true;
		Game.bonusTotal = 1;
		Game.Save();
		Start("DEMO_A1");
		Do("touch Ground", "wait 3", "touch Bonus1", "touch Bonus2", "wait 1", "touch FinishGate", "wait 25");

		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		// The saved run beats the replay on score and time, so those stay; Bonus2 is new, raising
		// the bonus total from 1 to 2.
		Assert.Equal(3, Game.maxLevel);
		Assert.Equal(900000, Game.totalScore);
		Assert.Equal(1, Game.levelTimes[1]);
		Assert.Equal(2, Game.bonusTotal);
		Assert.True(Game.final1Bonus2);
	}

	[Fact]
	public void ACheatedSlowRunGetsTheBrokenEggAndSavesNoBests()
	{
		StartWithEveryBonus();
		Do("wait 1", "press GameManager.MenuButtonPressed", "press GameManager.CheatButtonPressed", "press CheatsManager.ToggleInvincibility",
			"press GameManager.CheatBackButtonPressed", "press GameManager.ContinueButtonPressed", "wait 91", "touch FinishGate", "wait 0.5");
		// 91 s is past the 90 s bronze time and invincibility was on, so the broken gate sounds,
		// praise becomes CHEATING! and the total is 0.
		Assert.True(Engine.Find("FinishGateBroken").GetComponent<AudioSource>().isPlaying);
		Do("wait 2");
		Assert.Equal("(Broken) 1", Text("ScoreText3"));
		Assert.Equal("CHEATING!", Text("Score13"));
		Assert.Equal("0", Text("ScoreText6"));

		Do("wait 23");
		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		// Nothing from the run is saved: max level stays 1, no level score, and neither the broken
		// egg nor the cheat flag is stored.
		Assert.Equal(1, Game.maxLevel);
		Assert.Equal(0, Game.levelScores[1]);
		Assert.False(Game.level1EggBroken);
		Assert.False(Game.cheatsUsed_Level1);
	}

	[Fact]
	public void TheMenuPausesPlayAndContinues()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 1", "press GameManager.MenuButtonPressed");
		float time = HUDManager.Instance.currentTime;
		Do("wait 2");
		Assert.Equal(GameManager.State.Pause, Game.GameState);
		Assert.True(On("MenuButtons"));
		// time is read when the menu opens; 2 s of pause leave it unchanged, and 1 s after
		// Continue it is 1 s larger.
		Assert.Equal(time, HUDManager.Instance.currentTime);

		Do("press GameManager.ContinueButtonPressed", "wait 1");
		Assert.Equal(GameManager.State.Play, Game.GameState);
		Assert.False(On("MenuButtons"));
		Assert.Equal(time + 1, HUDManager.Instance.currentTime, 2);
	}

	[Fact]
	public void TheMenuDoesNotOpenDuringADeathOrTheFinish()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 1", "touch Lava", "wait 0.1", "press GameManager.MenuButtonPressed");
		Assert.False(On("MenuButtons"));
		Do("wait 5", "touch Ground", "wait 1", "touch FinishGate", "wait 0.1", "press GameManager.MenuButtonPressed");
		Assert.False(On("MenuButtons"));
		// Menu presses during the death and the finish are ignored, and the finish keeps its
		// state.
		Assert.Equal(GameManager.State.Finish, Game.GameState);
	}

	[Fact]
	public void RestartClearsTheSlotAndTheHeroComesBackAtTheStart()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 8", "touch CheckPoint1", "touch Bonus1", "wait 1");
		Assert.Equal(1, Game.level1Checkpoint);
		Do("press GameManager.MenuButtonPressed", "press GameManager.RestartLevelPressed", "wait 6");

		// The restart reloads once, clears slot, deaths and coins, restores Bonus1 and starts the
		// timer from 0.
		Assert.Equal(2, Log.Count(l => l == "Loaded scene DEMO_A1"));
		Assert.Equal(0, Player.Instance.transform.position.x, 1);
		Assert.Equal(0, Game.level1Checkpoint);
		Assert.Equal(0, HUDManager.Instance.deaths);
		Assert.Equal(0, HUDManager.Instance.bonusCount);
		Assert.NotNull(Engine.Find("Bonus1"));
		Assert.InRange(HUDManager.Instance.currentTime, 0, 3);
	}

	[Fact]
	public void LevelSelectSavesTheSlotAndGoesBackToTheMenuLevel()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 8", "touch CheckPoint1", "wait 5", "press GameManager.MenuButtonPressed", "press GameManager.LevelSelectButtonPressed", "wait 5");

		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		// Level select stores the slot and the time so far, about 13 s after the ground touch.
		Assert.Equal(1, Game.level1Checkpoint);
		Assert.InRange(Game.level1Time, 12, 14);
	}

	[Fact]
	public void TheMenuScreensOpenAndCloseAndMuteTurnsTheSoundOff()
	{
		StartWithEveryBonus();
		Do("wait 1", "press GameManager.MenuButtonPressed", "press GameManager.ControlsButtonPressed");
		Assert.True(On("ControlsScreen"));
		Assert.False(On("MenuButtons"));
		Do("press GameManager.CloseControls", "press GameManager.CheatButtonPressed");
		Assert.True(On("CheatScreen"));
		Do("press GameManager.CheatBackButtonPressed", "press GameManager.BonusButtonPressed");
		Assert.True(On("BonusScreen"));
		Do("press GameManager.CloseBonusScreen");
		Assert.False(On("BonusScreen"));
		Assert.True(On("MenuButtons"));

		Do("press GameManager.MuteButtonPressed");
		Assert.Equal(0, AudioListener.volume);
		Assert.True(On("UnmuteButton"));
		Assert.Equal(GameManager.State.Play, Game.GameState);
		Do("press GameManager.MenuButtonPressed", "press GameManager.UnmuteButtonPressed");
		Assert.Equal(1, AudioListener.volume);
		Assert.True(On("MuteButton"));
		Assert.False(On("MenuButtons"));
		// shown is the log length before the achievements press, so only entries that press writes
		// are searched.
		int shown = Log.Count;
		Do("press GameManager.MenuButtonPressed", "press GameManager.AchievementsButtonPressed");
		Assert.Contains("Achievement ACHIEVEMENT_ID_CONTROLS: 100", Log.Skip(shown));
	}

	[Fact]
	public void QuitSavesTheSlotAndTheJoystickSettingsThatTheNextStartReads()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 8", "touch CheckPoint1", "wait 1", "press GameManager.MenuButtonPressed", "press GameManager.JoystickPrefsButtonPressed");
		Assert.True(On("JoystickPrefs"));
		Do("press GameManager.UpdateJoystickHorizontal 3", "press GameManager.UpdateJoystickVertical 4",
			"press GameManager.UpdateJoystickScale 5", "press GameManager.JoystickPrefsBackButtonPressed", "press GameManager.QuitButtonPressed");
		// The joystick values and slot stored at quit are what the next Start reads back.
		Assert.True(Engine.QuitRequested);

		Start("DEMO_A1");
		Assert.Equal(1, Game.level1Checkpoint);
		Assert.Equal(3, Game.joystickHorizontal);
		Assert.Equal(4, Game.joystickVertical);
		Assert.Equal(5, Game.joystickScale);
	}
}
