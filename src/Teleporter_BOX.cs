/*
 * Box version of the teleporter. Only Box-layer objects tagged KeyBox trigger it, and
 * KeyBox.Instance is handed the pad and time. There are no gravity restrictions, and nothing in
 * this class sets online back to true, so a pair goes offline after one transfer. The receiver
 * stops emitting once its spin ends.
 */
using UnityEngine;
using System.Collections;

public class Teleporter_BOX : MonoBehaviour 
{
    public Collider trigger;
    public Transform landing;
    public ParticleSystem particles;
    public Teleporter_BOX receiver;
    public bool online;
    public float time;
    public AudioSource teleportStart;

    void OnTriggerEnter(Collider other)
    {
        if (online)
        {
            string layer = LayerMask.LayerToName(other.gameObject.layer);
            // Both the layer and the tag must match, so other boxes pass through untouched.
            if (layer == "Box" && other.tag == "KeyBox")
            {
                SetActive(false);
                Send();
            }
        }
    }

    void Send()
    {
        teleportStart.Play();
        StartCoroutine(Send_Coroutine());
    }

    IEnumerator Send_Coroutine()
    {
        receiver.SetActive(false);
        Spin(true);
        KeyBox.Instance.Teleport(this, time);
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
        particles.enableEmission = false;
    }

    void SetActive(bool active)
    {
        online = active;
    }

    /// <summary>
    /// Unlike the player teleporter, spinning down always restores the idle look, whether the pad
    /// is online or not.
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
            particles.startLifetime = 1.25f;
            particles.startSpeed = 1;
            particles.startSize = 0.15f;
        }
    }
}
