// The build settings' scene list and the assets the game loads: what the start registers before the first scene loads.
using UnityEngine;

public static partial class Scenes
{
	static bool registered;

	public static void Register()
	{
		if (registered) return;
		registered = true;
		Engine.RegisterScene("NewMain", NewMain);
		Prefabs();
		OtherScenes();
		OnlineScenes();
		DedicatedScenes();
		LanScenes();
		MatchScenes();
	}

	/// <summary>The other scenes and the prefabs of each part of the game, in their own files.</summary>
	static partial void OtherScenes();
	static partial void OnlineScenes();
	static partial void DedicatedScenes();
	static partial void LanScenes();
	static partial void MatchScenes();
	static partial void GamePrefabs(GameObject permanents);
	static partial void ShopPrefabs();
	static partial void WorldPrefabs(GameObject permanents);
	static partial void TutorialPrefabs();

	/// <summary>The prefabs under Resources/ and those the scenes' inspector fields hold.</summary>
	static void Prefabs()
	{
		Engine.Prefab("AudioManager", go =>
		{
			go.AddComponent<AudioManager>();
		});
		Engine.Prefab("Permanents", go =>
		{
			// The managers that live once per launch: their Awake fills static tables or subscribes to SDK events.
			go.AddComponent<PermanentsManager>();
			go.AddComponent<MoneyManager>();
			go.AddComponent<TokenManager>();
			Build.Set(go.AddComponent<AdsManager>(), "_isBannerAdEnabled", true);
			Build.Set(go.AddComponent<BillingManager>(), "_productIds", ShopProductIds());
			go.AddComponent<EveryplayManager>();
			var playGames = go.AddComponent<GameCenterPlayGamesManager>();
			Build.Set(playGames, "_survivalLeaderboardIdAndroidArray", new[] { "survival_0", "survival_1", "survival_2", "survival_3", "survival_4", "survival_5", "survival_6" });
			Build.Set(playGames, "_killsLeaderbardIdAndroid", "kills");
			Build.Set(playGames, "_coinsLeaderbardIdAndroid", "coins");
			Build.Child<UmengManager>(go, "UmengManager");
			GamePrefabs(go);
			WorldPrefabs(go);
			foreach (var pool in new[] { "Bullet", "Coin", "Perm" })
				Build.Set(Build.Child<PathologicalGames.SpawnPool>(go, pool), "poolName", pool);
		});
		ShopPrefabs();
		TutorialPrefabs();
	}
}
