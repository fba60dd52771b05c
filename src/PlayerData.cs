 /*
  * Serializable save record of progress across four levels: checkpoints, times, scores, deaths,
  * the highest level reached, bonus flags per level and per final stage, egg awards, cheat use and
  * joystick settings. Each level has its own numbered field rather than an array entry, so adding
  * a level means adding a field to every group.
  */
 using UnityEngine;
using System;

[Serializable]
class PlayerData
{
	// Checkpoints
	public int level1Checkpoint;
	public int level2Checkpoint;
	public int level3Checkpoint;
	public int level4Checkpoint;
	
	/// <summary>
	/// Per-level times are floats, while the finalLevel times and totalTime are whole numbers.
	/// </summary>
	public float level1Time;
	public float level2Time;
	public float level3Time;
	public float level4Time;
	
	public int finalLevel1Time;
	public int finalLevel2Time;
	public int finalLevel3Time;
	public int finalLevel4Time;
	
	
	// TIME
	public int totalTime = 0;
	
	public int totalScore;
	public int level1Score;
	public int level2Score;
	public int level3Score;
	public int level4Score;
	
	public int level1Deaths = 0;
	public int level2Deaths = 0;
	public int level3Deaths = 0;
	public int level4Deaths = 0;
	
	// Maximum Level
	public int maxLevel; 
	
	// Bonus Sheet
	
	public bool level1Bonus1 = false;
	public bool level1Bonus2 = false;
	public bool level1Bonus3 = false;
	
	public bool level2Bonus1 = false;
	public bool level2Bonus2 = false;
	public bool level2Bonus3 = false;
	
	public bool level3Bonus1 = false;
	public bool level3Bonus2 = false;
	public bool level3Bonus3 = false;
	
	public bool level4Bonus1 = false;
	public bool level4Bonus2 = false;
	public bool level4Bonus3 = false;
	
	public bool final1Bonus1 = false;
	public bool final1Bonus2 = false;
	public bool final1Bonus3 = false;
	
	public bool final2Bonus1 = false;
	public bool final2Bonus2 = false;
	public bool final2Bonus3 = false;
	
	public bool final3Bonus1 = false;
	public bool final3Bonus2 = false;
	public bool final3Bonus3 = false;
	
	public bool final4Bonus1 = false;
	public bool final4Bonus2 = false;
	public bool final4Bonus3 = false;
	
	
		// Bonus Count
	public int bonusTotal = 0;
	
	public bool appleBonusUnlocked = false;
	
	// Eggs
	public bool level1EggGold = false;
	public bool level1EggSilver = false;
	public bool level1EggBronze = false;
	public bool level1EggBroken;
	
	public bool level2EggGold = false;
	public bool level2EggSilver = false;
	public bool level2EggBronze = false;
	public bool level2EggBroken;
	
	public bool level3EggGold = false;
	public bool level3EggSilver = false;
	public bool level3EggBronze = false;
	public bool level3EggBroken;
	
	public bool level4EggGold = false;
	public bool level4EggSilver = false;
	public bool level4EggBronze = false;
	public bool level4EggBroken;
	
	public bool cheatsUsed_Level1 = false;
	public bool cheatsUsed_Level2 = false;
	public bool cheatsUsed_Level3 = false;
	public bool cheatsUsed_Level4 = false;
	
	/// <summary>
	/// Joystick settings are stored as integers.
	/// </summary>
	public int joystickHorizontal;
	
	public int joystickVertical;
	
	public int joystickScale;
	
}
