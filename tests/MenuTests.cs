/*
 * Writes a save from the menu scene, starts that scene again and checks how it shows scores,
 * times, locks and bonuses. Labels are read through Label, or through Show with a path where names
 * repeat.
 */
using UnityEngine;
using Xunit;

// The menu level: scores, times, locks, bonuses and the warps.
public class MenuTests : Play
{
	[Fact]
	public void TheMenuShowsTheSavedScoresTimesAndBonuses()
	{
		Start("DEMO_A0");
		GameManager game = GameManager.Instance;
		game.maxLevel = 5;
		game.levelScores[1] = 1234;
		game.levelTimes[1] = 125;
		game.totalScore = 1234;
		game.totalTime = 3725;
		game.bonusTotal = 12;
		game.final2Bonus3 = true;
		game.Save();
		Start("DEMO_A0");
		Do("wait 0.1");

		Assert.Equal("1234", Label("LevelScore1", "Score"));
		// 125 s shows as 02:05 for level 1, and the 3725 s total as 01:02:05, since 3600 + 120 + 5
		// = 3725.
		Assert.Equal("02", Label("LevelScore1", "Minutes"));
		Assert.Equal("05", Label("LevelScore1", "Seconds"));
		Assert.Equal("01", Label("LevelScore0", "Hours"));
		Assert.Equal("02", Label("LevelScore0", "Minutes"));
		Assert.Equal("05", Label("LevelScore0", "Seconds"));
		Assert.Null(Engine.Find("Lock1"));
		// Max level 5 removes Lock1 and shows the level 5 group.
		Assert.True(Engine.Find("Level5GRP").activeSelf);
		Assert.Equal("12", Engine.Find("BonusCount").GetComponent<TextMesh>().text);
		// final2Bonus3 lights Final6 alone, level 2's third coin at three per level.
		Assert.True(Engine.Find("Final6").activeSelf);
		Assert.False(Engine.Find("Final5").activeSelf);
		Assert.True(Engine.Find("CheatButton").activeSelf);
	}

	[Fact]
	public void AFirstPlayShowsNoScoresAndKeepsLevelFiveAndTheCheatsHidden()
	{
		Start("DEMO_A0");
		Do("wait 0.1");

		Assert.Null(Label("LevelScore1", "Score"));
		Assert.Equal("0", Label("LevelScore0", "Score"));
		Assert.Null(Engine.Find("Lock4"));
		Assert.False(Engine.Find("Level5GRP").activeSelf);
		Assert.False(Engine.Find("CheatButton").activeSelf);
	}

	// The totals' labels share their names with each level's, so a level's own is read by its path.
	[Fact]
	public void AFinishedLevelsOwnScoreLabelIsReadByItsPath()
	{
		Start("DEMO_A1");
		Do("touch Ground", "wait 1", "touch FinishGate", "wait 25.1");
		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		Assert.EndsWith("text=\"" + Game.levelScores[1] + "\"", Show("LevelScore1/Score"));
		Assert.EndsWith("text=\"\"", Show("LevelScore2/Score"));
	}

	/// <summary>
	/// Returns the text of the first TextMesh below score that has the given name, or "missing"
	/// when none matches. A null result therefore means the label exists but holds no text.
	/// </summary>
	static string Label(string score, string name)
	{
		foreach (TextMesh text in Engine.Find(score).GetComponentsInChildren<TextMesh>())
			if (text.name == name) return text.text;
		return "missing";
	}
}
