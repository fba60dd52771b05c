/*
 * Singleton holding a public list of CheckPoint entries; Instance points at the copy that woke
 * last.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnMaster : MonoBehaviour 
{
    public static SpawnMaster Instance
    {
        get;
        private set;
    }

    public List<CheckPoint> SpawnPoints = new List<CheckPoint>();

    void Awake()
    {
        Instance = this;
    }
	
	
}
