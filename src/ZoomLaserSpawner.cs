/*
 * Spawns a fan of lasers one after another around a center point; editor context-menu entries
 * start it.
 */
using System.Collections;
using UnityEngine;

public class ZoomLaserSpawner : LaserSpawner
{

    /// <summary>
    /// Packs the pattern into one vector: x is the laser count, y the delay in seconds and z the
    /// angle step in degrees. The defaults give 20 lasers, 0.05 s apart, at 0°, 5°, … 95°.
    /// </summary>
    public Vector3 offset = new Vector3(20, 0.05f, 5);
    private float laserLength = 15.3f;

    private void Awake()
    {
    }

    IEnumerator DoPatternLaser()
    {
        // spawn
        for (int i = 0; i < offset.x; i++)
        {
            ObjectsGenerator.instance.SpawnOneLaser(FindOffsetPosFromCenter(offset.z * i), offset.z * i);

            yield return new WaitForSeconds(offset.y);
        }
    }

    /// <summary>
    /// Returns a point on a circle of radius laserLength; for example, 10° gives about (15.07,
    /// 2.66).
    /// </summary>
    private Vector2 FindOffsetPosFromCenter(float rot)
    {
        float radians = rot * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians)) * laserLength;
    }

    public override void DoRandomSetLaser()
    {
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
}
