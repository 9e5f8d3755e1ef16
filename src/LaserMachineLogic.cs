/*
 * Timed laser hazard: each enable turns off the EdgeCollider2D components in it and its children,
 * and once lifeTime seconds pass after OnSpawned, every physics step asks ObjectsGenerator to
 * despawn its transform.
 */
using UnityEngine;

public class LaserMachineLogic : MonoBehaviour
{
    private Transform tf;
    private float startTime;
    public float lifeTime = 2.0f;

    private void Awake()
    {
        tf = transform;
    }

    private void OnSpawned ()
    {
        // Until this runs, startTime stays 0, so the lifetime counts from scene start.
        startTime = Time.time;
    }

    private void OnEnable ()
    {
        EdgeCollider2D[] lasers = GetComponentsInChildren<EdgeCollider2D> ();
        for (int i = 0; i < lasers.Length; i++)
        {
            lasers [i].enabled = false;
        }
    }

    private void FixedUpdate ()
    {
        if (Time.time - startTime > lifeTime)
        {
            ObjectsGenerator.instance.DespawnCountOutObject (tf);
        }
    }
}
