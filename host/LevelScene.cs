// The playable levels' shared layout: one of each level piece.
// Pieces stand along x, about 10 units apart, from the spawn at the origin to the finish at 350;
// each is named so `touch NAME` reaches its collider (boxes sit under a holder of that name, as
// Box.SetType renames the box itself "Red Box" and so on).
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static void LevelScene()
	{
		// DEMO_A1..DEMO_A5 are areas 1..5 (level numbers 2..6); the warp and the next door lead on.
		string scene = Application.loadedLevelName ?? "";
		int area = scene.Length > 0 && char.IsDigit(scene[scene.Length - 1]) ? scene[scene.Length - 1] - '0' : 1;

		BoxCollider ground = Build.Box(Build.Obj("Ground", null, new Vector3(180, -0.5f, 0), "Ground"));
		ground.size = new Vector3(400, 1, 2); ground.material = GroundMaterial;

		LevelManager level = Build.Add<LevelManager>("LevelManager");
		level.LevelMusic = Build.Sound("LevelMusic", level.gameObject);
		level.Background_grp = Build.Obj("Background_grp", level.gameObject);
		level.goldTime = 30; level.silverTime = 60; level.bronzeTime = 90;
		level.levelHasKey = area == 3;

		// Spawn points: the spawn, two checkpoints, and last an A4 checkpoint that kills on purpose.
		SpawnMaster spawns = Build.Add<SpawnMaster>("SpawnMaster");
		foreach (float x in new float[] { 0, 40, 330, 340 })
			spawns.SpawnPoints.Add(Checkpoint("CheckPoint" + spawns.SpawnPoints.Count, spawns.gameObject, new Vector3(x, 0, 0), x == 0));
		spawns.SpawnPoints[3].A4 = true;

		// Key box (KeyBox.Start puts it 5 right and 1 up of DEMO_A3's saved checkpoint), box teleporters, key gate 1.
		if (area == 3)
		{
			KeyBox key = Build.Add<KeyBox>("KeyBox", null, new Vector3(5, 1, 0), "Box", "KeyBox");
			key.keyBoxCollider = Build.Box(key.gameObject);
			key.keyBoxCollider.material = key.KeyBoxMaterial = new PhysicMaterial();
			Build.Body(key.gameObject);
			key.maxVelocity = new Vector3(8, 12, 0);
			key.hit = Audio(key, "Hit");
			level.keyBox = key;
			Teleporter_BOX boxSender = BoxPorter("TeleporterBoxSender", 15, true), boxReceiver = BoxPorter("TeleporterBoxReceiver", 25, false);
			boxSender.receiver = boxReceiver; boxReceiver.receiver = boxSender;
			KeyGate keyGate = Build.Add<KeyGate>("KeyGate", null, new Vector3(35, 0, 0), "Ground");
			keyGate.gateTrigger = Build.Box(keyGate.gameObject, true);
			keyGate.gateCollider = Build.Box(keyGate.gameObject);
			keyGate.animation = Build.Clips(keyGate.gameObject, "Action", "End");
			keyGate.gateNumber = 1;
			keyGate.gateOpen = Audio(keyGate, "Open");
		}

		// Hazards.
		Piece<Spikes>("Spikes", 50, false, "Spikes");
		Piece<SpikesPurple>("SpikesPurple", 60, true, "Spikes");
		ElectricFence fence = Piece<ElectricFence>("ElectricFence", 70, true);
		fence.animation = Build.Clips(fence.gameObject, "Idle", "Action");
		fence.hit = Audio(fence, "Hit");
		FireHole fire = Piece<FireHole>("FireHole", 80, true, "FireHole");
		fire.gameObject.AddComponent<ParticleSystem>();
		fire.trigger = fire.GetComponent<BoxCollider>();
		fire.trigger.center = new Vector3(0, 0, 1.25f); fire.trigger.size = new Vector3(0.25f, 1, 2.5f);
		Roach(Piece<Cockroach>("Cockroach", 90, false, "Cockroach"));
		Roach(Piece<CockroachSpiked>("CockroachSpiked", 100, false, "Cockroach"));
		Lava lava = Piece<Lava>("Lava", 110, true);
		lava.hit = Audio(lava, "Hit");
		Rock rock = Piece<Rock>("Rock", 120, false, "Rock", "toggleActive", 1);
		Build.Body(rock.gameObject);
		rock.gravityMultiplier = 1;
		rock.hit = Audio(rock, "Hit"); rock.idle = Audio(rock, "Idle");

		// A timed switch opens a gate and lowers a spear (BlockSpear.Off) while on; when off, the gate closes and the spear rises.
		Gate switchGate = GatePiece("SwitchGate", 135);
		BlockSpear spear = Piece<BlockSpear>("BlockSpear", 138, true);
		spear.spear = spear.GetComponent<BoxCollider>();
		spear.spear.center = new Vector3(1, 1.25f, 0);
		spear.animation = Build.Clips(spear.gameObject, "Action", "End");
		spear.particles = spear.gameObject.AddComponent<ParticleSystem>();
		spear.spearOn = Audio(spear, "On");
		Switch toggle = Piece<Switch>("Switch", 130, true);
		toggle.animation = Build.Clips(toggle.gameObject, "Action", "End");
		toggle.time = 5;
		toggle.onMessage = Send(toggle, "On", new EventDelegate(switchGate, "Open"), new EventDelegate(spear, "Off"));
		toggle.offMessage = Send(toggle, "Off", new EventDelegate(switchGate, "Close"), new EventDelegate(spear, "On"));
		toggle.switchOn = Audio(toggle, "On"); toggle.switchOff = Audio(toggle, "Off");
		toggle.timer = Audio(toggle, "Timer"); toggle.timerEnd = Audio(toggle, "TimerEnd");

		// A Positive colour panel opens its gate while gravity is positive, a Red band panel while it is below -1.72.
		Panel("ColourPanel", 140, ColourPanel.Type.Positive, "PanelGate");
		Panel("BandPanel", 146, ColourPanel.Type.Red, "BandGate");

		// Pressure buttons: pressing one turns its block and releases (Off) its partner, which it locks while held.
		Button button1 = PressureButton("Button1", 150), button2 = PressureButton("Button2", 155);
		button1.button2 = button2; button2.button2 = button1;
		button1.offMessage = Send(button1, "Off", new EventDelegate(button2, "Off"));
		button2.offMessage = Send(button2, "Off", new EventDelegate(button1, "Off"));

		// Moving pieces.
		Platforms platform = Piece<Platforms>("Platforms", 160, false, "Platform", null, 2);
		Build.Body(platform.gameObject, true);
		platform.isHorizontal = true; platform.xLeft = -3; platform.xRight = 3;
		Piece<ConveyerBelt>("ConveyerBelt", 170, true, "Ground");
		SpringPad spring = Piece<SpringPad>("SpringPad", 180, false, "Ground");
		spring.animation = Build.Clips(spring.gameObject, "Action");
		spring.bottom = Build.Box(Build.Obj("SpringPadBottom", spring.gameObject, new Vector3(180, -0.5f, 0), "Ground"));
		spring.audio_bounce = Audio(spring, "Bounce");
		spring.bounceHeight = 20;
		Valves valves = Build.Add<Valves>("Valves", null, new Vector3(192.5f, 0, 0), "Valve");
		valves.valvesAnim = Build.Clips(valves.gameObject, "RedUp", "BlueUp");
		valves.valve_on = Audio(valves, "On");
		RedPad redPad = Piece<RedPad>("RedPad", 190, false, "Valve");
		redPad.valves = valves; redPad.PadBounce = Audio(redPad, "Bounce");
		BluePad bluePad = Piece<BluePad>("BluePad", 195, false, "Valve");
		bluePad.valves = valves; bluePad.PadBounce = Audio(bluePad, "Bounce");
		CrazyGas gas = Piece<CrazyGas>("CrazyGas", 200, true);
		gas.trigger = gas.GetComponent<Collider>();
		gas.particles = gas.gameObject.AddComponent<ParticleSystem>();
		gas.audio_gasOn = Audio(gas, "On");
		gas.BackgroundGO = level.Background_grp;

		// Hero teleporters (the receiver works once the hero has left it): no zero gravity after the
		// sender, no positive gravity after the receiver.
		Teleporter sender = Porter("TeleporterSender", 210, true), receiver = Porter("TeleporterReceiver", 220, false);
		sender.receiver = receiver; receiver.receiver = sender;
		sender.yellow = false; receiver.blue = false;

		// Minecarts on a deadly track: two carts, so a ridden one can hit the other.
		Piece<MinecartTrack>("MinecartTrack", 240, false, "MinecartTrack").GetComponent<BoxCollider>().size = new Vector3(20, 0.2f, 1);
		for (int n = 1; n <= 2; n++)
		{
			Minecart cart = Piece<Minecart>("Minecart" + n, n == 1 ? 232 : 245, false, "Minecart", null, 0.5f);
			Build.Body(cart.gameObject).mass = 1000;
			cart.minecartSound = Audio(cart, "Sound"); cart.minecartLand = Audio(cart, "Land");
		}

		// Boxes: a purple block that eats boxes, red, blue, grey, off, a purple (deadly) box and a
		// grey box that turns red once the hero touches it; a corner and a visibility zone.
		Piece<PurpleBlock>("PurpleBlock", 260, false, "Ground");
		Crate("BoxRed", 270, Box.Type.Red);
		Crate("BoxBlue", 272, Box.Type.Blue);
		Crate("BoxGrey", 274, Box.Type.Grey);
		Crate("BoxOff", 276, Box.Type.Off);
		Crate("BoxPurple", 278, Box.Type.Red).isPurple = true;
		Crate("BoxSwitch", 279, Box.Type.Grey).redSwitch = true;
		Piece<CornerTrigger>("CornerTrigger", 280, true);
		Piece<Visibility>("Visibility", 290, true);
		GameObject fx = Build.Obj("VisibilityFX", null, new Vector3(292, 1, 0), null, "toggleActive");
		Build.Box(fx, true);
		fx.AddComponent<ParticleSystem>();

		// Pickups: health, an apple (DEMO_A1 has 190, Apple and Apple2 to Apple190, as many as the
		// apple bonus takes) and the three bonus coins.
		Piece<HealthItem>("Health", 300, true, null, null, 1).gainHealth = 1;
		for (int n = 1; n <= (area == 1 ? 190 : 1); n++)
			Piece<HealthItem>(n == 1 ? "Apple" : "Apple" + n, 302, true, null, null, 1).gainHealth = 0.05f;
		for (int n = 1; n <= 3; n++)
		{
			HealthItem coin = Piece<HealthItem>("Bonus" + n, 302 + 2 * n, true, null, null, 1);
			coin.isBonus = true; coin.bonusNumber = n;
		}

		// Help zone and camera depth shift zone.
		HelpZone(310);
		CameraShift shift = Piece<CameraShift>("CameraShift", 320, true);
		shift.cameraZ = -25; shift.time = 2;

		// Finish gate with its scoring board: 16 lines shown one by one (the 13th holds the word), 7 score texts.
		FinishGate finish = Piece<FinishGate>("FinishGate", 350, true);
		finish.scoringGRP = Build.Obj("ScoringGRP", finish.gameObject, new Vector3(358, 3.5f, -20));
		finish.scoringBackdrop = Build.Obj("ScoringBackdrop", finish.scoringGRP, new Vector3(358, 3.5f, -19));
		finish.scoringBackdrop.transform.localScale = new Vector3(1.6f, 1, 0);
		finish.Scoring = Build.Many("Score", 16, finish.scoringGRP, false).ToList();
		finish.Scoring[12].AddComponent<TextMesh>();
		finish.ScoringText = Enumerable.Range(0, 7).Select(i => Build.Label("ScoreText" + i, finish.Scoring[2 * i + 1])).ToList();
		finish.finishMusic_Gold = Audio(finish, "Gold"); finish.finishMusic_Silver = Audio(finish, "Silver");
		finish.finishMusic_Bronze = Audio(finish, "Bronze"); finish.finishMusic_Broken = Audio(finish, "Broken");

		// Warp and doors: flag levelN loads level number N+1, i.e. DEMO_A(N); the bonus level has no next.
		Piece<Door>("DoorPrevious", -10, true).type = Door.Type.Start;
		if (area < 5)
		{
			LevelWarp warp = Piece<LevelWarp>("LevelWarp", 360, true);
			warp.level2 = area == 1; warp.level3 = area == 2; warp.level4 = area == 3; warp.level5 = area == 4;
			Piece<Door>("DoorNext", 370, true).type = Door.Type.End;
		}
	}

	// A piece: its script on a new object at (x, y), with a box collider (a trigger or solid).
	static T Piece<T>(string name, float x, bool trigger, string layer = null, string tag = null, float y = 0) where T : Component
	{
		T piece = Build.Add<T>(name, null, new Vector3(x, y, 0), layer, tag);
		Build.Box(piece.gameObject, trigger);
		return piece;
	}

	static AudioSource Audio(Component owner, string what) { return Build.Sound(owner.name + what, owner.gameObject); }

	// A Message component calling each target method when sent.
	static Message Send(Component owner, string name, params EventDelegate[] calls)
	{
		Message message = Build.Add<Message>(owner.name + name + "Message", owner.gameObject);
		message.messageName = name;
		message.list.AddRange(calls);
		return message;
	}

	// A help zone: the question mark, and the page that opens by itself on a first play.
	static void HelpZone(float x)
	{
		InfoPage info = Piece<InfoPage>("InfoPage", x, true);
		info.questionMark = Build.Obj("InfoQuestionMark", info.gameObject, new Vector3(x, 2, 0), active: false);
		info.infoScreen = Build.Obj("InfoScreen", info.gameObject, new Vector3(x, 0.3f, 0), active: false);
		info.showAutomatically = true;
	}

	// A colour panel of a type, lighting its lights and opening its own gate, 5 to its right.
	static void Panel(string name, float x, ColourPanel.Type type, string gateName)
	{
		Gate gate = GatePiece(gateName, x + 5);
		ColourPanel panel = Build.Add<ColourPanel>(name, null, new Vector3(x, 2, 0));
		panel.type = type;
		panel.onMessage = Send(panel, "On", new EventDelegate(gate, "Open"));
		panel.offMessage = Send(panel, "Off", new EventDelegate(gate, "Close"));
		panel.bright = Build.Tex("PanelBright"); panel.dim = Build.Tex("PanelDim");
		Renderer[] lights = new[] { "BG", "OR", "GYO", "R", "O" }.Select(n => Build.Add<Renderer>(name + n, panel.gameObject)).ToArray();
		foreach (Renderer light in lights) light.material.mainTexture = panel.dim;
		panel.BG = lights[0]; panel.OR = lights[1]; panel.GYO = lights[2]; panel.R = lights[3]; panel.O = lights[4];
		panel.colourPanelTypes = System.Enum.GetValues(typeof(ColourPanel.Type)).Cast<ColourPanel.Type>().Select(t => new ColourPanel.ColourPanelType
			{ type = t, panelObject = Build.Obj(name + t, panel.gameObject, active: t == type) }).ToList();
	}

	static void Roach(Cockroach roach)
	{
		Build.Body(roach.gameObject, true);
		roach.hit = roach.GetComponent<Collider>();
		roach.animation = Build.Clips(roach.gameObject, "idle", "walk", "squish", "squishEnd");
		roach.squishStart = Audio(roach, "SquishStart"); roach.squishEnd = Audio(roach, "SquishEnd");
	}

	// A switch-operated gate: its solid collider is on while closed.
	static Gate GatePiece(string name, float x)
	{
		Gate gate = Piece<Gate>(name, x, false, "Ground");
		gate.gate = gate.GetComponent<Collider>();
		gate.animation = Build.Clips(gate.gameObject, "Action", "End");
		gate.switchOperated = true;
		gate.gateOpen = Audio(gate, "Open"); gate.gateClose = Audio(gate, "Close");
		return gate;
	}

	// A pressure button: its trigger (for `touch NAME`), and the lock collider on a child (for `touch NAMELock`),
	// off until locked; a kinematic body passes the lock's collisions on to the button, on the ground layer.
	static Button PressureButton(string name, float x)
	{
		Button button = Piece<Button>(name, x, true, "Ground");
		button.button = button.GetComponent<Collider>();
		Build.Body(button.gameObject, true);
		button.buttonCollider = Build.Box(Build.Obj(name + "Lock", button.gameObject, new Vector3(x, 0, 0), "Ground"));
		button.buttonCollider.enabled = false;
		button.animation = Build.Clips(button.gameObject, "Down", "Up");
		GameObject block = Build.Obj(name + "Block", null, new Vector3(x, 3, 0), "Ground");
		Build.Box(block);
		button.Blocks.Add(block.transform);
		button.Button_On = Audio(button, "On"); button.CantUseButton = Audio(button, "CantUse");
		return button;
	}

	static Teleporter Porter(string name, float x, bool online)
	{
		Teleporter porter = Piece<Teleporter>(name, x, true);
		porter.trigger = porter.GetComponent<Collider>();
		porter.landing = Build.Obj(name + "Landing", porter.gameObject, new Vector3(x + 2, 0.5f, 0)).transform;
		porter.particles = porter.gameObject.AddComponent<ParticleSystem>();
		porter.online = online; porter.time = 1;
		porter.teleportStart = Audio(porter, "Start");
		return porter;
	}

	static Teleporter_BOX BoxPorter(string name, float x, bool online)
	{
		Teleporter_BOX porter = Piece<Teleporter_BOX>(name, x, true);
		porter.trigger = porter.GetComponent<Collider>();
		porter.landing = Build.Obj(name + "Landing", porter.gameObject, new Vector3(x + 2, 0.5f, 0)).transform;
		porter.particles = porter.gameObject.AddComponent<ParticleSystem>();
		porter.online = online; porter.time = 1;
		porter.teleportStart = Audio(porter, "Start");
		return porter;
	}

	// A box under a holder named for `touch` (SetType renames the box itself); textures 0 red, 1 off, 2 blue, 3 grey.
	static Box Crate(string name, float x, Box.Type type)
	{
		GameObject holder = Build.Obj(name, null, new Vector3(x, 0.5f, 0));
		Box box = Build.Add<Box>(name + "Body", holder, new Vector3(x, 0.5f, 0), "Box", "Box");
		box.type = type;
		box.textures = new[] { "BoxRed", "BoxOff", "BoxBlue", "BoxGrey" }.Select(Build.Tex).ToList();
		box.renderer = box.gameObject.AddComponent<Renderer>();
		box.myCollider = Build.Box(box.gameObject);
		box.myCollider.size = new Vector3(0.95f, 0.95f, 0.95f);
		Build.Body(box.gameObject);
		box.maxVelocity = new Vector3(4, 12, 0);
		box.hit = Audio(box, "Hit"); box.merge = Audio(box, "Merge");
		return box;
	}
}
