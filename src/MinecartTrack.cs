/*
 * Kills the player on touching a track, except while the game is in the Minecart state.
 */
using UnityEngine;

public class MinecartTrack : MonoBehaviour 
{
    void OnCollisionEnter(Collision collision)
    {
        //KILL KILL KILL!
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player") && GameManager.Instance.GameState != GameManager.State.Minecart)
        {
            Player.Instance.Die();
        }
    }
}
