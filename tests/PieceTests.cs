/*
 * Drives each level piece through scripted steps in a demo level and checks its state afterwards.
 * Every test calls Start with a level and then Do with touch, leave, wait, press, key, slide and
 * tilt steps, both inherited from Play. It then asserts on components fetched by Get, or on the
 * hero's state, health and velocity. Waits are in seconds. Several tests bracket a timer by
 * asserting just before and just after it should run out, and place pauses in between to show that
 * paused time does not count.
 */
using UnityEngine;
using Xunit;

// The level pieces: switches and colour panels, pressure buttons, boxes, the key box,
// teleporters, minecarts and the moving pieces.
public class PieceTests : Play
{
	/// <summary>
	/// Finds the object by name and returns the first T on it or its children, so a test can name
	/// the piece's root even when the component sits deeper.
	/// </summary>
	static T Get<T>(string name) { return Engine.Find(name).GetComponentInChildren<T>(); }
	/// <summary>
	/// Current rigidbody velocity of the named object, used to check which way a box or cart is
	/// moving.
	/// </summary>
	static Vector3 Speed(string name) { return Get<Rigidbody>(name).velocity; }

	[Fact]
	public void ASwitchOpensItsGateAndLowersItsSpearForItsTimeAndPausingHoldsTheCount()
	{
		Start("DEMO_A1");
		Gate gate = Get<Gate>("SwitchGate");
		BlockSpear spear = Get<BlockSpear>("BlockSpear");
		// The hero is touched to the ground first and given half a second to settle before the
		// switch is touched.
		Do("touch Ground", "wait 0.5", "touch Switch", "wait 0.3");
		Assert.False(gate.gate.enabled);
		Assert.False(spear.spear.enabled);
		// Unpaused time after the switch touch is 0.3 + 4 = 4.3 s here and still open, then 5.5 s
		// after the next wait and closed, so the switch time lies between those two. The 10 s
		// spent in the menu is not counted.
		Do("press GameManager.MenuButtonPressed", "wait 10", "press GameManager.ContinueButtonPressed", "wait 4");
		Assert.False(gate.gate.enabled);
		Do("wait 1.2");
		Assert.True(gate.gate.enabled);
		Assert.True(spear.spear.enabled);
	}

	[Fact]
	public void TouchingTheSwitchAgainDoesNotExtendItAndTheSpearKillsOnlyOnceItsHitboxIsBack()
	{
		Start("DEMO_A1");
		BlockSpear spear = Get<BlockSpear>("BlockSpear");
		// The second switch touch comes 3 s after the first. The hitbox is still off at 3 + 2.1 =
		// 5.1 s and back by 5.3 s, which matches the first touch's timer and not one restarted at
		// 3 s. The hero touched the spear at 0.5 s and stays idle because the hitbox was down.
		Do("touch Ground", "wait 0.5", "touch Switch", "wait 0.5", "touch BlockSpear", "leave Switch", "wait 2.5", "touch Switch", "wait 2.1");
		Assert.Equal(Player.State.Idle, Hero.state);
		Assert.False(spear.spear.enabled);
		Do("wait 0.2");
		Assert.True(spear.spear.enabled);
		// A fresh touch is needed for the kill, since the earlier touch came while the hitbox was
		// off.
		Do("touch BlockSpear", "wait 0.1");
		Assert.Equal(Player.State.Death, Hero.state);
	}

	// The switch times out (the spear starts to rise) and is touched again at once: the spear goes
	// back down, and its hitbox never comes up.
	[Fact]
	public void ASpearLoweredWhileItRisesKeepsItsHitboxDown()
	{
		Start("DEMO_A1");
		BlockSpear spear = Get<BlockSpear>("BlockSpear");
		// 5.05 s after the touch the timer has run out, and the re-touch lands 0.04 s later, while
		// the spear is rising.
		Do("touch Ground", "wait 0.5", "touch Switch", "wait 5.05", "leave Switch", "wait 0.04", "touch Switch");
		// Ten checks 0.034 s apart cover 0.34 s, so a hitbox that came back at any point in the
		// rise would be caught.
		for (int i = 0; i < 10; i++)
		{
			Do("wait 0.034");
			Assert.False(spear.spear.enabled);
		}
	}

	[Fact]
	public void AColourPanelLightsAndSendsItsMessageInItsBandAndGoesDarkWhenGravityLeavesIt()
	{
		Start("DEMO_A2");
		ColourPanel panel = Get<ColourPanel>("ColourPanel");
		Gate gate = Get<Gate>("PanelGate");
		// Positive gravity lights the first panel and opens its gate. Flipping to negative dims it
		// and closes the gate again, so the panel tracks gravity both ways.
		Do("touch Ground", "wait 0.5", "press GravityManager.PressPositiveGravityButton", "wait 0.2");
		Assert.False(gate.gate.enabled);
		Assert.Equal("PanelBright", panel.BG.material.mainTexture.name);
		Do("touch Ground 0 -1", "wait 0.5", "press GravityManager.PressNegativeGravityButton", "wait 0.2");
		Assert.True(gate.gate.enabled);
		Assert.Equal("PanelDim", panel.BG.material.mainTexture.name);

		// The red band panel: negative gravity below -1.72 (slider under 0.28).
		ColourPanel band = Get<ColourPanel>("BandPanel");
		Gate bandGate = Get<Gate>("BandGate");
		// 0.1 lies inside the red band and 0.5 lies outside it. The band panel is read through its
		// R renderer, not BG.
		Do("slide 0.1", "wait 0.1");
		Assert.False(bandGate.gate.enabled);
		Assert.Equal("PanelBright", band.R.material.mainTexture.name);
		Do("slide 0.5", "wait 0.1");
		Assert.True(bandGate.gate.enabled);
		Assert.Equal("PanelDim", band.R.material.mainTexture.name);
	}

	[Fact]
	public void APressureButtonTurnsItsBlocksOnceAndLocksItsPartnerWhileHeld()
	{
		Start("DEMO_A1");
		Button button1 = Get<Button>("Button1"), button2 = Get<Button>("Button2");
		Transform block1 = Engine.Find("Button1Block").transform, block2 = Engine.Find("Button2Block").transform;
		// Button2 is touched while Button1 is still held. Its block stays at 0° and its
		// CantUseButton effect plays instead.
		Do("touch Ground", "wait 0.5", "touch Button1", "wait 0.1", "touch Button2", "touch Button2Lock", "wait 0.1");
		Assert.Equal(180, block1.eulerAngles.y, 1);
		Assert.Equal(0, block2.eulerAngles.y, 1);
		Assert.True(button2.CantUseButton.isPlaying);
		// A second press of Button1 leaves its block at 180°, so each press turns the block only
		// once. Once Button1 is released, Button2 works, and Button1 is left off with its collider
		// ready again.
		Do("leave Button2", "leave Button1", "wait 0.1", "touch Button1", "wait 0.1", "leave Button1", "wait 0.1");
		Assert.Equal(180, block1.eulerAngles.y, 1);
		Do("touch Button2", "wait 0.1");
		Assert.Equal(180, block2.eulerAngles.y, 1);
		Assert.False(button1.on);
		Assert.True(button1.buttonCollider.enabled);
	}

	[Fact]
	public void RedBoxesFallBlueRiseGreyStayAndRedMeetingBlueAlongGravityBothTurnOffOnTheGrid()
	{
		Start("DEMO_A1");
		// After 0.5 s the red box falls at 6 to 7 units per second, the blue rises at the same
		// speed, and the grey has not moved from its start.
		Do("wait 0.5");
		Assert.InRange(Speed("BoxRed").y, -7f, -6f);
		Assert.InRange(Speed("BoxBlue").y, 6f, 7f);
		Assert.Equal(new Vector3(274, 0.5f, 0), Get<Box>("BoxGrey").transform.position);
		// The 0 1 contact is the vertical meeting the test name calls along gravity. Both boxes
		// turn Off and end exactly on the point ClosestPoint returns for them.
		Do("touch BoxRed BoxBlue 0 1", "wait 1.1");
		foreach (string name in new[] { "BoxRed", "BoxBlue" })
		{
			Box box = Get<Box>(name);
			Assert.Equal(Box.Type.Off, box.type);
			Assert.Equal(box.ClosestPoint(), box.transform.position);
		}
	}

	[Fact]
	public void BoxesMeetingAcrossGravityStayAndASwitchBoxTurnsRedAfterItsDelay()
	{
		Start("DEMO_A1");
		// The 1 0 contact is sideways, so red and blue keep their types. The switch box is still
		// grey at 0.9 s and red at 1.1 s, which puts its delay between the two.
		Do("touch BoxRed BoxBlue 1 0", "touch BoxSwitch -1 0", "wait 0.9");
		Assert.Equal(Box.Type.Red, Get<Box>("BoxRed").type);
		Assert.Equal(Box.Type.Blue, Get<Box>("BoxBlue").type);
		Assert.Equal(Box.Type.Grey, Get<Box>("BoxSwitch").type);
		Do("wait 0.2");
		Assert.Equal(Box.Type.Red, Get<Box>("BoxSwitch").type);
	}

	[Fact]
	public void AWalkingHeroPushesARedBoxHalfAUnitButNotOutOfACorner()
	{
		Start("DEMO_A1");
		Transform box = Get<Box>("BoxRed").transform;
		// Walking right into the box from its left moves it to 270.5. The second push, made while
		// it touches CornerTrigger, leaves it there.
		Do("touch Ground", "touch BoxRed Ground", "wait 0.5", "key D down", "touch BoxRed -1 0", "wait 0.1");
		Assert.Equal(270.5f, box.position.x, 3);
		Do("key D up", "leave BoxRed", "touch BoxRed CornerTrigger", "wait 0.5", "key D down", "touch BoxRed -1 0", "wait 0.5");
		Assert.Equal(270.5f, box.position.x, 3);
	}

	[Fact]
	public void ARedBoxPressingTheHeroOnTheGroundKillsButAGreyOneDoesNot()
	{
		Start("DEMO_A1");
		// A grey box pressing from above for 0.2 s leaves the hero idle, while a red one kills
		// within 0.1 s.
		Do("touch Ground", "wait 0.5", "touch BoxGrey 0 -1", "wait 0.2");
		Assert.Equal(Player.State.Idle, Hero.state);
		Do("touch BoxRed 0 -1", "wait 0.1");
		Assert.Equal(Player.State.Death, Hero.state);
	}

	[Fact]
	public void ARedBoxAsleepInAVisibilityZoneDoesNotSquashTheHeroUntilItWakes()
	{
		Start("DEMO_A1");
		// The same red box press does nothing while the box is in the visibility zone. Leaving the
		// zone lets it kill.
		Do("touch Ground", "touch BoxRed Visibility", "wait 0.5", "touch BoxRed 0 -1", "wait 0.2");
		Assert.Equal(Player.State.Idle, Hero.state);
		Do("leave BoxRed Visibility", "wait 0.1");
		Assert.Equal(Player.State.Death, Hero.state);
	}

	[Fact]
	public void ABoxPlugsAFireHoleAndUnpluggingRelightsIt()
	{
		Start("DEMO_A1");
		ParticleSystem fire = Get<ParticleSystem>("FireHole");
		// The box drops into the fire hole and snaps to (79.5, 0, 0). The fire stops, and the hero
		// standing on the hole keeps full health.
		Do("touch Ground", "touch BoxRed Ground", "wait 0.5", "touch BoxRed FireHole", "wait 0.1", "touch FireHole", "wait 0.1");
		Assert.Equal(new Vector3(79.5f, 0, 0), Get<Box>("BoxRed").transform.position);
		Assert.False(fire.enableEmission);
		Assert.Equal(1f, Hero.health);
		// With the box gone the fire is back, and one touch costs a quarter of the hero's health,
		// 1 to 0.75.
		Do("leave FireHole", "leave BoxRed FireHole", "wait 0.5", "touch FireHole", "wait 0.1");
		Assert.True(fire.enableEmission);
		Assert.Equal(0.75f, Hero.health, 3);
	}

	[Fact]
	public void PurpleBlocksAndLavaDestroyBoxesAndAVisibilityZonePutsThemToSleep()
	{
		Start("DEMO_A1");
		Box blue = Get<Box>("BoxBlue"), grey = Get<Box>("BoxGrey");
		Rigidbody off = Get<Rigidbody>("BoxOff");
		ParticleSystem fx = Get<ParticleSystem>("VisibilityFX");
		Do("wait 0.5", "touch BoxBlue Lava", "touch BoxGrey PurpleBlock", "touch BoxOff Visibility", "touch VisibilityFX Visibility", "wait 0.1");
		// Unity's bool conversion on an object is false once it is destroyed, so these show the
		// blue box went in lava and the grey box went on the purple block.
		Assert.False(blue);
		Assert.False(grey);
		// The purple block is removed along with the grey box that hit it.
		Assert.Null(Engine.Find("PurpleBlock"));
		// In the zone the box's body sleeps and stops colliding, and the effect stops emitting.
		// Leaving the zone undoes all three.
		Assert.True(off.IsSleeping() && !off.detectCollisions && !fx.enableEmission);
		Do("leave BoxOff Visibility", "leave VisibilityFX Visibility", "wait 0.1");
		Assert.True(!off.IsSleeping() && off.detectCollisions && fx.enableEmission);
	}

	[Fact]
	public void TheKeyBoxIsPushedCarriedByTheBoxTeleporterAndOpensTheKeyGateAndItsLossShowsTheBanner()
	{
		Start("DEMO_A3");
		KeyBox key = KeyBox.Instance;
		KeyGate gate = Get<KeyGate>("KeyGate");
		// Pushing the key box as with a red box moves it to 5.5.
		Do("touch Ground", "touch KeyBox Ground", "wait 0.5", "key D down", "touch KeyBox -1 0", "wait 0.1", "key D up", "leave KeyBox");
		Assert.Equal(5.5f, key.transform.position.x, 3);
		// Within 3.2 s the box teleporter moves it to 26.4 and turns its collider back on.
		Do("touch KeyBox TeleporterBoxSender", "wait 3.2");
		Assert.Equal(26.4f, key.transform.position.x, 3);
		Assert.True(key.keyBoxCollider.enabled);
		// The key banner stays hidden while the key box exists and shows once lava takes it.
		Do("touch KeyBox KeyGate", "wait 0.1");
		Assert.False(gate.gateCollider.enabled);
		Assert.False(Engine.Find("KeyBanner").activeSelf);
		Do("touch KeyBox Lava", "wait 0.2");
		Assert.True(Engine.Find("KeyBanner").activeSelf);
	}

	[Fact]
	public void AfterACheckpointTheKeyBoxStartsBesideItAndTheKeyGatesUpToItAreOpen()
	{
		Start("DEMO_A3");
		// The hero reaches the checkpoint after 7.5 s and the level is reloaded. The key box then
		// starts at x = 45 and the key gate before it is already open.
		Do("touch Ground", "wait 7.5", "touch CheckPoint1", "wait 0.5", "press GameManager.ReloadLevel", "wait 0.5");
		Assert.Equal(45, KeyBox.Instance.transform.position.x);
		Assert.False(Get<KeyGate>("KeyGate").gateCollider.enabled);
	}

	[Fact]
	public void ATeleporterCarriesTheHeroToItsReceiverLimitsGravityAndWorksAgainAfterTheHeroLeaves()
	{
		Start("DEMO_A3");
		Teleporter sender = Get<Teleporter>("TeleporterSender");
		// 2.6 s after touching the sender, the hero and camera are both at x = 220. Zero gravity
		// is off with its button hidden, and the sender is offline.
		Do("touch Ground", "wait 0.5", "touch TeleporterSender", "wait 2.6");
		Assert.Equal(220, Hero.transform.position.x, 1);
		Assert.Equal(220, GameCamera.Instance.transform.position.x, 1);
		Assert.False(GravityManager.Instance.zeroGravityEnabled);
		Assert.False(Engine.Find("ZeroButton").activeSelf);
		Assert.False(sender.online);
		// The sender comes back online 0.6 s after the hero leaves it, and a new touch puts the
		// hero straight into Teleport.
		Do("leave TeleporterSender", "wait 0.6");
		Assert.True(sender.online);
		Do("touch TeleporterSender", "wait 0.1");
		Assert.Equal(Player.State.Teleport, Hero.state);
	}

	[Fact]
	public void AnOfflineReceiverSendsNothingAndInZeroGravityATeleporterWithoutYellowTurnsGravityRed()
	{
		Start("DEMO_A3");
		// Touching the receiver before it has sent anything leaves the hero idle.
		Do("touch Ground", "wait 0.5", "touch TeleporterReceiver", "wait 0.1");
		Assert.Equal(Player.State.Idle, Hero.state);
		// Under zero gravity, the sender flips gravity to Negative at level -1.5 instead of
		// sending.
		Do("press GravityManager.PressZeroGravityButton", "wait 0.2", "touch TeleporterSender", "wait 0.1");
		Assert.Equal(GravityManager.State.Negative, GravityManager.Instance.state);
		Assert.Equal(-1.5f, GravityManager.Instance.level);
	}

	// Once the hero has left it, the receiver sends back, and its blue flag turns positive gravity red and hides its button.
	[Fact]
	public void AReceiverWithoutBlueTurnsPositiveGravityRedAndRefusesItAfter()
	{
		Start("DEMO_A3");
		// Positive gravity is set before the return trip, and the receiver sends the hero back to
		// x = 210.
		Do("touch Ground", "wait 0.5", "touch TeleporterSender", "wait 2.6", "leave TeleporterSender", "press GravityManager.PressPositiveGravityButton",
			"touch TeleporterReceiver", "wait 0.1", "leave TeleporterReceiver", "wait 0.6", "touch TeleporterReceiver", "wait 2.6");
		Assert.Equal(210, Hero.transform.position.x, 1);
		Assert.Equal(GravityManager.State.Negative, GravityManager.Instance.state);
		Assert.False(GravityManager.Instance.positiveGravityEnabled || Engine.Find("PositiveButton").activeSelf);
		// Pressing positive again leaves gravity Negative, so the refusal holds after the trip.
		Do("press GravityManager.PressPositiveGravityButton", "wait 0.1");
		Assert.Equal(GravityManager.State.Negative, GravityManager.Instance.state);
	}

	[Fact]
	public void LandingOnAMinecartRidesItJumpsAndAGravityChangeThrowsTheHeroOff()
	{
		Start("DEMO_A2");
		Minecart cart = Get<Minecart>("Minecart1");
		Rigidbody body = cart.GetComponent<Rigidbody>();
		// The cart is put on its track and then touched. Within 0.5 s the game is in Minecart
		// state, the cart runs faster than 12, and the hero sits exactly on it.
		Do("touch Ground", "wait 0.5", "touch Minecart1 MinecartTrack", "touch Minecart1", "wait 0.5");
		Assert.Equal(GameManager.State.Minecart, GameManager.Instance.GameState);
		Assert.True(body.velocity.x > 12);
		Assert.Equal(cart.transform.position, Hero.transform.position);
		// Pressing W for 0.1 s lifts the cart faster than 5 and off the ground.
		Do("touch MinecartTrack", "key W down", "wait 0.1", "key W up");
		Assert.True(body.velocity.y > 5 && !cart.grounded);
		// Touching the track again lands the cart, and its speed returns to the hero's
		// minecartSpeed.
		Do("wait 0.3", "leave Minecart1 MinecartTrack", "wait 0.1", "touch Minecart1 MinecartTrack", "wait 0.05");
		Assert.True(cart.grounded);
		Assert.Equal(Hero.minecartSpeed, body.velocity.x, 1);
		// A gravity change ends the ride back in Play state and throws the hero forward faster
		// than 30. The hero's next touch of the track kills.
		Do("press GravityManager.PressPositiveGravityButton", "wait 0.05");
		Assert.Equal(GameManager.State.Play, GameManager.Instance.GameState);
		Assert.True(Hero.GetComponent<Rigidbody>().velocity.x > 30);
		Do("leave MinecartTrack", "wait 0.05", "touch MinecartTrack", "wait 0.05");
		Assert.Equal(Player.State.Death, Hero.state);
	}

	[Fact]
	public void ATiltTurnsARiddenCartsAxisAndHittingAnotherCartKills()
	{
		Start("DEMO_A4");
		Minecart cart = Get<Minecart>("Minecart1");
		// A tilt of 0.5 while riding sends the cart upward faster than 12 and off the ground.
		Do("touch Ground", "wait 0.5", "touch Minecart1 MinecartTrack", "touch Minecart1", "wait 0.5", "tilt 0.5", "wait 0.1");
		Assert.True(Speed("Minecart1").y > 12 && !cart.grounded);
		// A sideways contact with the second cart kills the rider.
		Do("touch Minecart1 Minecart2 1 0", "wait 0.1");
		Assert.Equal(Player.State.Death, Hero.state);
	}

	[Fact]
	public void APlatformStartsOnTouchCarriesTheHeroAndPausesWithTheGame()
	{
		Start("DEMO_A1");
		Transform platform = Engine.Find("Platforms").transform;
		Do("touch Ground", "wait 0.5");
		// Untouched, the platform waits at 160.
		Assert.Equal(160, platform.position.x);
		// After 1 s it is at 161, so it moves 1 unit per second, and the hero riding it has moved
		// 1 unit too.
		Do("touch Platforms", "wait 1");
		Assert.Equal(161, platform.position.x, 0);
		Assert.Equal(1, Hero.transform.position.x, 0);
		// The second in the menu leaves it at 161.
		Do("press GameManager.MenuButtonPressed", "wait 1");
		Assert.Equal(161, platform.position.x, 0);
		// The hero leaves before the next second, so the platform reaches 162 while the hero stays
		// at 1.
		Do("press GameManager.ContinueButtonPressed", "leave Platforms", "wait 1");
		Assert.Equal(162, platform.position.x, 0);
		Assert.Equal(1, Hero.transform.position.x, 0);

		// It turns 3 right of where it started and again 3 left of it (xLeft -3).
		Do("wait 5");
		Assert.Equal(159, platform.position.x, 0);
		Do("wait 3");
		Assert.Equal(158, platform.position.x, 0);
	}

	[Fact]
	public void AConveyorPushesAnIdleHeroAndABoxAndASpringPadBounces()
	{
		Start("DEMO_A1");
		// After 0.5 s the belt pushes the idle hero faster than 2 and the box faster than 2.5.
		Do("touch Ground", "wait 0.5", "touch ConveyerBelt", "touch BoxRed Ground", "touch BoxRed ConveyerBelt", "wait 0.5");
		Assert.True(Hero.GetComponent<Rigidbody>().velocity.x > 2f);
		Assert.True(Speed("BoxRed").x > 2.5f);
		Do("leave ConveyerBelt", "touch SpringPad", "wait 0.2");
		Assert.True(Hero.GetComponent<Rigidbody>().velocity.y > 15);
	}

	[Fact]
	public void AHardLandingOnOnePadBouncesTheOtherPadsLoadAfterTheDelayWithTheValvesPlaying()
	{
		Start("DEMO_A1");
		Animation valves = Get<Valves>("Valves").valvesAnim;
		// The hero falls for 0.6 s before landing on the blue pad, and the valves play RedUp. The
		// box landing on the red pad switches them to BlueUp.
		Do("wait 0.6", "touch BluePad", "wait 0.1");
		Assert.Equal("RedUp", valves.playing);
		Do("touch BoxRed RedPad", "wait 0.1");
		Assert.Equal("BlueUp", valves.playing);
		// 2.9 s after the box lands the hero is still at rest, and by 3.4 s it is launched faster
		// than 20, which brackets the pad delay.
		Do("wait 2.8");
		Assert.Equal(0, Hero.GetComponent<Rigidbody>().velocity.y);
		Do("wait 0.5");
		Assert.True(Hero.GetComponent<Rigidbody>().velocity.y > 20);
	}

	[Fact]
	public void ABoxThatLeavesThePadBeforeTheDelayIsNotLaunched()
	{
		Start("DEMO_A1");
		// The box sits on the red pad, the hero lands on the blue pad, and the box leaves 0.5 s
		// later, well before the delay.
		Do("touch BoxRed RedPad", "wait 0.6", "touch BluePad", "wait 0.5", "leave BoxRed RedPad");
		// Fifty checks 0.1 s apart cover 5 s, past any launch, and the box never moves upward.
		for (int i = 0; i < 50; i++)
		{
			Do("wait 0.1");
			Assert.True(Speed("BoxRed").y <= 0);
		}
	}

	[Fact]
	public void CrazyGasReversesTheControlsForItsTimeAndThenTheBackgroundReturns()
	{
		Start("DEMO_A1");
		GameObject background = Engine.Find("Background_grp");
		// With D held, the gassed hero moves left. The background is hidden and the rig shows its
		// gassed texture.
		Do("touch Ground", "wait 0.1", "touch CrazyGas", "key D down", "wait 0.5");
		Assert.True(Hero.gassed && !background.activeSelf);
		Assert.EndsWith("texture=gassed", Show("GaryRealRig"));
		Assert.True(Hero.GetComponent<Rigidbody>().velocity.x < 0);
		// 0.5 + 9.6 = 10.1 s after the gas, everything is back to normal, so the gas lasts under
		// 10.1 s.
		Do("wait 9.6");
		Assert.True(!Hero.gassed && background.activeSelf);
		Assert.EndsWith("texture=normal", Show("GaryRealRig"));
	}

	[Fact]
	public void APauseHoldsTheGasTimeAndASecondGassingPausedKeepsItsFullTime()
	{
		Start("DEMO_A1");
		// 5 + 4 = 9 s of unpaused time have passed and the hero is still gassed. At 10.5 s the gas
		// has ended, and with the test above that puts it between 9 and 10.1 s. The 2 s paused are
		// not counted.
		Do("touch Ground", "wait 0.1", "touch CrazyGas", "wait 5", "press GameManager.MenuButtonPressed", "wait 2", "press GameManager.ContinueButtonPressed", "wait 4");
		Assert.True(Hero.gassed);
		Do("wait 1.5");
		Assert.False(Hero.gassed);
		// A second gassing with a 1 s pause inside it still holds after 2 s of unpaused time.
		Do("wait 1.9", "touch CrazyGas", "wait 1", "press GameManager.MenuButtonPressed", "wait 1", "press GameManager.ContinueButtonPressed", "wait 1");
		Assert.True(Hero.gassed);
	}

	[Fact]
	public void ARockRollsWithGravityAndKillsAndRoachesWalkHurtAndOnlyThePlainOneIsSquashed()
	{
		// Seeds UnityEngine.Random so any random draws in the level repeat from run to run.
		Random.InitState(1);
		Start("DEMO_A4");
		Transform rock = Engine.Find("Rock").transform;
		Cockroach roach = Get<Cockroach>("Cockroach"), spiked = Get<Cockroach>("CockroachSpiked");
		// Half a second of tilt rolls the rock past x = 121, while the plain roach has walked to
		// between 90.5 and 95.5.
		Do("touch Ground", "touch Rock Ground", "wait 0.5", "tilt 0.5", "wait 0.5", "tilt 0");
		Assert.True(rock.position.x > 121);
		Assert.InRange(roach.transform.position.x, 90.5f, 95.5f);
		// The spiked roach costs a tenth of health, 1 to 0.9, with its hit collider on.
		Do("touch CockroachSpiked", "wait 0.1");
		Assert.Equal(0.9f, Hero.health, 3);
		Assert.True(spiked.hit.enabled);
		// After 2 s away, a side touch of the plain roach costs another tenth, 0.9 to 0.8.
		Do("leave CockroachSpiked", "wait 2", "touch Cockroach 1 0", "wait 0.1");
		Assert.Equal(0.8f, Hero.health, 3);
		// A plain touch after leaving squashes the plain roach and turns its hit collider off.
		Do("leave Cockroach", "wait 0.1", "touch Cockroach", "wait 0.1");
		Assert.False(roach.hit.enabled);
		Do("touch Rock", "wait 0.1");
		Assert.Equal(Player.State.Death, Hero.state);
	}
}
