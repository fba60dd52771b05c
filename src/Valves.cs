/*
 * Plays the valve sound and a RedUp or BlueUp clip at speed |value / 5|. RedPad passes its impact
 * speed here, so an impact of -10 plays BlueUp at double speed.
 */
using UnityEngine;

public class Valves : MonoBehaviour
{
    public static Valves Instance
    {
        get;
        private set;
    }

    public Animation valvesAnim;

    public AudioSource valve_on;

    void Awake()
    {
        Instance = this;
    }

    public void RedUp(float animSpeed)
    {
        valve_on.Play();
        valvesAnim["RedUp"].speed = Mathf.Abs(animSpeed / 5);
        valvesAnim.Play("RedUp");
    }

    public void BlueUp(float animSpeed)
    {
        valve_on.Play();
        valvesAnim["BlueUp"].speed = Mathf.Abs(animSpeed / 5);
        valvesAnim.Play("BlueUp");
    }
}
