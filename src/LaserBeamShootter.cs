/*
 * Turns off the EdgeCollider2D components found under this object when it is disabled.
 */
using UnityEngine;

public class LaserBeamShootter : MonoBehaviour
{
    void OnDisable()
    {
        EdgeCollider2D[] colliders = GetComponentsInChildren<EdgeCollider2D>();
        for(int i=0; i<colliders.Length;++i)
        {
            colliders[i].enabled = false;
        }
    }
}
