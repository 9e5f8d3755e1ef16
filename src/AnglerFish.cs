/*
 * Plays the slow animation on enable and switches to the faster one when a Player-layer collider
 * enters the trigger.
 */
using UnityEngine;

public class AnglerFish : MonoBehaviour
{
    void OnEnable()
    { 
        GetComponent<Animation>().Play("seaAnglerSlow"); 
    }

    void OnTriggerEnter2D(Collider2D other)
    { 
        if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
            GetComponent<Animation>().Play("seaAngler"); 
    }
}
