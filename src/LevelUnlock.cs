using UnityEngine;

// unlocks menu lock icons on mobile version
// unlocks 5th bonus game instantly if already unlocked on main menu

public class LevelUnlock : MonoBehaviour
{
	// for 5th bonus game
	public GameObject Level5GRP;
	
	public int associatedLevel = 1;		// 1, 2, 3, or 4

	/// <summary>
	/// This object is the lock icon, and destroying it reveals the level. Desktop removes every
	/// lock, mobile only those up to maxLevel.
	/// </summary>
	void Start()
	{
		if(Application.isMobilePlatform)
		{
			if(associatedLevel <= GameManager.Instance.maxLevel)
			{
				Unlock();
			}
		}
		else
		{
			Unlock();
		}

		// if the player has gone up to bonus game 5 on pc
		if(associatedLevel == 5 && GameManager.Instance.maxLevel >= 5)
		{
			Level5GRP.SetActive(true);
		}
	}

	void Unlock()
	{
		Destroy(gameObject);
	}
}
