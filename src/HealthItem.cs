/*
 * A pickup that fires when the player's collider enters its trigger, then destroys itself. A
 * normal pickup adds gainHealth to the player's health and refreshes the health icon. A bonus
 * pickup records its number with the HUD.
 */
using UnityEngine;

public class HealthItem : MonoBehaviour {
    public float gainHealth;
    public bool isBonus;
    public int bonusNumber;

    /// <summary>
    /// A bonus already collected is removed at level start, unless the level is resetting. Bonus
    /// numbers other than 1 to 3 are left alone.
    /// </summary>
    void Start() {
        if(isBonus && !GameManager.Instance.resettingLevel) {
            switch (bonusNumber) {
                case 1:
                    if(HUDManager.Instance.bonus1Got) {
                        Destroy(gameObject);
                    }
                    break;
                case 2:
                    if (HUDManager.Instance.bonus2Got) {
                        Destroy(gameObject);
                    }
                    break;
                case 3:
                    if (HUDManager.Instance.bonus3Got) {
                        Destroy(gameObject);
                    }
                    break;
            }
        }
        
    }

	void OnTriggerEnter(Collider collision) {
		if (collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
            if (!isBonus) {
                // A gainHealth of exactly 1 counts as a health pickup. Any other amount counts as
                // an apple for the sound, the apple tally and the achievement.
                if (gainHealth == 1) {
                    Player.Instance.ItemSound(1);
                    SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_HEALTH");
                }
                else {
                    Player.Instance.ItemSound(2);
                    LevelManager.Instance.AddApple();
                    SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_APPLE");
                }
                Player.Instance.SetHealth(Player.Instance.health + gainHealth, 0f);
                HealthIcon.Instance.GainHealth(Player.Instance.health);
            }
            if(isBonus) {
                HUDManager.Instance.GotBonus(bonusNumber);
            }
            DestroyObject(gameObject);
        }
	}
}
