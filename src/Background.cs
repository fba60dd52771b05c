/*
 * Fades the attached Light toward one of three fixed colours and sets BGballs' flags to match.
 * Each colour call restarts a timed window during which Update blends the light, so it needs
 * BGballs.Instance set first.
 */
using System.Collections;
using UnityEngine;

// singleton pattern
public class Background : MonoBehaviour
{
	// singleton pattern
	public static Background Instance { get; private set; }
	
	UnityEngine.Color colourA = Color.red;
	UnityEngine.Color colourB = Color.blue;
	UnityEngine.Color colourC = Color.yellow;
	
	public UnityEngine.Color newColour;
	public float smooth;
	bool changeColour;

	void Awake()
	{
		Instance = this;
		
		newColour = GetComponent<Light>().color;
		changeColour = false;
	}
	
	void Update ()
	{
		if(changeColour)
		{
			// Blending by smooth * deltaTime closes a fraction of the remaining gap each frame;
			// with smooth 1 at 60 fps, about 1/60 of it per frame.
			GetComponent<Light>().color = Color.Lerp(GetComponent<Light>().color, newColour, smooth * Time.deltaTime);
		}
	}
	
	public void Red()
	{
		newColour = colourA;
		BGballs.Instance.yellow = false;
		BGballs.Instance.red = true;
		StopCoroutine("ChangeColour_Coroutine");
		StartCoroutine("ChangeColour_Coroutine");
	}
	
	public void Blue()
	{
		newColour = colourB;
		BGballs.Instance.yellow = false;
		BGballs.Instance.red = false;
		StopCoroutine("ChangeColour_Coroutine");
		StartCoroutine("ChangeColour_Coroutine");		
	}
	
	/// <summary>
	/// Red is left untouched here; since BGballs checks yellow first, the old red value matters
	/// only after Red or Blue clears yellow.
	/// </summary>
	public void Yellow()
	{
		newColour = colourC;
		BGballs.Instance.yellow = true;
		StopCoroutine("ChangeColour_Coroutine");
		StartCoroutine("ChangeColour_Coroutine");
	}
	
	IEnumerator ChangeColour_Coroutine()
	{
		changeColour = true;
		// Blending stops after smooth + 2 seconds, even if the light has not fully reached the
		// target colour.
		yield return new WaitForSeconds(smooth+2f);
		changeColour = false;
	}
}
