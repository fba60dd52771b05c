/*
 * A pressure button linked to a partner Button in button2. A player or box in the trigger presses
 * it once: it plays Down and a sound, sends offMessage and turns each block 180 degrees about Y.
 * While something stays on a pressed button, the partner is locked and its solid buttonCollider is
 * enabled; leaving unlocks it. Off raises this button again and locks the partner.
 */
using System.Collections.Generic;
using UnityEngine;

public class Button : MonoBehaviour
{
    public Animation animation;
    public bool on;
    public Collider button;
    public Collider buttonCollider;
    public List<Transform> Blocks = new List<Transform>();
    public bool canBePushed = true;
    public Message offMessage;
    public AudioSource Button_On, CantUseButton;
    public Button button2;

    void Start()
    {
        if (on)
        {
            On();
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (!on)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Player") ||
            collision.gameObject.layer == LayerMask.NameToLayer("Box"))
            {
                On();
            }
        }
    }

    void OnTriggerStay(Collider collision)
    {
        if (on)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Player") ||
            collision.gameObject.layer == LayerMask.NameToLayer("Box"))
            {
                // A locked partner's solid collider plays CantUseButton when touched instead of
                // pressing.
                button2.canBePushed = false;
                button2.buttonCollider.enabled = true;
            }
        }
        if (!on)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Player") ||
            collision.gameObject.layer == LayerMask.NameToLayer("Box"))
            {
                On();
            }
        }
    }

    void OnTriggerExit(Collider collision)
    {
        if (on)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Player") ||
                collision.gameObject.layer == LayerMask.NameToLayer("Box"))
            {
                button2.canBePushed = true;
                button2.buttonCollider.enabled = false;
            }
        }
    }


    void OnCollisionEnter(Collision collision)
    {
        if (!canBePushed)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Player") ||
                collision.gameObject.layer == LayerMask.NameToLayer("Box"))
            {
                if (!CantUseButton.isPlaying)
                {
                    CantUseButton.Play();
                }
            }
        }
    }

    void On()
    {
        // A locked button ignores presses, so on stays false and a later stay can retry.
        if (canBePushed)
        {
            animation.Play("Down");
            Button_On.Play();
            offMessage.Send();
            for (int i = 0; i < Blocks.Count; i++)
            {
                // A half turn flips each block, and a second press turns it back.
                Blocks[i].Rotate(0, 180, 0);
            }
            on = true;
        }
    }

    public void Off()
    {
        animation.Play("Up");
        canBePushed = true;
        button2.canBePushed = false;
        on = false;
    }
}
