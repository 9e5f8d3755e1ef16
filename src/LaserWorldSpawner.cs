/*
 * Fires laser patterns through ObjectsGenerator. DoRandomSetLaser picks a random offset and starts
 * DoPatternLaser, which spawns lasers 0.05 s apart. In demo mode FixedUpdate triggers a pattern
 * every 1.2 s. Otherwise enabling sets maxBullets to 0, and disabling restores the saved value.
 */
using UnityEngine;

public class LaserWorldSpawner : LaserSpawner {

    public Vector3 offset = new Vector3(0.1f, 0.1f, 5f);

    private float nextSpawnTime = 0;
    public int lasers = 20;

    public bool demo = true;

    private int savedMaxBullets;

    private System.Collections.IEnumerator DoPatternLaser()
    {
        int numberSpawning = 15;
        // With lasers 20 and gameTime 90, this gives 15 + 30 = 45 lasers.
        numberSpawning += (int)((lasers) * GameManager.gameTime / 60);
        for (int i = 0; i < numberSpawning; ++i)
        {
            // Integer lasers / 2 centres the line, so with lasers 20, i = 0 sits 10 steps back.
            ObjectsGenerator.instance.SpawnOneLaser(new Vector3((i - lasers / 2) * offset.x, (i - lasers / 2) * offset.y), offset.z * i);
            yield return new WaitForSeconds(0.05f);
        }
    }
    [ContextMenu("Test Random Laser")]
    void TestRandomLaser()
    {
        DoRandomSetLaser();
    }

    [ContextMenu("Test Laser")]
    void TestLaser()
    {
        StartCoroutine(DoPatternLaser());
    }


    public override void DoRandomSetLaser()
    {
        // x and y fall between -0.5 and 0.5, and z is a multiple of 10 from 0 to 350.
        offset = new Vector3(-0.5f+Random.value, -0.5f + Random.value, Random.Range(0, 36) * 10);
        StartCoroutine(DoPatternLaser());
    }

    void OnEnable()
    {
        if (!demo)
        {
            savedMaxBullets = ObjectsGenerator.instance.maxBullets;
            ObjectsGenerator.instance.maxBullets = 0;
        }
    }
    void OnDisable()
    {
        if (!demo)
        {
            ObjectsGenerator.instance.maxBullets = savedMaxBullets;
        }
    }
    private void FixedUpdate()
    {
        if (demo && Time.time > nextSpawnTime)
        {
            nextSpawnTime = Time.time + 1.2f;
            DoRandomSetLaser();
        }
    }
}
