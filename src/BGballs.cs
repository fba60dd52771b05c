/*
 * Drifts this object vertically every frame outside the main menu state; the yellow and red flags,
 * which Background writes, pick a slow downward drift, a downward move or an upward move.
 */
using UnityEngine;

// singleton pattern
public class BGballs : MonoBehaviour
{
	// singleton pattern
	public static BGballs Instance { get; private set; }
	
	public float moveSpeed = 1.0f;
	public bool red;
	public bool yellow;
	Transform MyTransform;

	void Awake()
	{
		Instance = this;
	}
	
	void Start () 
	{
		MyTransform = gameObject.transform;
		//assume red
		red = true;
	}
	
	void Update () 
	{
		if(GameManager.Instance.GameState != GameManager.State.Main)
		{
			// yellow is constant
			if(yellow)
			{
				// Yellow is checked first, so it wins over red and moves at one hundredth of
				// moveSpeed.
				MyTransform.Translate(0f,-moveSpeed * 0.01f,0f);
			}
			else
			{
				if(red)
				{
					MyTransform.Translate(0f, -moveSpeed, 0f);
				}
				else
				{
					MyTransform.Translate(0f, moveSpeed, 0f);
				}
			}
		}
	}
}
