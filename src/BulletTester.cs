/*
 * Spawns three homing coins aimed at target from this object's position, at most once per second
 * of game time.
 */
using UnityEngine;

public class BulletTester : MonoBehaviour
{
    public Transform target;
    private Transform tf;
    private float nextSpawnTime;
    
	void Start () {
        tf = this.transform;
	}


    void Update ()
    {
        if (Time.time > nextSpawnTime)
        {
            CoinsGenerator.SpawnHomingCoins(tf.position, target, 3);
            nextSpawnTime = Time.time + 1;
        }
	}
}
