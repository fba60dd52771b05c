/*
 * Plays the title scene through its buttons and checks where each choice leads and what happens to
 * the save file. Saved writes a save from the menu level and returns to the title, so the tests
 * that need a save start with the load button showing.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The title, and the start of the game.
public class StartTests : Play
{
	[Fact]
	public void NewGameFromTheTitleReachesTheMenuLevelWithTheHud()
	{
		Start("Splash");
		Do("wait 10", "press SplashScreen.NewGamePressed", "wait 5", "press SplashScreen.SkipButtonPressed", "wait 3");

		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		// The menu level is loaded with Main added on top, and the log records it.
		Assert.Contains("Loaded scene Main (additive)", Log);
		Assert.Equal(1, GameManager.Instance.currentLevel.number);
		Assert.True(Engine.Find("HUD").activeSelf);
		Assert.False(Engine.Find("Loading").activeSelf);
	}

	[Fact]
	public void TheLogoFadesBeforeThePlayButtonAndTheIntroRunsToTheMenuLevel()
	{
		Start("Splash");
		Do("wait 4");
		Assert.True(Engine.Find("LogoScreen").activeSelf);
		Do("wait 6");
		Assert.False(Engine.Find("LogoScreen").activeSelf);
		Assert.True(Engine.Find("PlayButton").activeSelf);
		Assert.False(Engine.Find("LoadGameButton").activeSelf);

		Do("press SplashScreen.NewGamePressed", "wait 20");
		// Twenty seconds after new game the intro text is still on screen in the title scene. Ten
		// seconds later the menu level has loaded.
		Assert.Equal("Splash", Application.loadedLevelName);
		Assert.Equal("BUT IT WASN'T AVAILABLE AT THIS TIME", Engine.Find("IntroText").GetComponent<UnityEngine.UI.Text>().text);
		Do("wait 10");
		Assert.Equal("DEMO_A0", Application.loadedLevelName);
	}

	[Fact]
	public void LoadGameIsRefusedWithoutASave()
	{
		Start("Splash");
		Do("wait 10", "press SplashScreen.LoadGamePressed", "wait 5");
		Assert.Equal("Splash", Application.loadedLevelName);
		Assert.True(Engine.Find("PlayButton").activeSelf);
	}

	/// <summary>
	/// Ten seconds on the title lets the logo finish and the buttons show before a test presses
	/// them.
	/// </summary>
	void Saved()
	{
		Start("DEMO_A0");
		GameManager.Instance.Save();
		Start("Splash");
		Do("wait 10");
	}

	[Fact]
	public void WithASaveNewGameAsksFirstAndYesDeletesTheSave()
	{
		Saved();
		Assert.True(Engine.Find("LoadGameButton").activeSelf);

		Do("press SplashScreen.NewGamePressed");
		Assert.True(Engine.Find("Overwrite").activeSelf);
		Do("press SplashScreen.NoPressed");
		Assert.False(Engine.Find("Overwrite").activeSelf);
		Assert.True(Engine.Find("PlayButton").activeSelf);
		// Answering no keeps the save. Answering yes deletes it before anything loads.
		Assert.True(File.Exists(SaveFile));

		Do("press SplashScreen.NewGamePressed", "press SplashScreen.YesPressed");
		Assert.False(File.Exists(SaveFile));
	}

	[Fact]
	public void LoadGameKeepsTheSaveAndLoadsTheMenuLevel()
	{
		Saved();
		Do("press SplashScreen.LoadGamePressed", "wait 3");

		Assert.Equal("DEMO_A0", Application.loadedLevelName);
		Assert.True(File.Exists(SaveFile));
		// Loading the save leaves the file in place and clears firstPlay.
		Assert.False(GameManager.Instance.firstPlay);
	}
}
