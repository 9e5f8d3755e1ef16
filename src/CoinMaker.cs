/*
 * Emits coins in timed bursts from this object's position. FixedUpdate starts a ShootSequence
 * coroutine whenever the next fire time passes, and each shot hands the cached position and coin
 * prefab to ObjectsGenerator.
 */
using UnityEngine;

public class CoinMaker : MonoBehaviour
{
    public float waitTime2 = 0;

    public Transform coin;

    private Transform _myTransform;
    public float fireRate = 5;
    public float waitTime = 1;
    public int fireTime = 2;
    /// <summary>
    /// Starting at -1 makes the first burst fire on the first FixedUpdate.
    /// </summary>
    private float _nextFireTime = -1;

    private void Awake()
    {
        _myTransform = transform;
    }

    private void FixedUpdate()
    {
        if (Time.time > _nextFireTime)
        {
            StartCoroutine(ShootSequence());

            // A burst takes fireTime seconds, with fireTime × fireRate shots 1/fireRate apart.
            // With fireTime 2 and waitTime 1, the next burst starts 3 to 3 + waitTime2 seconds
            // later.
            _nextFireTime = Time.time + fireTime + waitTime + Random.value * waitTime2;
        }
    }

    private System.Collections.IEnumerator ShootSequence()
    {
        for (var i = 0; i < fireTime; i++)
        {
            for (var j = 0; j < fireRate; j++)
            {
                Shoot();
                yield return new WaitForSeconds(1 / fireRate);
            }
        }
    }
    public void Shoot()
    {
        ObjectsGenerator.instance.SpawnCoin(_myTransform.position, coin);
    }
}
