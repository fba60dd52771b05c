/*
 * Base component with a convexity flag. Setting Convex applies the value to every MeshCollider on
 * this object and its children, and the flag itself only changes when at least one such collider
 * exists.
 */
using UnityEngine;

public class Part : MonoBehaviour
{
    public bool isConvex;

    public virtual void Start()
    {

    }

    public bool Convex
    {
        get { return isConvex; }

        set
        {
            MeshCollider[] colliders = gameObject.GetComponentsInChildren<MeshCollider>();
            foreach (MeshCollider col in colliders)
            {
                col.convex = value;
                isConvex = value;
            }
        }
    }
}
