/*
 * Drives the hero with key, touch, tilt and button commands, and checks movement states, physics
 * values, gravity and the two cameras. Positions and velocities come straight from the hero's
 * transform and rigidbody. Gravity comes from the GravityManager singleton, and the views from
 * GameCamera and the BGCamera object. Level builds a fresh scene on each call, so facts that call
 * it twice compare independent runs. The gravity buttons a scene accepts differ, so each fact
 * picks the DEMO scene that has the ones it needs.
 */
using UnityEngine;
using Xunit;

// The hero's controls, gravity and the cameras.
public class HeroTests : Play
{
	static GravityManager Gravity { get { return GravityManager.Instance; } }
	static GameCamera Camera { get { return GameCamera.Instance; } }
	/// <summary>
	/// The hero starts near 0, so the horizontal position also serves as the distance walked.
	/// </summary>
	static float X { get { return Hero.transform.position.x; } }

	// A level with the hero standing on the ground.
	void Level(string scene)
	{
		Start(scene);
		Do("touch Ground", "wait 1");
	}

	/// <summary>
	/// The crate is the Box found below its holder, so the positions asserted are the child's, not
	/// the holder's.
	/// </summary>
	static Box Crate(string holder) { return Engine.Find(holder).GetComponentInChildren<Box>(); }
	/// <summary>
	/// blueCrown goes with positive gravity, redCrown with negative and yellowCrown with zero.
	/// </summary>
	static string Crown { get { return Engine.Find("GravityCrown").GetComponent<Renderer>().material.mainTexture.name; } }

	[Fact]
	public void TheHeroWalksRunsJumpsLandsAndDucks()
	{
		Level("DEMO_A1");
		Do("key D down", "wait 0.2");
		Assert.Equal(Player.State.Walk, Hero.state);
		Do("wait 1.5");
		// Holding D turns Walk into Run within 1.7 s, by which time the hero has covered more than
		// 5 units.
		Assert.Equal(Player.State.Run, Hero.state);
		Assert.True(X > 5);
		Do("key D up", "wait 1");
		Assert.Equal(Player.State.Idle, Hero.state);

		float ground = Hero.transform.position.y;
		// The jump needs the Ground contact removed, and half a second later the hero is more than
		// 3 units above where he stood.
		Do("key W down", "key W up", "wait 0.1", "leave Ground", "wait 0.5");
		Assert.True(Hero.transform.position.y > ground + 3);
		Do("wait 1.8");
		// After 2.3 s in the air the hero is in JumpIdle; a ground touch gives Land, and Idle a
		// second later.
		Assert.Equal(Player.State.JumpIdle, Hero.state);
		Do("touch Ground", "wait 0.1");
		Assert.Equal(Player.State.Land, Hero.state);
		Do("wait 1");
		Assert.Equal(Player.State.Idle, Hero.state);

		Do("key S down", "wait 0.5");
		Assert.Equal(Player.State.Duck, Hero.state);
		// Ducking halves the collider's y scale from 1 to 0.5, and releasing S restores it.
		Assert.Equal(0.5f, Hero.collider.transform.localScale.y);
		Do("key S up", "wait 0.5");
		Assert.Equal(1f, Hero.collider.transform.localScale.y);
		Assert.Equal(Player.State.Idle, Hero.state);
	}

	// On the ground friction stops the hero soon after D is let go; a landing from a jump,
	// where the scripts set friction 0, does not brake him though the ground takes his fall away.
	[Fact]
	public void FrictionStopsTheHeroOnTheGroundButNotWhereHeLandsFromAJump()
	{
		Level("DEMO_A1");
		Rigidbody body = Hero.GetComponent<Rigidbody>();
		Do("key D down", "wait 1", "key D up", "wait 1");
		Assert.Equal(0f, body.velocity.x);
		Do("key D down", "wait 1", "key D up", "key W down", "key W up", "wait 0.1", "leave Ground", "wait 1");
		float speed = body.velocity.x;
		Do("touch Ground", "wait 0.02");
		// speed is sampled in the air just before landing; 0.02 s after the touch it may have
		// dropped by at most 0.5.
		Assert.InRange(body.velocity.x, speed - 0.5f, speed);
		Do("wait 0.5");
		Assert.Equal(0f, body.velocity.x);
	}

	[Fact]
	public void WalkingLeftGoesAsFarAsWalkingRight()
	{
		Level("DEMO_A1");
		Do("key D down", "wait 1");
		float right = X;
		// Level reloads the scene, so the walk to the left starts from the same spot as the walk
		// to the right that set right.
		Level("DEMO_A1");
		Do("key A down", "wait 1");
		Assert.Equal(-right, X, 2);
	}

	[Fact]
	public void TheKeysDoNothingWhileTheHudHidesTheControlsOrInTheAir()
	{
		Level("DEMO_A1");
		Do("press GameManager.MenuButtonPressed", "key D down", "key W down", "wait 0.5");
		// With the menu open the keys are ignored: no walking flag, x stays at 0 to two decimals
		// and the state stays Idle.
		Assert.False(Hero.walkingRight);
		Assert.Equal(0, X, 2);
		Assert.Equal(Player.State.Idle, Hero.state);

		Do("press GameManager.ContinueButtonPressed", "key D up", "key W up", "wait 0.1", "key W down", "wait 0.1", "leave Ground", "wait 1.5");
		// After Continue, releasing and pressing W again makes a fresh jump, and height is sampled
		// 1.5 s into it.
		float height = Hero.transform.position.y;
		Do("key W up", "key W down", "key S down", "wait 0.1");
		Assert.Equal(Player.State.JumpIdle, Hero.state);
		Assert.False(Hero.ducking);
		// W and S in the air neither jump again nor duck: the state stays JumpIdle and the hero
		// keeps dropping below the sampled height.
		Assert.True(Hero.transform.position.y < height);
	}

	[Fact]
	public void ARedBoxBesideTheHeroIsPushedHalfAUnitAndGreyIsNot()
	{
		Level("DEMO_A1");
		Do("touch BoxRed Ground 0 1", "touch BoxGrey Ground 0 1", "wait 0.5", "touch BoxRed -1 0", "key D down", "wait 0.1");
		// The boxes get 0.5 s on the ground to settle; held D with the -1 0 touch leaves the red
		// box at 270.5 and the hero in Push.
		Assert.Equal(270.5f, Crate("BoxRed").transform.position.x, 2);
		Assert.Equal(Player.State.Push, Hero.state);

		Do("key D up", "leave BoxRed", "wait 1", "touch BoxGrey -1 0", "key D down", "wait 0.5");
		// The grey box stays at 274 under the same push, even though it is held for 0.5 s.
		Assert.Equal(274f, Crate("BoxGrey").transform.position.x, 2);
	}

	[Fact]
	public void GasSwapsTheWalkingAndPushingDirections()
	{
		Level("DEMO_A1");
		Do("touch BoxRed Ground 0 1", "wait 3.5", "touch CrazyGas", "wait 0.1");
		Assert.True(Hero.gassed);
		Do("key D down", "wait 0.5");
		// While gassed, D walks the hero left, past x -1.
		Assert.True(X < -1);

		Do("touch BoxRed 1 0", "wait 0.1");
		// The push flips too: a 1 0 touch moves the red box to 269.5, the opposite side of 270
		// from the 270.5 of an ungassed push.
		Assert.Equal(269.5f, Crate("BoxRed").transform.position.x, 2);
	}

	[Fact]
	public void TheGravityButtonsAndSliderChangeStateLevelAndLooks()
	{
		Level("DEMO_A2");
		Do("press GravityManager.PressPositiveGravityButton", "wait 0.1");
		Assert.Equal(GravityManager.State.Positive, Gravity.state);
		// 14.715 is 1.5 times 9.81, matching the 1.5G label; in positive gravity the pull points
		// up and the hero goes into Flip.
		Assert.Equal(new Vector3(0, 14.715f, 0), Gravity.gravity);
		Assert.Equal("1.5G", Gravity.label.text);
		Assert.Equal("blueCrown", Crown);
		Assert.Equal(Player.State.Flip, Hero.state);
		Do("leave Ground", "wait 2");
		Color light = Engine.Find("Background").GetComponent<Light>().color;
		// Two seconds later the background light has turned almost pure blue.
		Assert.True(light.b > 0.95f && light.r < 0.05f);

		Do("touch Ground 0 -1", "wait 0.5", "slide 0");
		// After the landing on the ceiling, slider 0 sets the level to 1 and the label to 1.0G.
		Assert.Equal(1f, Gravity.level);
		Assert.Equal("1.0G", Gravity.label.text);

		Do("press GravityManager.PressNegativeGravityButton", "wait 0.1");
		// Negative restores the 14.715 pull downward and the red crown; slider 1 in this state
		// shows -1.0G.
		Assert.Equal(new Vector3(0, -14.715f, 0), Gravity.gravity);
		Assert.Equal("redCrown", Crown);
		Do("slide 1");
		Assert.Equal("-1.0G", Gravity.label.text);
	}

	// A death in positive gravity: when the screen is black, gravity goes back to the Negative state
	// and -1.5 on the label as well as down.
	[Fact]
	public void TheFadeAfterADeathResetsGravityToTheNegativeBand()
	{
		Level("DEMO_A2");
		Do("press GravityManager.PressPositiveGravityButton", "wait 0.5", "touch Lava");
		// Polls in 0.1 s steps for at most 6 s until y reaches -20 or below. The checks then run
		// as soon as the fade has reset gravity, not after a fixed wait.
		for (int i = 0; i < 60 && Gravity.gravity.y > -20; i++) Do("wait 0.1");
		Assert.Equal(-20.715f, Gravity.gravity.y);
		Assert.Equal(GravityManager.State.Negative, Gravity.state);
		Assert.Equal(-1.5f, Gravity.level);
		Assert.Equal("-1.5G", Gravity.label.text);
	}

	[Fact]
	public void ZeroGravityMakesTheHeroBounceAndRoll()
	{
		Level("DEMO_A3");
		Do("press GravityManager.PressZeroGravityButton", "wait 0.1");
		Assert.Equal(Vector3.zero, Gravity.gravity);
		Assert.Equal("yellowCrown", Crown);
		// Zero gravity sets full bounce and no friction, puts the hero in Roll and turns the
		// background balls yellow.
		Assert.Equal(1f, Hero.bounce);
		Assert.Equal(0f, Hero.friction);
		Assert.Equal(Player.State.Roll, Hero.state);
		Assert.True(BGballs.Instance.yellow);
	}

	[Fact]
	public void InZeroGravityTheHeroBouncesOffAWallButALandingDoesNotBounce()
	{
		Level("DEMO_A3");
		Rigidbody body = Hero.GetComponent<Rigidbody>();
		Do("leave Ground", "wait 0.5", "touch Ground", "wait 0.1");
		// Under normal gravity, the ground touch after a fall leaves no vertical speed.
		Assert.Equal(0f, body.velocity.y);
		Do("key D down", "wait 0.5", "key D up", "press GravityManager.PressZeroGravityButton", "wait 0.1");
		float speed = body.velocity.x;
		Do("touch Ground -1 0", "wait 0.1");
		Assert.True(speed > 5);
		// Half a second of walking gives more than 5 units a second. The -1 0 touch in zero
		// gravity reverses that speed at the same size to three decimals, as a bounce of 1 gives.
		Assert.Equal(-speed, body.velocity.x, 3);
	}

	[Fact]
	public void GravityButtonsAreRefusedByTheAreaInTheAirPausedAndDead()
	{
		Level("DEMO_A1");
		Do("press GravityManager.PressPositiveGravityButton", "press GravityManager.PressZeroGravityButton");
		// A1 accepts neither positive nor zero gravity. A2 refuses zero and refuses changes in the
		// air. A3 refuses with the menu open and after a death. Every refusal leaves the state as
		// it was.
		Assert.Equal(GravityManager.State.Negative, Gravity.state);

		Level("DEMO_A2");
		Do("press GravityManager.PressZeroGravityButton");
		Assert.Equal(GravityManager.State.Negative, Gravity.state);
		Do("press GravityManager.PressPositiveGravityButton", "leave Ground", "wait 0.5", "press GravityManager.PressNegativeGravityButton");
		// Positive was accepted before leaving the ground, so only the airborne Negative press is
		// refused.
		Assert.Equal(GravityManager.State.Positive, Gravity.state);

		Level("DEMO_A3");
		Do("press GameManager.MenuButtonPressed", "press GravityManager.PressZeroGravityButton");
		Assert.Equal(GravityManager.State.Negative, Gravity.state);

		Level("DEMO_A3");
		Do("touch Lava", "wait 0.1", "press GravityManager.PressZeroGravityButton");
		Assert.Equal(Player.State.Death, Hero.state);
		Assert.Equal(GravityManager.State.Negative, Gravity.state);
	}

	[Fact]
	public void TiltTurnsGravityAQuarterTurnOncePerTiltFromAreaFour()
	{
		Level("DEMO_A3");
		Do("tilt 0.5", "wait 0.5");
		// A3 ignores the tilt, and gravity stays 14.715 straight down.
		Assert.Equal(new Vector3(0, -14.715f, 0), Gravity.gravity);

		Level("DEMO_A4");
		Do("tilt 0.5", "wait 1");
		Assert.Equal(14.715f, Gravity.gravity.x, 3);
		Assert.Equal(0f, Gravity.gravity.y, 3);
		// In A4 a 0.5 tilt turns gravity toward +x and the camera by 90 degrees. The tilt must
		// return to 0 before -0.5 turns gravity again, back down.
		Assert.Equal(90f, Camera.transform.eulerAngles.z, 0);
		Do("tilt 0", "wait 0.5", "tilt -0.5", "wait 0.5");
		Assert.Equal(-14.715f, Gravity.gravity.y, 3);
	}

	[Fact]
	public void UpsideDownAndTurnedTheHeroJumpsAgainstGravityAndWalksAlongTheFloor()
	{
		Level("DEMO_A2");
		Do("press GravityManager.PressPositiveGravityButton", "leave Ground", "wait 0.5", "touch Ground 0 -1", "wait 1");
		float ceiling = Hero.transform.position.y;
		Do("key D down", "wait 0.5", "key D up");
		Assert.True(X > 1);
		Do("key W down", "wait 0.1", "leave Ground", "wait 0.2");
		// Standing on the ceiling, the hero jumps away from it, ending more than 1 unit below
		// ceiling.
		Assert.True(Hero.transform.position.y < ceiling - 1);

		Level("DEMO_A4");
		Do("tilt 0.5", "leave Ground", "wait 0.5", "touch Ground -1 0", "wait 1");
		float wall = X, height = Hero.transform.position.y;
		Do("key D down", "wait 0.5", "key D up");
		Assert.True(Hero.transform.position.y > height + 1);
		Do("key W down", "wait 0.1", "leave Ground", "wait 0.2");
		// On the A4 wall, D carries the hero up and W jumps him toward lower x.
		Assert.True(X < wall - 1);
	}

	[Fact]
	public void FreePlayOpensEveryButtonAndRotation()
	{
		StartWithEveryBonus();
		Do("wait 1", "press GameManager.MenuButtonPressed", "press GameManager.CheatButtonPressed", "press CheatsManager.ToggleFreePlay",
			"press GameManager.CheatBackButtonPressed", "press GameManager.ContinueButtonPressed", "tilt 0.5", "wait 0.5");
		// With every bonus and free play on, A1 accepts the tilt and zero gravity, which it
		// refuses otherwise.
		Assert.Equal(14.715f, Gravity.gravity.x, 3);
		Assert.True(Gravity.positiveButton.gameObject.activeSelf);
		Do("press GravityManager.PressZeroGravityButton");
		Assert.Equal(GravityManager.State.Zero, Gravity.state);
	}

	[Fact]
	public void TheCameraFollowsShiftsZoomsToTheMapAndBack()
	{
		Level("DEMO_A1");
		Do("key D down", "wait 2", "key D up", "wait 1");
		Assert.Equal(X, Camera.transform.position.x, 1);
		// Camera x follows the hero within 1 unit, at a depth of -30.
		Assert.Equal(-30f, Camera.transform.position.z, 1);

		Do("press GameCamera.MapButtonPressed", "wait 3");
		// The map pulls the camera back to -150 and pauses the game; a second press returns it to
		// -30 and Play.
		Assert.Equal(GameManager.State.Pause, GameManager.Instance.GameState);
		Assert.Equal(-150f, Camera.transform.position.z, 0);
		Do("press GameCamera.MapButtonPressed", "wait 3");
		Assert.Equal(GameManager.State.Play, GameManager.Instance.GameState);
		Assert.Equal(-30f, Camera.transform.position.z, 0);
	}

	[Fact]
	public void AShiftZoneChangesTheDepthForItsTimeAndCloseUpHalvesIt()
	{
		Level("DEMO_A1");
		Do("wait 2", "touch CameraShift", "wait 1");
		// The shift holds for a limited time: it is on 1 s after the touch and off 5 s after,
		// leaving the depth at -40.
		Assert.True(Camera.cameraShift);
		Do("wait 4");
		Assert.False(Camera.cameraShift);
		Assert.Equal(-40f, Camera.transform.position.z, 0);

		Do("press GameCamera.ToggleCloseUp", "wait 3");
		// Close-up halves the depth to -20, and a second press restores -40.
		Assert.Equal(-20f, Camera.transform.position.z, 0);
		Do("press GameCamera.ToggleCloseUp", "wait 3");
		Assert.Equal(-40f, Camera.transform.position.z, 0);
	}

	[Fact]
	public void AtTheFinishTheCameraMovesToTheGateAndTheMapIsRefused()
	{
		Level("DEMO_A1");
		Do("touch FinishGate", "wait 5", "press GameCamera.MapButtonPressed", "wait 1");
		Assert.False(Camera.inMapMode);
		// After the finish, the map button is ignored and the camera stays within 0.1 of (358,
		// 3.5, -30).
		Assert.True(Vector3.Distance(new Vector3(358, 3.5f, -30), Camera.transform.position) < 0.1f);
	}

	[Fact]
	public void TheBackgroundCameraFollowsTheHeroAndShiftsWithTheArrowKeys()
	{
		Level("DEMO_A1");
		Transform background = Engine.Find("BGCamera").transform;
		Do("key D down", "wait 1", "key D up", "wait 1");
		Assert.Equal(X, background.position.x, 0.5f);
		Do("key right down", "key up down", "wait 1");
		// Held arrow keys move the background camera 2 units right of and 2 above the hero.
		Assert.Equal(X + 2, background.position.x, 0.5f);
		Assert.Equal(Hero.transform.position.y + 2, background.position.y, 0.1f);
	}
}
