/*
 * A checkpoint nest. Start plays idle, then plays the respawn animation if this nest sits at the
 * player's current spawn point. For the first 7 seconds it ignores the player; afterwards it
 * removes the colliders of already reached spawn points. The first entry after that advances the
 * player's spawn index, saves and removes its own collider. Each nest stores itself in Instance,
 * so the last one to wake is kept there.
 */
using System.Collections;
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public Animation animation;
    public bool activeNest;
    public bool A4, isSpawn;
    public AudioSource checkpointOn, checkpointRespawn;
    /// <summary>
    /// Starts true, so the player is ignored until activateCheckpoints clears it.
    /// </summary>
    private bool triggered = true;
    public static CheckPoint Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (!isSpawn)
        {
            animation.Play("idle");
        }
        StartCoroutine("activateCheckpoints");

        if (SpawnMaster.Instance.SpawnPoints[Player.Instance.i].gameObject.transform.position == gameObject.transform.position)
        {
            StartCoroutine("Respawn_Coroutine");
        }
    }

    private IEnumerator Respawn_Coroutine()
    {
        if (!isSpawn)
        {
            Player.Instance.consecutiveRespawns++;
            // Equality means the achievement fires once, on the 15th respawn in a row at a
            // non-spawn nest. A new checkpoint resets the count.
            if (Player.Instance.consecutiveRespawns == 15)
            {
               SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_STINKIN_AROUND"); 
            }
            yield return new WaitForSeconds(.05f);
            if (!checkpointRespawn.isPlaying)
            {
                checkpointRespawn.Play();
            }
            animation.Play("respawn");
            // Holds the respawn pose for 1.5 seconds beyond the clip's length.
            yield return new WaitForSeconds(animation["respawn"].length + 1.5f);
            animation.Play("respawnEnd");
            yield return new WaitForSeconds(animation["respawnEnd"].length);
        }
        yield return null;
    }

    void OnTriggerEnter(Collider collision)
    {

        if (collision.gameObject.layer == LayerMask.NameToLayer("Player") && !triggered)
        {
            if (Player.Instance.gassed && !Player.Instance.purpleGasEnabled)
            {
                SocialManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_STINKY_BOMB");
            }
            Player.Instance.consecutiveRespawns = 0;
            checkpointOn.Play();
            triggered = true;
            activeNest = true;
            // The index into SpawnMaster.SpawnPoints, saved along with the timer.
            Player.Instance.i++;
            GameManager.Instance.SaveLevelStats(Player.Instance.i, HUDManager.Instance.roundedTime);
            GameManager.Instance.Save();
            // Removing the collider keeps this nest from firing again.
            Destroy(gameObject.GetComponent<Collider>());
            checkpoint();
            if (A4)
            {
                Player.Instance.checkpointDeath = true;
                Player.Instance.Die();
            }
        }
    }

    void checkpoint()
    {
        animation.Play("checkpoint");
    }

    private IEnumerator activateCheckpoints()
    {
        yield return new WaitForSeconds(7);

        if (GameManager.Instance.CurrentCheckpoint() > 0)
        {
            // Starts at 1, so point 0 is left alone. A saved checkpoint of 2 strips points 1 and
            // 2.
            for (int i = 1; i <= GameManager.Instance.CurrentCheckpoint(); i++)
            {
                Destroy(SpawnMaster.Instance.SpawnPoints[i].gameObject.GetComponent<Collider>());
            }
        }

        triggered = false;
    }
}
