/*
 * Places pooled coins in the scene through static helpers that reach a scene instance found on
 * first use. SpawnCoin picks the day or night prefab and spawns it from the "Coin" pool. The other
 * helpers build on it to scatter coins with tweens, drop them one by one at random screen spots,
 * or send them homing toward a target. Scattering uses a seeded System.Random set by SetRandom,
 * while screen spots use UnityEngine.Random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

public class CoinsGenerator : MonoBehaviour
{
    private const string POOL_COIN = "Coin";
    private const float COIN_X_SPAWN_OFFSET = 0.85f;
    private const float COIN_Y_SPAWN_OFFSET = 0.85f;
    private const int COIN_EXPLORE_DIS_X = 125;
    private const int COIN_EXPLORE_DIS_Y = 150;

    private System.Random onlineRandom;

    public Transform coinTF;
    public Transform nightcoinTF;

    /// <summary>
    /// Collects coins that SpawnCoinCoroutine spawns when fromOffline is false.
    /// </summary>
    private List<Transform> _notFromOfflineCoins = new List<Transform>();

    private static CoinsGenerator _instance;

    public static Transform SpawnCoin(Vector3 pos)
    {
        var pfCoin = NightMode.isNight ? instance.nightcoinTF : instance.coinTF;

        return PoolManager.Pools[POOL_COIN].Spawn(pfCoin, pos, Quaternion.identity);
    }

    public static void SpawnMultipleCoins(Vector3 pos, int count)
    {
        // No coins are spawned until SetRandom has supplied a seed.
        if (instance.onlineRandom == null)
            return;

        for (int i = 0; i < count; i++)
        {
            var tf = SpawnCoin(pos);
            tf.position = pos;
            tf.gameObject.name += i.ToString();

            // Offsets are integers in [-125, 125) and [-150, 150) divided by 100, so each coin
            // lands up to 1.25 units sideways and 1.5 units up or down. The same seed repeats the
            // same scatter.
            var newPos = tf.position + Vector3.right * instance.onlineRandom.Next(-COIN_EXPLORE_DIS_X, COIN_EXPLORE_DIS_X) / 100f + Vector3.up * instance.onlineRandom.Next(-COIN_EXPLORE_DIS_Y, COIN_EXPLORE_DIS_Y) / 100f;

            // Each tween waits half a second plus 20 ms per index, so the fourth coin (i = 3)
            // starts moving at 0.56 s.
            LeanTween.move(tf.gameObject, newPos, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.5f + i * 0.02f);
        }
    }

    public static void SpawnCoinOnRandomPosition(int count = 1, bool fromOffline = false)
    {
        instance.StartCoroutine(instance.SpawnCoinCoroutine(count, fromOffline));
    }

    IEnumerator SpawnCoinCoroutine(int count = 1, bool fromOffline = false)
    {
        for (var i = 0; i < count; i++)
        {
            var tf = SpawnCoin(GetCoinSpawnPos());

            if (!fromOffline)
            {
                instance._notFromOfflineCoins.Add(tf);
            }

            AudioManager.PlayCoin(false);
            // Spreads spawns 0.05 s apart, each with its own coin sound.
            yield return new WaitForSeconds(0.05f);
        }
    }

    public static void SpawnHomingCoins(Vector2 pos, Transform target, int count = 1)
    {
        instance.StartCoroutine(instance.SpawnHomingCoinsCoroutine(pos, target, count));
    }

    IEnumerator SpawnHomingCoinsCoroutine(Vector2 pos, Transform target, int count)
    {
        for(var i = 0; i < count; i++)
        {
            var tf = SpawnCoin(GetCoinSpawnPos());
            // The random spawn position is overwritten at once, so every homing coin starts at
            // pos.
            tf.position = pos;

            SetHomingController(tf, target);


            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Reuses a HomingController already on the pooled coin or adds one, then re-enables it and
    /// points it at target with multiplier 8.
    /// </summary>
    void SetHomingController(Transform tf, Transform target)
    {
        HomingController homing = tf.GetComponent<HomingController>();
        if (homing == null)
        {
            homing = tf.gameObject.AddComponent<HomingController>();
        }

        homing.enabled = true;
        homing.multiplier = 8;
        homing.target = target;
    }

    public static Vector2 GetCoinSpawnPos()
    {
        var x = Random.Range(ScreenHelper.minX + COIN_X_SPAWN_OFFSET, ScreenHelper.maxX - COIN_X_SPAWN_OFFSET);
        var y = 0f;

        // Random.Range(0, 2) yields 0 or 1. With 0, y falls between minY + 0.85 and -1; with 1,
        // between 2 and maxY - 0.85.
        var rand = Random.Range(0, 2);
        if(rand <= 0)
        {
            y = Random.Range(ScreenHelper.minY + COIN_Y_SPAWN_OFFSET, rand -1);
        }
        else
        {
            y = Random.Range(ScreenHelper.maxY - COIN_Y_SPAWN_OFFSET, rand + 1);
        }

        return new Vector2(x, y);
    }

    public static void DespawnCoin(Transform coinTF)
    {
        // Skips coins already inactive or not spawned by the pool, so a repeated despawn does
        // nothing.
        if (coinTF.gameObject.activeSelf && PoolManager.Pools[POOL_COIN].IsSpawned(coinTF))
        {
            PoolManager.Pools[POOL_COIN].Despawn(coinTF);
        }
    }

    public static void DespawnAllCoins()
    {
        PoolManager.Pools[POOL_COIN].DespawnAll();
    }


    /// <summary>
    /// Searched with FindObjectOfType while null, then cached.
    /// </summary>
    public static CoinsGenerator instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CoinsGenerator>();
            }

            return _instance;
        }
    }

    public static void SetRandom(int seed)
    {
        // Each call restarts the sequence, so the same seed reproduces the same offsets in
        // SpawnMultipleCoins.
        instance.onlineRandom = new System.Random(seed);
    }
}
