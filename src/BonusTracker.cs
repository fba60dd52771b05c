/*
 * Copies bonus progress from GameManager into a results display when it starts: the running total
 * as text, and twelve markers, three for each of four finals, each shown or hidden by its matching
 * GameManager flag.
 */
using UnityEngine;

public class BonusTracker : MonoBehaviour
{
	int bonusTotal;

	public TextMesh bonusCount;

	public GameObject final1Bonus1;
	public GameObject final1Bonus2;
	public GameObject final1Bonus3;

	public GameObject final2Bonus1;
	public GameObject final2Bonus2;
	public GameObject final2Bonus3;

	public GameObject final3Bonus1;
	public GameObject final3Bonus2;
	public GameObject final3Bonus3;

	public GameObject final4Bonus1;
	public GameObject final4Bonus2;
	public GameObject final4Bonus3;

	void Start()
	{
		// set the total
		bonusTotal = GameManager.Instance.bonusTotal;
		bonusCount.text = bonusTotal.ToString();

		final1Bonus1.SetActive(GameManager.Instance.final1Bonus1);
		final1Bonus2.SetActive(GameManager.Instance.final1Bonus2);
		final1Bonus3.SetActive(GameManager.Instance.final1Bonus3);

		final2Bonus1.SetActive(GameManager.Instance.final2Bonus1);
		final2Bonus2.SetActive(GameManager.Instance.final2Bonus2);
		final2Bonus3.SetActive(GameManager.Instance.final2Bonus3);

		final3Bonus1.SetActive(GameManager.Instance.final3Bonus1);
		final3Bonus2.SetActive(GameManager.Instance.final3Bonus2);
		final3Bonus3.SetActive(GameManager.Instance.final3Bonus3);

		final4Bonus1.SetActive(GameManager.Instance.final4Bonus1);
		final4Bonus2.SetActive(GameManager.Instance.final4Bonus2);
		final4Bonus3.SetActive(GameManager.Instance.final4Bonus3);

		// Twelve matches the number of markers above. The cheat button is enabled every time this
		// runs, but the banner plays only while shouldShowCheatsBanner is set, and clearing it
		// afterwards keeps the banner to a single showing.
		if(bonusTotal == 12)
		{
			GameManager.Instance.EnableCheatButton();
			if(GameManager.Instance.shouldShowCheatsBanner)
			{
				// The coroutine runs on this component, so it stops if this object is disabled or
				// destroyed.
				StartCoroutine(HUDManager.Instance.CheatsBanner_Co());
				GameManager.Instance.shouldShowCheatsBanner = false;
			}
		}
	}
}
