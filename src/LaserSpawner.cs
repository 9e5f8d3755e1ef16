/*
 * Base for laser spawners: tuning fields plus an abstract random laser trigger.
 */
using UnityEngine;

public abstract class LaserSpawner : MonoBehaviour
{
    
    public  int startTime = 6;
    public float chance = 0.5f;

    public float burstDelay = 5;

    public abstract void DoRandomSetLaser();
}
