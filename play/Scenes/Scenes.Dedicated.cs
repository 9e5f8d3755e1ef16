// The dedicated server's scene ("dedicateServer"): the server that registers the room and its round manager's prefab
// (network-instantiated to the clients). A server build is the main scene with the quick online manager's startDedicateServer on.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>This start is a server build (its command line carries the master server's address, the port and the room prefix).</summary>
	public static bool serverBuild;

	static partial void DedicatedScenes()
	{
		var dsGameManagerPrefab = Engine.Prefab("Game/DSGameManager", go =>
		{
			go.AddComponent<NetworkView>();
			go.AddComponent<DSGameManager>().enemySpawnerPrefab = onlineSpawnerPrefab;
		});
		Unset(dsGameManagerPrefab.GetComponent<DSGameManager>(), "myEnemySpawner");

		Engine.RegisterScene("dedicateServer", () =>
		{
			var server = Go("DedicateServer").AddComponent<DedicateServer>();
			server.dsGameManagerPrefab = dsGameManagerPrefab;
			Set(server, "_useDevelopServer", false);
		});
	}
}
