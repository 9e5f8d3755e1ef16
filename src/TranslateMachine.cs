/*
 * Plays the object's legacy Animation clips in random order, cross-fading to a random clip at
 * random intervals.
 */
using UnityEngine;
using System.Collections.Generic;

public class TranslateMachine : MonoBehaviour
{
    Animation anim;

    public float changeTimeMin = 7;
    public float changeTimeMax = 10;

    /// <summary>
    /// The value -1 makes the first FixedUpdate switch at once. Each switch schedules the next one
    /// changeTimeMin to changeTimeMax seconds later and fades over 3 seconds.
    /// </summary>
    float nextChangeTime = -1;

    List<string> anims = new List<string>();
    void Start()
    {
        anim = GetComponent<Animation>();
        foreach (AnimationState a in anim)
        {
            anims.Add(a.name);
        }

    }

    void FixedUpdate()
    {
        if (Time.time > nextChangeTime)
        {
            nextChangeTime = Time.time + Random.Range(changeTimeMin, changeTimeMax);
            anim.CrossFade(anims[Random.Range(0, anims.Count)], 3);
        }
    }
}
