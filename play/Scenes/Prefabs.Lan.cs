// The LAN game's assets: the lobby player, the game player's plane, the laser generator and the ending panel's score row.
using UnityEngine;
using UnityEngine.Networking;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Filled once here and read while the LAN scenes are built: the lobby manager's two player
	/// prefabs, the spawner's generator and the ending panel's row prefab.
	/// </summary>
	static GameObject lanLobbyPlayerPrefab, lanPlanePrefab, lanLaserGenPrefab, lanScoreSlotPrefab;

	/// <summary>
	/// LanScenes calls this before registering the scenes, so every field is set by the time
	/// NetworkLobby or LanGame reads it.
	/// </summary>
	static void LanPrefabs()
	{
		lanLobbyPlayerPrefab = Engine.Prefab("Lan/LanLobbyPlayer", go => go.AddComponent<NetworkLobbyPlayer>());
		// The lobby manager's game player prefab, one plane for each player.
		lanPlanePrefab = Engine.Prefab("Lan/LanGamePlayer", go =>
		{
			go.tag = "Player";
			go.AddComponent<Rigidbody2D>();
			Trigger<CircleCollider2D>(go).radius = 0.15f;
			Child<SpriteRenderer>(go, "ShipSprite");
			var plane = go.AddComponent<OnlinePlaneController>();
			plane.explosionEffect = Child<ParticleObject>(go, "Explosion");
			plane.explosionEffect.gameObject.AddComponent<ParticleSystem>();
			go.AddComponent<NetworkTransform>();
		});
		lanLaserGenPrefab = Engine.Prefab("Lan/OnlineLaserGen", go => go.AddComponent<OnlineLaserGen>());
		lanScoreSlotPrefab = Engine.Prefab("Lan/LanPlayerScoreSlot", go => go.AddComponent<UIOnlinePlayerScoreSlot>());
	}
}
