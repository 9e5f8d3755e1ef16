// Stand-in for PathologicalGames' SpawnPool: reuses despawned instances of each prefab, else instantiates new ones under the pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		readonly List<Transform> spawned = new List<Transform>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = name;
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this) PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, Vector3.zero, Quaternion.identity);
		}

		/// <summary>Activates a despawned instance of the prefab (or a new one) at the pose and sends it OnSpawned.</summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform instance = null;
			List<Transform> free;
			if (despawned.TryGetValue(prefab, out free))
				while (instance == null && free.Count > 0)
				{
					instance = free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
				}
			if (instance == null)
			{
				instance = (Transform)Instantiate(prefab, pos, rot, transform);
				prefabOf[instance] = prefab;
			}
			instance.position = pos;
			instance.rotation = rot;
			spawned.Add(instance);
			instance.gameObject.SetActive(true);
			instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		/// <summary>Sends OnDespawned and deactivates the instance, keeping it for the next Spawn of its prefab; an instance not spawned by this pool is left alone.</summary>
		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance)) return;
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			List<Transform> free;
			var prefab = prefabOf[instance];
			if (!despawned.TryGetValue(prefab, out free)) despawned[prefab] = free = new List<Transform>();
			free.Add(instance);
		}

		public void DespawnAll()
		{
			spawned.RemoveAll(t => t == null);
			foreach (var instance in spawned.ToArray()) Despawn(instance);
		}

		public bool IsSpawned(Transform instance)
		{
			return spawned.Contains(instance);
		}
	}
}
