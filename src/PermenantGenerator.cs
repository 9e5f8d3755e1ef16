/*
 * Spawns a prefab from the Perm pool at a position; CleanPermPool despawns the whole pool and does
 * nothing when it isn't registered.
 */
using PathologicalGames;
using UnityEngine;

public class PermenantGenerator : MonoBehaviour {
	const string POOL_NAME = "Perm";
	public static void CreatePerm(Transform p, Vector3 pos) {
		Transform bulletTF = PoolManager.Pools[POOL_NAME].Spawn(p);
		bulletTF.position = pos;
	}

	public static void CleanPermPool() {
		if (!PoolManager.Pools.ContainsKey(POOL_NAME)) {
			return;
		}
		PoolManager.Pools[POOL_NAME].DespawnAll();
	}
}
