/// <summary>
/// One entry of Levels.json: the scene name and the level number (1 is the menu level DEMO_A0).
/// </summary>
public class Level
{
	public string name;
	public int number;
}
