/*
 * Timed switch: the player's trigger turns it on, sends onMessage and starts a countdown of time
 * seconds, and Off then sends offMessage and resets it. On pause, the countdown coroutine is
 * stopped and Pause_Co restarts it with the time left once the game leaves the Pause state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Switch : MonoBehaviour
{
    public Animation animation;
    public bool on;
    public Message onMessage;
    public Message offMessage;
    public float time;
    private float remainingTime;
    public AudioSource switchOn;
    public AudioSource switchOff;
    public AudioSource timer;
    public AudioSource timerEnd;

    void Awake()
    {
        on = false;
        animation.Play("End");
        remainingTime = time;
    }

    void Update()
    {
        //pause the switch if the game is paused
        if (GameManager.Instance.GameState == GameManager.State.Pause && on)
        {
            on = false;
            // A string stop only ends coroutines started by string name, which is why On and
            // Pause_Co start it that way.
            StopCoroutine("On_Coroutine");
            StartCoroutine("Pause_Co");
        }

        //tick down the remaining time while active
        if (on)
        {
            remainingTime -= Time.deltaTime;
        }
        
    }

    void OnTriggerEnter(Collider trigger)
    {
        string layer = LayerMask.LayerToName(trigger.gameObject.layer);
        if (layer == "Player")
        {
            On();
            // The achievement counts every player entry, even when the switch is already on.
            SocialManager.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER_3");
        }
    }

    void On()
    {
        if (!on)
        {
            switchOn.Play();
            timer.Play();
            animation.Play("Action");
            on = true;
            onMessage.Send();
            StartCoroutine("On_Coroutine", time);
        }
    }

    IEnumerator On_Coroutine(float newTime)
    {
        yield return new WaitForSeconds(newTime);
        
        Off();
    }

    IEnumerator Pause_Co()
    {
        // Polled each fixed step. Any state other than Pause resumes the countdown.
        while (GameManager.Instance.GameState == GameManager.State.Pause)
        {
            yield return new WaitForFixedUpdate();
        }
        on = true;
        StartCoroutine("On_Coroutine", remainingTime);
    }

    public void Off()
    {
        if (on)
        {
            switchOff.Play();
            timer.Stop();
            animation.Play("End");
            timerEnd.Play();
            offMessage.Send();
            on = false;
            // Restored so the next activation runs the full time.
            remainingTime = time;
        }
    }
}
