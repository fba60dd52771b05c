// Starts the game through the host's own scenes, each test in its own save folder, and plays
// typed commands as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> Log = new List<string>();

	protected Play()
	{
		Debug.Logged += Log.Add;
	}

	protected void Start(string scene)
	{
		Program.Start(scene, SaveFolder);
	}

	// Runs typed commands, one a line.
	protected void Do(params string[] lines)
	{
		foreach (string line in lines) Program.Execute(line);
	}

	// A save with every bonus (12 coins and the apple bonus): the menu level shows the cheat and bonus
	// buttons, which Main keeps through the warp into the first level, where the hero stands.
	protected void StartWithEveryBonus()
	{
		Start("DEMO_A0");
		Game.bonusTotal = 12;
		Game.appleBonusUnlocked = true;
		Game.Save();
		Start("DEMO_A0");
		Do("wait 0.1", "touch Ground", "wait 1", "touch Warp1");
		while (Application.loadedLevelName != "DEMO_A1") Do("wait 0.1");
		Do("touch Ground");
	}

	// The line that `show NAME` prints.
	protected string Show(string name)
	{
		TextWriter console = Console.Out;
		StringWriter line = new StringWriter();
		Console.SetOut(line);
		try { Do("show " + name); }
		finally { Console.SetOut(console); }
		return line.ToString().Trim();
	}

	protected string SaveFile { get { return Path.Combine(SaveFolder, "playerInfo.dat"); } }
	protected static Player Hero { get { return Player.Instance; } }
	protected static GameManager Game { get { return GameManager.Instance; } }

	public void Dispose()
	{
		Debug.Logged -= Log.Add;
		Assert.Empty(Engine.Errors);
		Engine.Reset();
		if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
	}
}
