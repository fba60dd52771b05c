// The game's scenes, built in code as the engine would build them from the scene files: objects,
// components and the inspector fields that the scripts read.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	// One physic material asset for the ground of every level, which the hero's Player bounces.
	static PhysicMaterial GroundMaterial;

	/// <summary>
	/// Every scene name from Levels.json maps to a builder: level number 1 gets the menu and all
	/// other levels get the shared level layout. The cast gives the conditional operator one
	/// delegate type to return.
	/// </summary>
	public static void Register()
	{
		// A new material is made on each Register, so the level grounds, the hero's
		// groundPhysicsMaterial and the gravity manager's groundMaterial built after it all refer
		// to this one instance.
		GroundMaterial = new PhysicMaterial();
		Engine.Scenes["Splash"] = SplashScene;
		Engine.Scenes["Main"] = MainScene;
		foreach (Level level in LitJson.JsonMapper.ToObject<List<Level>>(LevelsText().text))
			Engine.Scenes[level.name] = level.number == 1 ? MenuScene : (System.Action)LevelScene;
	}

	// Which object holds the button that calls each method, as a scene's click wiring says; `press`
	// refuses such a method while that object is not shown.
	public static readonly Dictionary<string, GameObject> Buttons = new Dictionary<string, GameObject>();

	/// <summary>
	/// The key is "Object.Method", which is the form `press` uses; registering the same key again
	/// replaces its holder.
	/// </summary>
	static void Button(GameObject holder, params string[] presses)
	{
		foreach (string press in presses) Buttons[press] = holder;
	}

	static TextAsset LevelsText()
	{
		// The file is read again on every call, from the base folder that Program.Start set as
		// dataPath; if the file is missing, the read throws.
		return new TextAsset(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "JSON", "Levels.json")));
	}

	public static void SplashScene()
	{
		SplashScreen splash = Add<SplashScreen>("SplashScreen");
		GameObject ui = splash.gameObject;
		// The buttons and groups start inactive, so `press` refuses their methods until the splash
		// script shows them.
		splash.playButton = Obj("PlayButton", ui, active: false);
		splash.splashScreenFader = Add<Image>("Fader", ui);
		splash.splashScreenFader.color = Color.black;
		splash.splashScreen = Obj("SplashScreen", ui);
		splash.logoScreen = Obj("LogoScreen", ui);
		splash.introText = Add<Text>("IntroText", ui);
		splash.sorryText = Obj("SorryText", ui, active: false);
		splash.loadGameButton = Obj("LoadGameButton", ui, active: false);
		splash.loadGameButtonIMG = Obj("LoadGameButtonIMG", ui, active: false);
		splash.skipButtonGRP = Obj("SkipButton", ui, active: false);
		splash.overwrite_grp = Obj("Overwrite", ui, active: false);
		splash.LevelMusic = Sound("LevelMusic", ui);
		splash.IntroStoryMusic = Sound("IntroStoryMusic", ui);
		Button(splash.playButton, "SplashScreen.NewGamePressed");
		Button(splash.loadGameButton, "SplashScreen.LoadGamePressed");
		Button(splash.skipButtonGRP, "SplashScreen.SkipButtonPressed");
		// Yes and No share one group, so both can be pressed only while the overwrite prompt is
		// shown.
		Button(splash.overwrite_grp, "SplashScreen.YesPressed", "SplashScreen.NoPressed");
	}

	public static void MainScene()
	{
		GameObject main = Obj("Main");
		MenuManager menu = Add<MenuManager>("MenuManager", main);
		// The panel named HUD is the parent of every HUD object below, so hiding it hides them all
		// together.
		Add<UIPanel>("Loading", menu.gameObject);
		GameObject hud = Add<UIPanel>("HUD", menu.gameObject).gameObject;
		Add<UIPanel>("Splash", menu.gameObject);

		Add<LogInManager>("LogInManager", main);
		Add<SocialManager>("SocialManager", main);
		Add<CheatsManager>("CheatsManager", main);

		GameManager game = Add<GameManager>("GameManager", main);
		// The score and time lists each hold six zeros, the same count as the level name plates
		// made further down.
		game.startLevel = "DEMO_A0";
		game.levelsText = LevelsText();
		game.levelScores = Enumerable.Repeat(0, 6).ToList();
		game.levelTimes = Enumerable.Repeat(0, 6).ToList();
		game.joystick = Obj("Joystick", hud);
		game.MenuButton_grp = Obj("MenuButtons", hud, active: false);
		game.controlsScreen = Obj("ControlsScreen", hud, active: false);
		game.cheatScreen_grp = Obj("CheatScreen", hud, active: false);
		// The cheat and bonus buttons are children of MenuButtons, so they count as shown only
		// while both they and that group are active.
		game.cheatButton = Obj("CheatButton", game.MenuButton_grp, active: false);
		game.bonusButton = Obj("BonusButton", game.MenuButton_grp, active: false);
		game.bonusScreen = Obj("BonusScreen", hud, active: false);
		game.muteButton_grp = Obj("MuteButton", game.MenuButton_grp);
		game.unmuteButton_grp = Obj("UnmuteButton", game.MenuButton_grp, active: false);
		game.joystickPrefs_grp = Obj("JoystickPrefs", hud, active: false);
		// MenuButton starts active, so its method can be pressed whenever the HUD is shown.
		Button(Obj("MenuButton", hud), "GameManager.MenuButtonPressed");
		Button(game.MenuButton_grp, "GameManager.ContinueButtonPressed", "GameManager.ControlsButtonPressed", "GameManager.RestartLevelPressed",
			"GameManager.LevelSelectButtonPressed", "GameManager.QuitButtonPressed", "GameManager.LeaderboardsButtonPressed",
			"GameManager.AchievementsButtonPressed", "GameManager.JoystickPrefsButtonPressed");
		Button(game.muteButton_grp, "GameManager.MuteButtonPressed");
		Button(game.unmuteButton_grp, "GameManager.UnmuteButtonPressed");
		Button(game.controlsScreen, "GameManager.CloseControls");
		Button(game.cheatButton, "GameManager.CheatButtonPressed");
		Button(game.cheatScreen_grp, "GameManager.CheatBackButtonPressed", "CheatsManager.ToggleInvincibility",
			"CheatsManager.TogglePurpleGas", "CheatsManager.ToggleSuperSpeed", "CheatsManager.ToggleFreePlay");
		Button(game.bonusButton, "GameManager.BonusButtonPressed");
		Button(game.bonusScreen, "GameManager.CloseBonusScreen");
		Button(game.joystickPrefs_grp, "GameManager.JoystickPrefsBackButtonPressed", "GameManager.UpdateJoystickHorizontal",
			"GameManager.UpdateJoystickVertical", "GameManager.UpdateJoystickScale");

		HUDManager hudManager = Add<HUDManager>("HUDManager", main);
		hudManager.gameObject.AddComponent<Renderer>();
		hudManager.HUDScaler = Obj("HUDScaler", hud);
		// Many names its objects from 1, so these are DeathTick1 to DeathTick41, and all of them
		// start hidden.
		hudManager.DeathTicks = Many("DeathTick", 41, hud, false).ToList();
		hudManager.LevelNamePlates = Many("LevelNamePlate", 6, hud, false).ToList();
		hudManager.BonusBanner = Many("BonusBanner", 3, hud, false).ToList();
		hudManager.BonusCoins = Many("BonusCoin", 3, hud, false).ToList();
		hudManager.eggs = Many("Egg", 4, hud).Select(egg => Clips(egg, "Action")).ToArray();
		hudManager.dials = Many("Dial", 3, hud).Select(dial => dial.transform).ToArray();
		hudManager.healthBar = Obj("HealthBar", hud).transform;
		hudManager.awardBar = Obj("AwardBar", hud).transform;
		hudManager.keyBanner = Obj("KeyBanner", hud);
		hudManager.appleBonusBanner = Obj("AppleBonusBanner", hud);
		hudManager.cheatsBanner = Obj("CheatsBanner", hud);
		hudManager.joystick = game.joystick;
		hudManager.multiple01_TEX = Tex("multiple01");

		Player player = Add<Player>("Player", main, layer: "Player");
		GameObject hero = player.gameObject;
		Body(hero);
		// The hero's collider sits on a child on the Player layer; `touch` with a single name uses
		// it as the first collider.
		player.collider = Box(Obj("Collider", hero, layer: "Player"));
		player.rigRotator = Obj("RigRotator", hero);
		player.rigDirector = Obj("RigDirector", player.rigRotator);
		player.rigName = "GaryRealRig";
		// A clip with no "=length" lasts one second, so Walk is 1 s while Idle is 2 s and Jump is
		// 0.5 s.
		player.rig = Clips(Obj("GaryRealRig", player.rigDirector), "Idle=2", "Walk", "Run", "Jump=0.5", "JumpIdle", "Flip=0.5",
			"Roll", "Land=0.3", "Duck=0.3", "UnDuck=0.3", "DuckIdle", "Push", "Hit=0.5", "Teleport", "Death=3", "Respawn=1.5",
			"FinishStart=2", "FinishGold=2", "FinishSilver=2", "FinishBronze=2", "FinishEnd=2", "FinishBrokenStart=2", "FinishBroken=2").gameObject;
		player.rotatorFix = player.rigRotator.transform;
		player.directorFix = player.rigDirector.transform;
		player.directionArrow1 = Obj("DirectionArrow1", hero).transform;
		player.directionArrow2 = Obj("DirectionArrow2", hero).transform;
		player.maxVelocity = new Vector3(10, 10, 0);
		player.maxSpeed = 20;
		player.maxGroundTilt = 0.7f;
		player.walkSpeed = 6;
		player.moveSpeed = 10;
		player.floatSpeed = 10;
		player.jumpSpeed = 18;
		player.rollSpeed = 1;
		player.tiltAmount = 0.1f;
		player.duckScale = 0.5f;
		player.groundObjects = new List<GameObject>();
		player.boxObjects = new List<Box>();
		player.audio_hit = Sound("HitSound", hero);
		player.audio_jump = Sound("JumpSound", hero);
		player.audio_death = Sound("DeathSound", hero);
		player.audio_footsteps = Sound("FootstepsSound", hero);
		player.audio_apple = Sound("AppleSound", hero);
		player.audio_hotdog = Sound("HotdogSound", hero);
		player.audio_bonus = Sound("BonusSound", hero);
		player.audio_healthItem = Sound("HealthItemSound", hero);
		// The rig gets a renderer here so that its material can be kept and its texture swapped
		// among the four textures below.
		player.garyMaterial = player.rig.AddComponent<Renderer>().material;
		player.normalTexture = Tex("normal");
		player.gassedTexture = Tex("gassed");
		player.invincibleTexture = Tex("invincible");
		player.invincible2Texture = Tex("invincible2");
		player.playerPhysicsMaterial = new PhysicMaterial();
		player.groundPhysicsMaterial = GroundMaterial;

		GravityManager gravity = Add<GravityManager>("GravityManager", main);
		GameObject bar = gravity.gameObject;
		gravity.label = Add<UILabel>("GravityLabel", bar);
		gravity.slider = Add<UIScrollBar>("GravitySlider", bar);
		// Changes to the slider call GravityManager.GravitySlider, so the `slide` command reaches
		// the gravity manager through this wiring.
		gravity.slider.onChange.Add(new EventDelegate(gravity, "GravitySlider"));
		gravity.sliderArrow = Obj("SliderArrow", bar);
		gravity.positiveButton = Clips("PositiveButton", bar, "Action", "Cancel");
		gravity.zeroButton = Clips("ZeroButton", bar, "Action", "Cancel");
		gravity.negativeButton = Clips("NegativeButton", bar, "Action", "Cancel");
		gravity.sliderParts = Clips("SliderParts", bar, "Action");
		Button(gravity.positiveButton.gameObject, "GravityManager.PressPositiveGravityButton");
		Button(gravity.zeroButton.gameObject, "GravityManager.PressZeroGravityButton");
		Button(gravity.negativeButton.gameObject, "GravityManager.PressNegativeGravityButton");
		gravity.gravityRotate = Sound("GravityRotate", bar);
		gravity.gravityRotateReverse = Sound("GravityRotateReverse", bar);
		gravity.rotationGuide = Obj("RotationGuide", bar, active: false);
		gravity.triangle = Obj("Triangle", bar).transform;
		// The gravity manager receives the same material instances as the hero, not copies.
		gravity.playerMaterial = player.playerPhysicsMaterial;
		gravity.groundMaterial = player.groundPhysicsMaterial;

		// Both cameras start 15 units in front of the level plane and use the same half-second
		// tween.
		GameCamera camera = Add<GameCamera>("GameCamera", main, position: new Vector3(0, 0, -15));
		camera.tweenTime = 0.5f;
		camera.mapPlusSign = Obj("MapPlusSign", hud);
		Button(Obj("MapButton", hud), "GameCamera.MapButtonPressed");
		Button(Obj("CloseUpButton", hud), "GameCamera.ToggleCloseUp");
		Add<BGCamera>("BGCamera", main, position: new Vector3(0, 0, -15)).tweenTime = 0.5f;
		Add<Light>("Background", main).gameObject.AddComponent<Background>().smooth = 2;
		Add<BGballs>("BGballs", main);

		HealthIcon icon = Add<Renderer>("HealthIcon", hud).gameObject.AddComponent<HealthIcon>();
		icon.healthIdle = Tex("healthIdle");
		icon.healthHit = Tex("healthHit");
		icon.healthHalf = Tex("healthHalf");
		icon.healthWarning = Tex("healthWarning");
		icon.healthDeath = Tex("healthDeath");
		icon.IconHit = Clips(icon.gameObject, "IconHit=0.5");

		// The crown is a child of the hero, so it follows the hero's transform.
		GravityCrown crown = Add<Renderer>("GravityCrown", hero).gameObject.AddComponent<GravityCrown>();
		crown.redCrown = Tex("redCrown");
		crown.blueCrown = Tex("blueCrown");
		crown.yellowCrown = Tex("yellowCrown");
		crown.purpleCrown = Tex("purpleCrown");

		ScreenFadeInOut fader = Add<GUITexture>("ScreenFader", main).gameObject.AddComponent<ScreenFadeInOut>();
		fader.HUDFade = Add<GUITexture>("HUDFade", hud);

		LoadingScreen loading = Add<LoadingScreen>("LoadingScreen", main);
		loading.LoadingGroup = Obj("LoadingGroup", loading.gameObject);
		loading.Dots = Obj("Dots", loading.gameObject);
		GameObject[] eggs = Many("LoadingEgg", 5, loading.LoadingGroup);
		// The eggs are assigned in creation order, LoadingEgg1 to LoadingEgg5.
		loading.egg1 = eggs[0]; loading.egg2 = eggs[1]; loading.egg3 = eggs[2]; loading.egg4 = eggs[3]; loading.egg5 = eggs[4];

		Info_BUTTON info = Add<Info_BUTTON>("Info_BUTTON", hud);
		info.infoButton = Obj("InfoButton", info.gameObject, active: false);
		info.Info_on = Sound("InfoOn", info.gameObject);
		// The help button starts hidden, so "Info_BUTTON.helpActive" can be pressed only after a
		// script shows it.
		Button(info.infoButton, "Info_BUTTON.helpActive");
	}

	// The menu level: scores, level locks, bonuses and the warps into the levels.
	public static void MenuScene()
	{
		LevelManager level = Add<LevelManager>("LevelManager");
		level.LevelMusic = Sound("LevelMusic", level.gameObject);
		level.Background_grp = Obj("Background_grp");
		// The menu's ground is centred at the origin, unlike the long level ground, and it shares
		// the same GroundMaterial.
		Box(Obj("Ground", position: new Vector3(0, -0.5f, 0), layer: "Ground")).material = GroundMaterial;

		SpawnMaster spawns = Add<SpawnMaster>("SpawnMaster");
		spawns.SpawnPoints.Add(Checkpoint("Spawn", spawns.gameObject, Vector3.zero, true));
		HelpZone(0);

		// These are LevelScore0 to LevelScore4 at x 0 to 40, and each reports the level number
		// equal to its index.
		for (int i = 0; i <= 4; i++)
		{
			LevelScore score = Add<LevelScore>("LevelScore" + i, position: new Vector3(10 * i, 5, 0));
			score.associatedLevel = i;
			score.score = Label("Score", score.gameObject);
			score.timeHours = Label("Hours", score.gameObject);
			score.timeMinutes = Label("Minutes", score.gameObject);
			score.timeSeconds = Label("Seconds", score.gameObject);
		}

		// Level5GRP starts inactive, and Warp5 is created under it, so that warp stays hidden
		// until something activates the group.
		GameObject level5 = Obj("Level5GRP", active: false);
		for (int i = 1; i <= 5; i++)
		{
			LevelUnlock unlock = Add<LevelUnlock>("Lock" + i, position: new Vector3(10 * i, 3, 0));
			unlock.associatedLevel = i;
			unlock.Level5GRP = level5;
		}

		BonusTracker bonus = Add<BonusTracker>("BonusTracker");
		bonus.bonusCount = Label("BonusCount", bonus.gameObject);
		// There are twelve flags, Final1 to Final12, taken three at a time: flags[0..2] belong to
		// final 1 and flags[9..11] to final 4.
		GameObject[] flags = Many("Final", 12, bonus.gameObject);
		bonus.final1Bonus1 = flags[0]; bonus.final1Bonus2 = flags[1]; bonus.final1Bonus3 = flags[2];
		bonus.final2Bonus1 = flags[3]; bonus.final2Bonus2 = flags[4]; bonus.final2Bonus3 = flags[5];
		bonus.final3Bonus1 = flags[6]; bonus.final3Bonus2 = flags[7]; bonus.final3Bonus3 = flags[8];
		bonus.final4Bonus1 = flags[9]; bonus.final4Bonus2 = flags[10]; bonus.final4Bonus3 = flags[11];

		for (int i = 1; i <= 5; i++)
		{
			LevelWarp warp = Add<LevelWarp>("Warp" + i, parent: i == 5 ? level5 : null, position: new Vector3(10 * i, 0, 0));
			Box(warp.gameObject, true);
			// Exactly one level flag is set per warp; for example, Warp3 at x 30 has only level3
			// true.
			warp.level1 = i == 1; warp.level2 = i == 2; warp.level3 = i == 3; warp.level4 = i == 4; warp.level5 = i == 5;
		}
	}

	// A checkpoint (or the spawn) with its clips, sounds and trigger.
	public static CheckPoint Checkpoint(string name, GameObject parent, Vector3 position, bool isSpawn = false)
	{
		CheckPoint point = Add<CheckPoint>(name, parent, position);
		point.isSpawn = isSpawn;
		// Every checkpoint gets the same four clip names and two sound children named the same
		// way; its trigger box is added last.
		point.animation = Clips(point.gameObject, "idle", "respawn", "respawnEnd", "checkpoint");
		point.checkpointOn = Sound("CheckpointOn", point.gameObject);
		point.checkpointRespawn = Sound("CheckpointRespawn", point.gameObject);
		Box(point.gameObject, true);
		return point;
	}
}
