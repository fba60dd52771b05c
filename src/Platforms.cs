using UnityEngine;
using System.Collections;

/// <summary>
/// Back-and-forth platform that starts on first touch, or at once if AlwaysMove is set.
/// </summary>
public class Platforms : MonoBehaviour
{
    public bool AlwaysMove;
    public bool isHorizontal;
    public bool goLeft;
    public bool goDown;
    public bool playerOn;
    public float xLeft = -1;
    public float xRight = 1;
    public float yDown = -1;
    public float yUp = 1;
    public float speed = 1;
    public float startX;
    public bool paused;

    Transform myTransform;
    Transform playerTransform;
    private bool started;
    private float currentX;
    private float currentY;
    public bool beenTouched;

	// Use this for initialization
	void Start () 
    {
        
        myTransform = gameObject.transform;
        playerTransform = Player.Instance.transform;

        // Bounds are measured from the spawn position and not from where the platform sits when
        // touched.
        currentY = myTransform.position.y;
        currentX = myTransform.position.x;

        if (AlwaysMove)
        {
            StartCoroutine("Move_Coroutine");
            // Marks motion as started so the first touch does not start a second coroutine.
            started = true;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Carries the player horizontally with the platform; vertical platforms move the player
        // through physics alone.
        if (playerOn && isHorizontal && !goLeft && !paused)  
        {
            playerTransform.Translate(speed * Time.deltaTime, 0, 0);
        }

        if (playerOn && isHorizontal && goLeft && !paused)
        {
            playerTransform.Translate(-speed * Time.deltaTime, 0, 0);
        }

        //pause if the game is paused, once the platform has started moving
        if (GameManager.Instance.GameState == GameManager.State.Pause && (beenTouched || AlwaysMove))
        {
            paused = true;
            StopAllCoroutines();
        }

        //resume if the game returns to play
        if (paused && GameManager.Instance.GameState == GameManager.State.Play)
        {
            paused = false;
            StartCoroutine(Move_Coroutine());
        }
	}

    void OnCollisionEnter(Collision collision)
    {
        string layer = LayerMask.LayerToName(collision.gameObject.layer);
        //starts the platform motion if the player has been detected once
        if (layer == "Player")
        {
            playerOn = true;
            beenTouched = true;
            startX = myTransform.position.x;
            if (!started)
            {
                started = true;
                StartCoroutine("Move_Coroutine");
            }
        }
        
    }

    void OnCollisionExit(Collision collision)
    {
        string layer = LayerMask.LayerToName(collision.gameObject.layer);
        if (layer == "Player")
        {
            playerOn = false;
        }
    }

    /// <summary>
    /// Each frame moves one step; the direction flips once it passes the bound, so it can overshoot
    /// by up to one step. Left and down bounds are offsets from the start point like right and up,
    /// so their default -1 sets the limit one unit left of or below it.
    /// </summary>
    IEnumerator Move_Coroutine()
    {
        while (isHorizontal)
        {
            if (!goLeft)
            {
                myTransform.Translate(speed * Time.deltaTime, 0f, 0f);

                if (myTransform.position.x >= currentX + xRight)
                {
                    goLeft = true;
                }

                yield return null;
            }

            if (goLeft)
            {
                myTransform.Translate(-(speed * Time.deltaTime), 0f, 0f);

                if (myTransform.position.x <= currentX + xLeft)
                {
                    goLeft = false;
                }

                yield return null;
            }
        }

        while (!isHorizontal)
        {
            if (!goDown)
            {
                myTransform.Translate(0f, speed * Time.deltaTime, 0f);

                if (myTransform.position.y >= currentY + yUp)
                {
                    goDown = true;
                }

                yield return null;
            }

            if (goDown)
            {
                myTransform.Translate(0f, -(speed * Time.deltaTime), 0f);

                if (myTransform.position.y <= currentY + yDown)
                {
                    goDown = false;
                }

                yield return null;
            }
        }
    }
}
