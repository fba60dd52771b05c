/*
 * Runs scenes through timed command lists and checks the hero, the HUD and the saved game after
 * each stretch. Every fact first builds a level with Level or Start. It then alternates Do calls,
 * whose waits advance game time, with asserts read from singletons and from objects found by name.
 * Those reads go straight to live state, so each assert describes the moment after the last wait,
 * and moving a wait changes what is seen. Facts that reload the scene rely on Loads counting
 * scene-load entries in the log.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Damage, death and respawn, checkpoints and the save file, pickups, the HUD timer and help.
public class DamageTests : Play
{
	static HUDManager Hud { get { return HUDManager.Instance; } }
	/// <summary>
	/// The icon's state is read from the name of its material's main texture, so texture names such
	/// as healthIdle, healthHalf, healthWarning and healthDeath are what the asserts compare.
	/// </summary>
	static string Icon { get { return Engine.Find("HealthIcon").GetComponent<Renderer>().material.mainTexture.name; } }
	/// <summary>
	/// Returns false for a missing object and for an inactive one alike, so a hidden banner and a
	/// destroyed one read the same.
	/// </summary>
	static bool Shown(string name) { GameObject go = Engine.Find(name); return go != null && go.activeInHierarchy; }
	/// <summary>
	/// The first Start gives a count of 1, so 2 means DEMO_A1 was loaded once more after a death or
	/// restart.
	/// </summary>
	int Loads { get { return Log.Count(l => l == "Loaded scene DEMO_A1"); } }

	// A level with the hero standing on the ground.
	void Level(string scene = "DEMO_A1")
	{
		Start(scene);
		// The waits before and after the Ground touch let the scene settle and the hero register
		// as grounded before a fact's own steps run.
		Do("wait 0.5", "touch Ground", "wait 0.5");
	}

	[Fact]
	public void SpikesHurtLavaKillsAndTheHeroComesBackAtTheSpawnWithFullHealth()
	{
		Level();
		Do("touch Spikes 1 0", "wait 1", "leave Spikes");
		// A side touch of the spikes takes 0.1, so health goes from 1 to 0.9, and the health bar's
		// z scale tracks the same value.
		Assert.Equal(0.9f, Hero.health, 3);
		Assert.Equal(0.9f, Engine.Find("HealthBar").transform.localScale.z, 3);

		Do("touch Lava", "wait 0.5");
		Assert.Equal("Death", Engine.Find("GaryRealRig").GetComponent<Animation>().playing);
		Assert.Equal("healthDeath", Icon);
		Do("wait 1");
		Assert.Equal(1, Hud.deaths);
		Assert.True(Shown("DeathTick1"));
		// One second into the death the fader is mid-fade, so its alpha is checked against a range
		// rather than a single value.
		Assert.InRange(Engine.Find("ScreenFader").GetComponent<GUITexture>().color.a, 0.1f, 0.97f);
		Do("wait 3", "touch Ground", "wait 1");
		// After the reload the death tick stays shown while health, icon and position reset, with
		// x within one unit of 0 at the spawn.
		Assert.Equal(2, Loads);
		Assert.Equal(1f, Hero.health);
		Assert.Equal("healthIdle", Icon);
		Assert.InRange(Hero.transform.position.x, -1, 1);
		Assert.True(Shown("DeathTick1"));
	}

	[Fact]
	public void FurtherDamageWaitsTheDelayWhileTheHeroFlashesAndTheIconFollowsTheBands()
	{
		Level();
		Do("touch ElectricFence", "wait 0.6");
		// While the hero is invincible the rig alternates textures, showing invincible2 at 0.6 s
		// and invincible at 0.7 s after the touch.
		Assert.EndsWith("texture=invincible2", Show("GaryRealRig"));
		Do("wait 0.1");
		Assert.EndsWith("texture=invincible", Show("GaryRealRig"));
		Assert.Equal(0.75f, Hero.health, 3);
		Assert.Equal("healthIdle", Icon);
		Do("wait 1.1");
		// Each fence hit takes 0.25. The first lands at the touch, 1 to 0.75. At 1.8 s there is
		// still no second hit; by 2.7 s it has landed, giving 0.5 and the half icon. Two seconds
		// later the third gives 0.25 and the warning icon, so the repeat delay lies between 1.8
		// and 2.7 s.
		Assert.Equal(0.75f, Hero.health, 3);
		Do("wait 0.9");
		Assert.Equal(0.5f, Hero.health, 3);
		Assert.Equal("healthHalf", Icon);
		Do("wait 2");
		Assert.Equal(0.25f, Hero.health, 3);
		Assert.Equal("healthWarning", Icon);
		Do("leave ElectricFence", "wait 2");
		// Two seconds after leaving the fence, the hero's material is back on the normal texture,
		// and the bar still shows 0.25.
		Assert.Equal("normal", Hero.garyMaterial.mainTexture.name);
		Assert.Equal(0.25f, Engine.Find("HealthBar").transform.localScale.z, 3);
	}

	[Fact]
	public void FireAndRoachesHurtFromTheSideButAStompedRoachDoesNot()
	{
		Level();
		// Fire costs 0.25, so health goes from 1 to 0.75, and the 2.2 s wait lets the damage delay
		// pass before the roaches.
		Do("touch FireHole", "wait 0.2", "leave FireHole", "wait 2.2");
		Assert.Equal(0.75f, Hero.health, 3);
		Do("touch Cockroach 0 1", "wait 0.2", "leave Cockroach", "wait 0.2");
		// A 0 1 touch of the plain roach leaves health unchanged and turns its collider off, while
		// the spiked roach touched the same way takes 0.1, from 0.75 to 0.65.
		Assert.Equal(0.75f, Hero.health, 3);
		Assert.False(Engine.Find("Cockroach").GetComponent<Collider>().enabled);
		Do("touch CockroachSpiked 0 1", "wait 0.2", "leave CockroachSpiked", "wait 2.2");
		Assert.Equal(0.65f, Hero.health, 3);
		// The 5 s wait clears any damage delay, so the 1 0 touch of the plain roach takes another
		// 0.1, from 0.65 to 0.55.
		Do("wait 5", "touch Cockroach 1 0", "wait 0.2");
		Assert.Equal(0.55f, Hero.health, 3);
	}

	[Fact]
	public void DeadlyPiecesKillAtOnceAndOnlyARedBoxSquashes()
	{
		// Every piece gets a fresh level, so one death never carries into the next check. Any
		// two-number suffix is passed to touch as part of the command. Only the grey box, touched
		// like the red one, leaves the hero alive with the idle icon.
		foreach (string piece in new[] { "SpikesPurple", "Lava", "Rock", "BlockSpear", "MinecartTrack", "BoxPurple", "BoxRed 0 -1", "BoxGrey 0 -1" })
		{
			Level();
			Do("touch " + piece, "wait 0.2");
			bool kills = piece != "BoxGrey 0 -1";
			Assert.True((Hero.state == Player.State.Death) == kills, piece);
			Assert.Equal(kills ? "healthDeath" : "healthIdle", Icon);
		}
	}

	[Fact]
	public void ACheckpointSavesTheSlotAndTheHeroRespawnsThere()
	{
		Level();
		// After the 7 s wait, the checkpoint sets both the hero's i and level1Checkpoint to 1 and
		// writes the save file.
		Do("wait 7", "touch CheckPoint1", "wait 0.2");
		Assert.Equal(1, Hero.i);
		Assert.Equal(1, Game.level1Checkpoint);
		Assert.True(File.Exists(SaveFile));

		Do("touch Lava", "wait 4");
		Assert.Equal(2, Loads);
		// The reload after lava puts the hero at (42, 0.75, 0) instead of x 0, and both he and the
		// checkpoint play their respawn animations.
		Assert.Equal(new Vector3(42, 0.75f, 0), Hero.transform.position);
		Assert.Equal("Respawn", Engine.Find("GaryRealRig").GetComponent<Animation>().playing);
		Assert.Equal("respawn", Engine.Find("CheckPoint1").GetComponent<Animation>().playing);
		Do("wait 7");
		// Seven seconds later the used checkpoint has lost its collider while the next one keeps
		// its own.
		Assert.Null(Engine.Find("CheckPoint1").GetComponent<Collider>());
		Assert.NotNull(Engine.Find("CheckPoint2").GetComponent<Collider>());
	}

	[Fact]
	public void TheA4CheckpointKillsWithoutATickANewStartComesBackThereAndRestartClearsTheSlot()
	{
		Level();
		// The third checkpoint kills on touch, yet the death counter stays 0 while the slot still
		// advances to 3.
		Do("wait 7", "touch CheckPoint1", "touch CheckPoint2", "touch CheckPoint3", "wait 0.2");
		Assert.Equal(Player.State.Death, Hero.state);
		Do("wait 4");
		Assert.Equal(0, Hud.deaths);
		Assert.Equal(3, Hero.i);

		// A fresh Start of the same scene reads that slot and puts the hero at (342, 0.75, 0).
		Start("DEMO_A1");
		Do("wait 1");
		Assert.Equal(3, Hero.i);
		Assert.Equal(new Vector3(342, 0.75f, 0), Hero.transform.position);

		// A restart in the first seconds after a start still fades out and reloads.
		Do("press GameManager.MenuButtonPressed", "press GameManager.RestartLevelPressed", "wait 4", "touch Ground", "wait 0.5");
		// The restart clears the slot, its saved copy and the deaths, and brings the hero back
		// within one unit of x 0.
		Assert.Equal(0, Hero.i);
		Assert.Equal(0, Game.level1Checkpoint);
		Assert.Equal(0, Hud.deaths);
		Assert.InRange(Hero.transform.position.x, -1, 1);
	}

	[Fact]
	public void HealthFillsApplesCountAndABonusCoinShowsItsBannerAndCoin()
	{
		Level();
		Do("touch FireHole", "wait 0.2", "leave FireHole", "wait 2");
		// Fire left health at 0.75; the Health pickup fills it to 1 and is destroyed.
		Do("touch Health", "wait 0.2");
		Assert.Equal(1f, Hero.health);
		Assert.Null(Engine.Find("Health"));
		Do("touch Apple", "touch Bonus2", "wait 0.2");
		// One apple counts 1 and leaves the apple bonus locked, while Bonus2 shows only its own
		// banner and coin and raises the bonus count to 1.
		Assert.Equal(1, LevelManager.Instance.appleCount);
		Assert.False(Game.appleBonusUnlocked);
		Assert.True(Shown("BonusBanner2") && Shown("BonusCoin2"));
		Assert.False(Shown("BonusCoin1"));
		Assert.Equal(1, Hud.bonusCount);
		Do("wait 4");
		// After 4 s the banner is gone but the collected coin stays shown.
		Assert.False(Shown("BonusBanner2"));
		Assert.True(Shown("BonusCoin2"));
	}

	[Fact]
	public void The190thAppleUnlocksTheBonusButtonAndSavesAtOnce()
	{
		Level();
		Do("touch Apple");
		// Apple plus Apple2 to Apple189 makes 189 apples, one short of the unlock.
		for (int n = 2; n < 190; n++) Do("touch Apple" + n);
		Do("wait 0.2");
		Assert.False(Game.appleBonusUnlocked);
		Do("touch Apple190", "wait 0.2");
		Assert.True(Game.appleBonusUnlocked);
		Assert.True(Shown("AppleBonusBanner"));
		Do("press GameManager.MenuButtonPressed", "press GameManager.BonusButtonPressed");
		Assert.True(Shown("BonusScreen"));

		// The menu scene started afterwards still reads the flag as set and shows the bonus
		// button, so the unlock was saved without a checkpoint or a finish.
		Start("DEMO_A0");
		Do("wait 0.1");
		Assert.True(Game.appleBonusUnlocked);
		Assert.True(Engine.Find("BonusButton").activeSelf);
	}

	[Fact]
	public void TakenCoinsAreGoneAfterAReloadButBackAfterARestart()
	{
		Level();
		Do("touch Bonus1", "wait 0.2", "touch Lava", "wait 4");
		Assert.Equal(2, Loads);
		// The reloaded scene has no Bonus1 but keeps it counted, while the untouched Bonus2 is
		// back.
		Assert.Null(Engine.Find("Bonus1"));
		Assert.NotNull(Engine.Find("Bonus2"));
		Assert.True(Shown("BonusCoin1"));
		Assert.Equal(1, Hud.bonusCount);

		Do("press GameManager.MenuButtonPressed", "press GameManager.RestartLevelPressed", "wait 4");
		// A restart, unlike a death reload, brings Bonus1 back and sets the bonus count to 0.
		Assert.NotNull(Engine.Find("Bonus1"));
		Assert.False(Shown("BonusCoin1"));
		Assert.Equal(0, Hud.bonusCount);
	}

	[Fact]
	public void TheTimerTurnsTheDialsAndTheEggAndBarPassTheParTimes()
	{
		Level();
		Do("wait 12.9");
		Assert.Equal(13, Hud.roundedTime);
		// A time of 13 gives the digits 0, 1 and 3; 324 and 252 are 360 minus 36 times 1 and 3, so
		// each digit turns a dial back 36 degrees, and 0 stays at 0.
		Assert.Equal(new[] { 0f, 324f, 252f }, Hud.dials.Select(d => Mathf.Round(d.localEulerAngles.z)));
		Do("wait 17");
		// At about 30 s the award drops to Silver with the bar at two thirds. Each further 30 s
		// takes away a band and a third of the bar: Bronze at 60 s and Zero at 90 s.
		Assert.Equal(HUDManager.AwardState.Silver, Hud.awardState);
		Assert.Equal(2 / 3f, Hud.awardBar.localScale.y, 2);
		Do("wait 30");
		Assert.Equal(HUDManager.AwardState.Bronze, Hud.awardState);
		Assert.Equal(1 / 3f, Hud.awardBar.localScale.y, 2);
		Assert.True(Shown("Egg2") && !Shown("Egg1"));
		Do("wait 30");
		Assert.Equal(HUDManager.AwardState.Zero, Hud.awardState);
		Assert.Equal(0, Hud.awardBar.localScale.y);
		Do("wait 1.5");
		// The egg lags the band: Egg2 shows at Bronze, and Egg4 only 1.5 s after Zero.
		Assert.True(Shown("Egg4") && !Shown("Egg3"));
	}

	[Fact]
	public void EnteringALevelShowsTheSlotsDeathsAndTimeWhileAFreshStartResetsThem()
	{
		Start("DEMO_A0");
		Game.level1Checkpoint = 1; Game.level1Deaths = 3; Game.level1Time = 40;
		// The save is written from the menu scene, so entering A1 through Warp1 has to take the
		// slot, deaths and time from it.
		Game.Save();
		Level("DEMO_A0");
		Do("touch Warp1", "wait 5.5");
		Assert.Equal("DEMO_A1", Application.loadedLevelName);
		Assert.Equal(1, Hero.i);
		Assert.Equal(3, Hud.deaths);
		// Exactly the three saved deaths are ticked, and the timer resumes from the saved 40 s,
		// which keeps the award at Silver.
		Assert.True(Shown("DeathTick3") && !Shown("DeathTick4"));
		Assert.InRange(Hud.roundedTime, 40, 44);
		Assert.Equal(HUDManager.AwardState.Silver, Hud.awardState);
		Assert.Equal(2 / 3f - (Hud.roundedTime - 30) / 90, Hud.awardBar.localScale.y, 2);

		Do("press GameManager.MenuButtonPressed", "press GameManager.RestartLevelPressed", "wait 4");
		// The restart clears deaths, ticks and timer, which puts the award back to Gold.
		Assert.Equal(0, Hud.deaths);
		Assert.False(Shown("DeathTick1"));
		Assert.InRange(Hud.roundedTime, 0, 1);
		Assert.Equal(HUDManager.AwardState.Gold, Hud.awardState);
	}

	[Fact]
	public void AfterNewGameHelpOpensByItselfAndHoldsTheHeroUntilTheButtonClosesIt()
	{
		Start("Splash");
		Do("wait 10", "press SplashScreen.NewGamePressed", "wait 5", "press SplashScreen.SkipButtonPressed", "wait 3", "touch Ground", "touch InfoPage", "wait 0.3");
		Assert.True(Shown("InfoScreen") && Shown("InfoButton"));
		// While help is open the game is in the Info state and the hero's body is kinematic, so
		// physics cannot move him.
		Assert.Equal(GameManager.State.Info, Game.GameState);
		Assert.True(Hero.GetComponent<Rigidbody>().isKinematic);

		Do("press Info_BUTTON.helpActive", "wait 0.1");
		Assert.False(Shown("InfoScreen"));
		Assert.True(Shown("InfoQuestionMark"));
		// Closing help leaves only the question mark, returns the game to Play and hands the body
		// back to physics.
		Assert.Equal(GameManager.State.Play, Game.GameState);
		Assert.False(Hero.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void WithASaveTheButtonTogglesHelpNoFasterThanAFifthOfASecondAndLeavingHidesIt()
	{
		Start("DEMO_A1");
		// Saving first means this is not a new game, so touching InfoPage shows only the question
		// mark and the button.
		Game.Save();
		Level();
		Do("touch InfoPage", "wait 0.3");
		Assert.True(Shown("InfoQuestionMark") && Shown("InfoButton"));
		Assert.False(Shown("InfoScreen"));

		Do("press Info_BUTTON.helpActive", "wait 0.1", "press Info_BUTTON.helpActive", "wait 0.1");
		// The second press came 0.1 s after the first and was ignored, so help stays open; the
		// press 0.3 s after the last one counts and closes it.
		Assert.True(Shown("InfoScreen"));
		Do("wait 0.2", "press Info_BUTTON.helpActive", "wait 0.1");
		Assert.False(Shown("InfoScreen"));

		Do("press Info_BUTTON.helpActive", "wait 0.3", "leave InfoPage", "wait 0.1");
		// Leaving InfoPage hides screen, mark and button together, even right after help was
		// opened, and the game ends in Play.
		Assert.False(Shown("InfoScreen") || Shown("InfoQuestionMark") || Shown("InfoButton"));
		Assert.Equal(GameManager.State.Play, Game.GameState);
	}
}
