/*
 * Shows a looping loading animation: StartLoading reveals the group and turns five egg objects on
 * one by one, then off one by one, at loadingDelay intervals, until EndLoading hides everything.
 * The isLoading flag makes repeated start or end calls do nothing.
 */
using System.Collections;
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	// singleton pattern
	public static LoadingScreen Instance { get; private set; }

	public GameObject egg1;
	public GameObject egg2;
	public GameObject egg3;
	public GameObject egg4;
	public GameObject egg5;

	public GameObject LoadingGroup;
	public GameObject Dots;

	public float loadingDelay = 1f;
	bool isLoading;

	void Awake()
	{
		Instance = this;

		// Everything starts hidden, so nothing shows until StartLoading.
		LoadingGroup.SetActive(false);
		Dots.SetActive(false);
		ResetLoading();
	}

	public void StartLoading()
	{
		if(!isLoading)
		{
			isLoading = true;
			LoadingGroup.SetActive(true);
			Dots.SetActive(true);
			
			// Clearing the eggs first means each fill starts from all five off.
			ResetLoading();
			StartCoroutine(Loading_Co());
		}
	}

	public void EndLoading()
	{
		if(isLoading)
		{
			isLoading = false;
			LoadingGroup.SetActive(false);
			Dots.SetActive(false);
			// The two egg coroutines start each other in turn, so only stopping all of them ends
			// the loop; this also stops any other coroutine on this component.
			StopAllCoroutines();
		}
	}

	IEnumerator Loading_Co()
	{
		egg1.SetActive(true);
		yield return new WaitForSeconds(loadingDelay);
		egg2.SetActive(true);
		yield return new WaitForSeconds(loadingDelay);
		egg3.SetActive(true);
		yield return new WaitForSeconds(loadingDelay);
		egg4.SetActive(true);
		yield return new WaitForSeconds(loadingDelay);
		egg5.SetActive(true);
		yield return new WaitForSeconds(loadingDelay);
		// One full cycle is ten waits: with the default 1 second, the eggs fill over 5 s and empty
		// over 5 s.
		StartCoroutine(Loading2_Co());
	}

	IEnumerator Loading2_Co()
	{
		egg1.SetActive(false);
		yield return new WaitForSeconds(loadingDelay);
		egg2.SetActive(false);
		yield return new WaitForSeconds(loadingDelay);
		egg3.SetActive(false);
		yield return new WaitForSeconds(loadingDelay);
		egg4.SetActive(false);
		yield return new WaitForSeconds(loadingDelay);
		egg5.SetActive(false);
		yield return new WaitForSeconds(loadingDelay);
		StartCoroutine(Loading_Co());
	}

	void ResetLoading()
	{
		egg1.SetActive(false);
		egg2.SetActive(false);
		egg3.SetActive(false);
		egg4.SetActive(false);
		egg5.SetActive(false);
	}
}
