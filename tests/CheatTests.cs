using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Cheats, sign-in and achievements, data files.
public class CheatTests : Play
{
	// The pause menu, the cheat screen with each of its four toggles, back and continue.
	static readonly string[] AllCheats = { "press GameManager.MenuButtonPressed", "press GameManager.CheatButtonPressed",
		"press CheatsManager.ToggleInvincibility", "press CheatsManager.TogglePurpleGas", "press CheatsManager.ToggleSuperSpeed",
		"press CheatsManager.ToggleFreePlay", "press GameManager.CheatBackButtonPressed", "press GameManager.ContinueButtonPressed" };

	// With every bonus the menu level shows the cheat button; its screen turns the cheats
	// on, and the warp into a level turns them off.
	[Fact]
	public void TheCheatScreenTurnsTheCheatsOnAndTheWarpTurnsThemOff()
	{
		Start("DEMO_A0");
		GameManager.Instance.bonusTotal = 12;
		GameManager.Instance.Save();
		Start("DEMO_A0");
		Do("wait 0.1", "touch Ground", "wait 1");
		Assert.True(Engine.Find("CheatButton").activeSelf);

		Do(AllCheats);
		Do("key D down", "wait 1", "key D up");
		Player hero = Player.Instance;
		GravityManager gravity = GravityManager.Instance;
		Assert.True(CheatsManager.Instance.cheatsUsed);
		Assert.True(hero.invinvibilityEnabled && hero.purpleGasEnabled && hero.superSpeedEnabled && gravity.freePlayEnabled);
		Assert.True(hero.transform.position.x < -10);	// gassed: D walks left, at more than the normal cap of 10
		Assert.False(Engine.Find("Background_grp").activeSelf);
		Assert.True(gravity.canRotate && gravity.zeroButton.gameObject.activeSelf && gravity.positiveButton.gameObject.activeSelf);

		Do("touch Warp1", "wait 0.1");
		Assert.False(CheatsManager.Instance.cheatsUsed);
		Assert.False(hero.invinvibilityEnabled || hero.purpleGasEnabled || hero.superSpeedEnabled || gravity.freePlayEnabled || hero.gassed);
		Assert.Equal(20, hero.maxSpeed);
		Assert.True(Engine.Find("Background_grp").activeSelf);
		Assert.False(gravity.canRotate || gravity.zeroButton.gameObject.activeSelf);
		Do("wait 8");
		Assert.Equal("DEMO_A1", Application.loadedLevelName);
	}

	// A cheated level: no damage, and at the finish "CHEATING!", a zero total, nothing saved and
	// nothing reported; the cheats are off after it.
	[Fact]
	public void ACheatedFinishSavesNothingAndReportsNothing()
	{
		StartWithEveryBonus();
		Do("wait 1");
		Do(AllCheats);
		Assert.True(GameManager.Instance.cheatsUsed_Level1);
		Do("touch Spikes", "wait 1", "leave Spikes");
		Assert.Equal(1f, Player.Instance.health);

		Log.Clear();
		Do("touch FinishGate", "wait 10");
		Assert.Equal("CHEATING!", Engine.Find("Score13").GetComponent<TextMesh>().text);
		Assert.Equal("0", Engine.Find("ScoreText6").GetComponent<TextMesh>().text);
		Do("wait 10");
		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		GameManager game = GameManager.Instance;
		Assert.Equal(1, game.maxLevel);
		Assert.Equal(0, game.levelScores[1]);
		Assert.Equal(0, game.levelTimes[1]);
		Assert.False(game.level1EggGold);
		Assert.Equal(12, game.bonusTotal);
		Assert.DoesNotContain(Log, line => line.Contains("LEADERBOARD_ID_SCORE_1") || line.Contains("_LEVEL_1") || line.Contains("_EGG"));
		Assert.False(Player.Instance.invinvibilityEnabled || Player.Instance.superSpeedEnabled || CheatsManager.Instance.cheatsUsed);
	}

	// A second press turns a cheat off but the level stays cheated; free play off gives back the
	// area's rules; a restart turns every cheat off and clears the slot's flag.
	[Fact]
	public void TogglingOffKeepsTheLevelCheatedAndARestartClearsIt()
	{
		StartWithEveryBonus();
		Do("wait 3");
		Do(AllCheats);
		Do("press GameManager.MenuButtonPressed", "press GameManager.CheatButtonPressed", "press CheatsManager.ToggleInvincibility",
			"press CheatsManager.ToggleFreePlay", "press GameManager.CheatBackButtonPressed");
		GravityManager gravity = GravityManager.Instance;
		Assert.False(Player.Instance.invinvibilityEnabled || gravity.freePlayEnabled);
		Assert.True(CheatsManager.Instance.cheatsUsed && GameManager.Instance.cheatsUsed_Level1);
		Assert.Equal(1, gravity.currentArea);
		Assert.False(gravity.canRotate || gravity.zeroButton.gameObject.activeSelf || gravity.positiveButton.gameObject.activeSelf);

		Do("press GameManager.RestartLevelPressed", "wait 8");
		Assert.False(Player.Instance.purpleGasEnabled || Player.Instance.superSpeedEnabled || Player.Instance.gassed);
		Assert.False(CheatsManager.Instance.cheatsUsed || GameManager.Instance.cheatsUsed_Level1);
		Assert.True(Engine.Find("Background_grp").activeSelf);
	}

	// Leaving for the menu turns the cheats off; the slot saved at a checkpoint keeps its flag,
	// which GetLevelStats reads back when the warp into that level is taken.
	[Fact]
	public void TheMenuTurnsCheatsOffAndTheWarpReadsTheSlotsFlagBack()
	{
		StartWithEveryBonus();
		Do("wait 7");
		Do(AllCheats);
		Do("touch CheckPoint1", "wait 0.5", "press GameManager.MenuButtonPressed", "press GameManager.LevelSelectButtonPressed", "wait 0.1");
		Assert.False(CheatsManager.Instance.cheatsUsed || Player.Instance.purpleGasEnabled || GravityManager.Instance.freePlayEnabled);
		Do("wait 8");
		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		Assert.True(GameManager.Instance.cheatsUsed_Level1);
		Assert.False(CheatsManager.Instance.cheatsUsed);

		Do("touch Ground", "wait 1", "touch Warp1", "wait 0.1");
		Assert.True(CheatsManager.Instance.cheatsUsed);
	}

	// Signed in at start; a finish reports the achievements and the scores, which the
	// Leaderboards and Achievements buttons print again.
	[Fact]
	public void SignedInAFinishReportsAndTheButtonsShowTheReports()
	{
		Start("DEMO_A1");
		Do("wait 0.1", "touch Ground", "wait 1");
		Assert.True(LogInManager.Instance.loggedIn && SocialManager.Instance.loggedIn);
		Assert.Contains(Log, line => line.StartsWith("Achievement YOUR_ACHIEVEMENT_ID_PLAYED_THE_WHOLE_THING: "));

		Do("touch FinishGate", "wait 0.1");
		float time = HUDManager.Instance.roundedTime;
		Do("wait 20");
		int score = GameManager.Instance.levelScores[1];
		Assert.True(score > 0);
		Assert.Contains("Achievement YOUR_ACHIEVEMENT_ID_LEVEL_1: 100", Log);
		Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID_SCORE_1: " + score, Log);
		Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID_TIME_1: " + (int)(time * 1000), Log);

		Log.Clear();
		Do("press GameManager.MenuButtonPressed", "press GameManager.LeaderboardsButtonPressed", "press GameManager.AchievementsButtonPressed");
		Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID_SCORE_1: " + score, Log);
		Assert.Contains("Achievement YOUR_ACHIEVEMENT_ID_LEVEL_1: 100", Log);
	}

	// Scores are truncated, times go in milliseconds, and nothing is reported while cheating or
	// signed out.
	[Fact]
	public void ReportsAreTruncatedAndSentOnlyWhileSignedInAndNotCheating()
	{
		Start("DEMO_A1");
		Do("wait 0.1");
		SocialManager social = SocialManager.Instance;
		Log.Clear();
		social.AddLeaderboardScore(12.9f, "TEST_SCORE");
		social.AddLeaderboardTime(12.3456f, "TEST_TIME");
		social.UnlockAchievement("TEST_UNLOCK");
		social.IncrementAchievement("TEST_STEPS");
		social.IncrementAchievement("TEST_STEPS");
		Assert.Contains("Leaderboard TEST_SCORE: 12", Log);
		Assert.Contains("Leaderboard TEST_TIME: 12345", Log);
		Assert.Contains("Achievement TEST_UNLOCK: 100", Log);
		Assert.Equal(new[] { "Achievement TEST_STEPS: 1", "Achievement TEST_STEPS: 2" }, Log.Where(l => l.Contains("TEST_STEPS")));

		Log.Clear();
		CheatsManager.Instance.ToggleSuperSpeed();
		Report(social);
		CheatsManager.Instance.ToggleSuperSpeed();
		Report(social);
		Assert.Empty(Log);

		CheatsManager.Instance.DisableCheats();
		social.loggedIn = false;
		Report(social);
		Assert.Empty(Log);
	}

	static void Report(SocialManager social)
	{
		social.AddLeaderboardScore(1, "TEST_SCORE");
		social.AddLeaderboardTime(1, "TEST_TIME");
		social.UnlockAchievement("TEST_UNLOCK");
		social.IncrementAchievement("TEST_STEPS");
	}

	// The data folder of the tests, with Resources/JSON and Resources/XML.
	string DataFolder()
	{
		string folder = Path.Combine(SaveFolder, "Data");
		Directory.CreateDirectory(Path.Combine(folder, "Resources", "JSON"));
		Directory.CreateDirectory(Path.Combine(folder, "Resources", "XML"));
		Application.dataPath = folder;
		return folder;
	}

	// SaveLevels writes the levels as indented JSON, and ReadJson reads the file back.
	[Fact]
	public void SaveLevelsWritesIndentedJsonThatReadJsonReadsBack()
	{
		Start("DEMO_A1");
		string folder = DataFolder();
		Do("wait 0.1", "press GameManager.SaveLevels");

		string file = File.ReadAllText(Path.Combine(folder, "Resources", "JSON", "Levels.json"));
		Assert.Contains("\n    {\n        \"name\" : \"DEMO_A1\",\n        \"number\" : 2\n    }", file.Replace("\r", ""));
		string json = JsonManager.ReadJson("/Resources/JSON/Levels.json");
		Assert.Equal(file, json);
		List<Level> levels = LitJson.JsonMapper.ToObject<List<Level>>(json);
		Assert.Equal(GameManager.Instance.levels.Select(l => l.name + l.number), levels.Select(l => l.name + l.number));
	}

	// XMLManager takes the records of the element type from the container named by the file,
	// and only those.
	[Fact]
	public void XmlManagerReadsTheTypedRecordsOfTheNamedContainer()
	{
		Start("DEMO_A1");
		string folder = DataFolder();
		File.WriteAllText(Path.Combine(folder, "Resources", "XML", "Worlds.xml"),
			"<Data><Worlds><Level><name>DEMO_A1</name><number>2</number></Level><Note>skip</Note>" +
			"<Level><name>DEMO_A2</name><number>3</number></Level></Worlds>" +
			"<Other><Level><name>DEMO_A9</name><number>9</number></Level></Other></Data>");

		Level[] levels = XMLManager.DeserializeArray<Level>("Level", "Worlds");
		Assert.Equal(new[] { "DEMO_A1 2", "DEMO_A2 3" }, levels.Select(l => l.name + " " + l.number));
	}
}
