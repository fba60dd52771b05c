/*
 * Paired player teleporter. An online pad that the player enters takes itself offline, sends the
 * player to its receiver, and limits which gravity modes stay available. Sending takes the
 * receiver offline too, spins both particle systems for time seconds each, and hands the player to
 * Player.Teleport. A pad comes back online 0.5 s after the player leaves it while offline, so
 * arriving inside the receiver's trigger does not send the player straight back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Teleporter : MonoBehaviour
{
    public Collider trigger;
    public Transform landing;
    public ParticleSystem particles;
    /// <summary>
    /// Destination pad. Send turns its emission on and takes it offline before the player arrives.
    /// </summary>
    public Teleporter receiver;
    public bool online;
    /// <summary>
    /// The three flags map to the gravity modes that stay allowed after this pad: red to Negative,
    /// blue to Positive, yellow to Zero.
    /// </summary>
    public bool red = true;
    public bool blue = true;
    public bool yellow = true;
    public float time;
    public AudioSource teleportStart;

    /// <summary>
    /// Offline pads start with no particle emission.
    /// </summary>
    void Start()
    {
        if (!online)
        {
            particles.enableEmission = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (online)
        {
            string layer = LayerMask.LayerToName(other.gameObject.layer);
            if (layer == "Player")
            {
                // Going offline first means a repeated entry during the send does nothing.
                // SetGravity then runs on the same frame the transfer starts.
                SetActive(false);
                Send();
                SetGravity();
            }
        }
    }

    /// <summary>
    /// Disables each disallowed mode, re-enables each allowed one, and then moves away from the
    /// current state if it is disallowed. Fallbacks are Negative to Positive at 1.5, else Zero at
    /// 0; Positive to Negative at -1.5, else Zero; Zero to Negative, else Positive. For example,
    /// with red off, blue on and state Negative, the crown turns blue and gravity becomes Positive
    /// at 1.5. The three state checks run in sequence, so each sees any switch made by an earlier
    /// one.
    /// </summary>
    void SetGravity()
    {
        //turns off any gravities that are not allowed
        if (!red)
        {
            GravityManager.Instance.negativeGravityEnabled = false;
            GravityManager.Instance.EnableButton(GravityManager.State.Negative, false);
        }
        if (!blue)
        {
            GravityManager.Instance.positiveGravityEnabled = false;
            GravityManager.Instance.EnableButton(GravityManager.State.Positive, false);
        }
        if (!yellow)
        {
            GravityManager.Instance.zeroGravityEnabled = false;
            GravityManager.Instance.EnableButton(GravityManager.State.Zero, false);
        }

        //enable all the buttons again just to be sure
        if (red && blue && yellow)
        {
            GravityManager.Instance.EnableAllButtons(true);
            GravityManager.Instance.negativeGravityEnabled = true;
            GravityManager.Instance.positiveGravityEnabled = true;
            GravityManager.Instance.zeroGravityEnabled = true;
        }
        else
        {
            if (red)
            {
                GravityManager.Instance.negativeGravityEnabled = true;
                GravityManager.Instance.EnableButton(GravityManager.State.Negative, true);
            }
            if (blue)
            {
                GravityManager.Instance.positiveGravityEnabled = true;
                GravityManager.Instance.EnableButton(GravityManager.State.Positive, true);
            }
            if (yellow)
            {
                GravityManager.Instance.zeroGravityEnabled = true;
                GravityManager.Instance.EnableButton(GravityManager.State.Zero, true);
            }
        }

        //set gravity based on what is avialable. The enable must come after the switch
        if (GravityManager.Instance.state == GravityManager.State.Negative && !red)
        {
            if (blue)
            {
                GravityCrown.Instance.SetBlue();
                GravityManager.Instance.SetGravityState(GravityManager.State.Positive);
                GravityManager.Instance.SetGravityLevel(1.5f);
            }
            else
            {
                GravityCrown.Instance.SetYellow();
                GravityManager.Instance.SetGravityState(GravityManager.State.Zero);
                GravityManager.Instance.SetGravityLevel(0);
            }
        }

        if (GravityManager.Instance.state == GravityManager.State.Positive && !blue)
        {
            if (red)
            {
                GravityCrown.Instance.SetRed();
                GravityManager.Instance.SetGravityState(GravityManager.State.Negative);
                GravityManager.Instance.SetGravityLevel(-1.5f);
            }
            else
            {
                GravityCrown.Instance.SetYellow();
                GravityManager.Instance.SetGravityState(GravityManager.State.Zero);
                GravityManager.Instance.SetGravityLevel(0);
            }
        }

        if (GravityManager.Instance.state == GravityManager.State.Zero && !yellow)
        {
            if (red)
            {
                GravityCrown.Instance.SetRed();
                GravityManager.Instance.SetGravityState(GravityManager.State.Negative);
                GravityManager.Instance.SetGravityLevel(-1.5f);
            }
            else
            {
                GravityCrown.Instance.SetBlue();
                GravityManager.Instance.SetGravityState(GravityManager.State.Positive);
                GravityManager.Instance.SetGravityLevel(1.5f);
            }
        }
    }
    
    /// <summary>
    /// Unity runs OnTriggerExit as a coroutine here. It only brings an offline pad back, half a
    /// second after the player leaves.
    /// </summary>
    IEnumerator OnTriggerExit(Collider other)
    {
        string layer = LayerMask.LayerToName(other.gameObject.layer);
        if (layer == "Player" && !online)
        {
            yield return new WaitForSeconds(.5f);
            SetActive(true);
        }
    }

    /// <summary>
    /// Turning on the receiver's emission makes the destination visibly active for the transfer.
    /// </summary>
    void Send()
    {
        teleportStart.Play();
        receiver.particles.enableEmission = true;
        StartCoroutine(Send_Coroutine());
    }

    /// <summary>
    /// The sender spins while the player is handed to Player.Teleport. After time seconds, the
    /// receiver spins for another time seconds and the sender winds down.
    /// </summary>
    IEnumerator Send_Coroutine()
    {
        receiver.SetActive(false);
        Spin(true);
        Player.Instance.Teleport(this, time);
        yield return new WaitForSeconds(time);
        receiver.Receive();
        Spin(false);
    }

    public void Receive()
    {
        StartCoroutine(Receive_Coroutine());
    }

    IEnumerator Receive_Coroutine()
    {
        Spin(true);
        yield return new WaitForSeconds(time);
        Spin(false);
    }

    void SetActive(bool active)
    {
        online = active;
    }

    /// <summary>
    /// Spinning up gives short-lived, fast, large particles. Spinning down restores the idle look
    /// (lifetime 3, speed 1, size 0.25) on an online pad, and stops emission on a pad that is still
    /// offline.
    /// </summary>
    void Spin(bool up)
    {
        if (up)
        {
            particles.startLifetime = 1;
            particles.startSpeed = 3;
            particles.startSize = 1f;
        }
        else
        {
            if (online)
            {
                particles.startLifetime = 3f;
                particles.startSpeed = 1;
                particles.startSize = 0.25f;
            }
            else
            {
                particles.enableEmission = false;
            }
        }

    }
}
