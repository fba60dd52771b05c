/*
 * Holds a Rotator object reference and a list of button colliders set on the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchingBlocks : MonoBehaviour
{
    public GameObject Rotator;
    public List<Collider> Buttons = new List<Collider>();

    void Rotate()
    {        
    }
}
