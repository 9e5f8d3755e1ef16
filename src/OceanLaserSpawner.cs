/*
 * Spawns a line of lasers in a randomly picked pattern: DoRandomSetLaser chooses one of ten offset
 * presets and starts DoPatternLaser, which spaces lasers by offset.x and offset.y and turns each
 * offset.z degrees further.
 */
using System.Collections;
using UnityEngine;

public class OceanLaserSpawner : LaserSpawner {
	bool spawned;
	public Vector3 offset = new Vector3(0.1f, 0.1f, 5f);
	public int lasers = 20;

	IEnumerator DoPatternLaser() {
		for (int i = 0; i < lasers; i++) {
			// With 20 lasers and offset (0.5, 0.5, 8) the first sits at (-5, -5) at 0 degrees and
			// the last at (4.5, 4.5) at 152.
			ObjectsGenerator.instance.SpawnOneLaser(new Vector3((i - lasers / 2) * offset.x, (i - lasers / 2) * offset.y), offset.z * i);
			yield return new WaitForSeconds(0.01f);
		}
		// After gameTime 15, about a 30% chance of one chained pattern; spawned then blocks
		// further chains.
		if (!spawned && GameManager.gameTime > 15 && UnityEngine.Random.value > 0.7f) {
			DoRandomSetLaser();
			spawned = true;
		}
	}

	public override void DoRandomSetLaser() {
		int choice = UnityEngine.Random.Range(0, 10);
		switch (choice) {
			case 0: offset = new Vector3(0.0f, 0.7f, 0f); break;
			case 1: offset = new Vector3(0.5f, 0.5f, 8f); break;
			case 2: offset = new Vector3(0.5f, -0.5f, 5f); break;
			case 3: offset = new Vector3(0.0f, -0.7f, 0f); break;
			case 4: offset = new Vector3(0f, 0.0f, 30f); break;
			case 5: offset = new Vector3(0.4f, 0.4f, 90f); break;
			case 6: offset = new Vector3(0.3f, 0.0f, 45f); break;
			case 7: offset = new Vector3(0f, -0.7f, 8f); break;
			case 8: offset = new Vector3(0.5f, 0.0f, 60f); break;
			case 9: offset = new Vector3(1f, 0.5f, 90f); break;
		}
		StartCoroutine(DoPatternLaser());
		spawned = false;
	}

	[ContextMenu("Test Random Laser")]
	void TestRandomLaser() {
		DoRandomSetLaser();
	}

	[ContextMenu("Test Laser")]
	void TestLaser() {
		StartCoroutine(DoPatternLaser());
	}
}
