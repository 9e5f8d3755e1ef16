// The online assets: the room browser's slot, the round's enemy spawner (network-instantiated) with its coin maker and weapon loot,
// the robot plane, and the plane's emote bubble.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// These stay null until OnlinePrefabs runs.
	/// </summary>
	static GameObject hostInfoSlotPrefab, robotPrefab, onlineSpawnerPrefab;

	/// <summary>
	/// Must run after GamePrefabs, because it reads coinPrefab, qoGameManagerPrefab and planePrefab
	/// and edits the last two.
	/// </summary>
	static void OnlinePrefabs()
	{
		hostInfoSlotPrefab = Engine.Prefab("Online/HostInfoSlot", go =>
		{
			var slot = go.AddComponent<HostInfoSlot>();
			// Clicking a slot calls that slot's JoinHost.
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(slot, "JoinHost"));
			slot.serverInfoText = Label(go, "Name");
			slot.slotInfo = Label(go, "Players");
			slot.pingText = Label(go, "Ping");
		});

		var loot = Engine.Prefab("Online/OnlineWeaponLoot", go =>
		{
			go.tag = "Coin";
			go.AddComponent<NetworkView>();
			var weaponLoot = go.AddComponent<OnlineWeaponLoot>();
			weaponLoot.myCollider = Trigger<CircleCollider2D>(go);
			weaponLoot.myCollider.radius = 0.3f;
			// The Icon child serves twice: as coinSprite through its GameObject and as myIcon
			// through its renderer.
			weaponLoot.coinSprite = Child<SpriteRenderer>(go, "Icon").gameObject;
			Set(weaponLoot, "myIcon", weaponLoot.coinSprite.GetComponent<SpriteRenderer>());
			weaponLoot.glow = Child<SpriteRenderer>(go, "Glow").gameObject;
			// Picked up: the collider goes at once and the loot hides when the pop ends.
			var collect = Clip(go, "CollectOnlineLoot", 0.5f);
			// Step(0, 0) gives keys (0, 1) and (0, 0), so the collider is off from the clip's
			// first frame. Step(0.5, 0) keeps the loot active until 0.5 s.
			collect.SetCurve("", typeof(CircleCollider2D), "m_Enabled", Step(0f, 0f));
			collect.SetCurve("", typeof(GameObject), "m_IsActive", Step(0.5f, 0f));
			Set(weaponLoot, "myAnim", go.GetComponent<Animation>());
		});

		onlineSpawnerPrefab = Engine.Prefab("Online/OnlineEnemySpawner", go =>
		{
			go.AddComponent<NetworkView>();
			var enemySpawner = go.AddComponent<MSOnlineEnemySpawner>();
			var coins = Child<CoinMaker>(go, "CoinMaker", false);
			coins.transform.localPosition = new Vector3(0f, 3f);
			coins.coin = coinPrefab.transform;
			// These are the same coin maker settings as Fever's, except that fireRate is also set
			// to 1.
			coins.fireRate = 1;
			coins.fireTime = 1;
			coins.waitTime = 4f;
			enemySpawner.coinMaker = coins.gameObject;
			Set(enemySpawner, "weaponLootPrefab", loot);
		});
		// Fills the reference that GamePrefabs cleared on the QOGameManager prefab.
		qoGameManagerPrefab.GetComponent<QOGameManager>().enemySpawnerPrefab = onlineSpawnerPrefab;

		// The robot has the same layout as the plane (Ship view, hinged Weapon mount, SoulWeapon)
		// but no NetworkView. Its controller holds the collider and the weapon hinge.
		robotPrefab = Engine.Prefab("Online/RobotPlane", go =>
		{
			go.tag = "Player";
			var body = go.AddComponent<Rigidbody2D>();
			var robot = go.AddComponent<RobotPlane>();
			var controller = go.AddComponent<RobotPlaneController>();
			Set(controller, "planeModel", robot);
			var collider = Trigger<CircleCollider2D>(go);
			collider.radius = 0.15f;
			Set(controller, "myCollider", collider);
			controller.hitEffect = Child<ParticleObject>(go, "HitEffect");
			controller.hitEffect.gameObject.AddComponent<ParticleSystem>();
			Set(Child<RobotPlaneView>(go, "Ship"), "myPlaneModel", robot);

			var mount = Go("Weapon", go);
			var hinge = mount.AddComponent<HingeJoint2D>();
			hinge.connectedBody = body;
			Set(controller, "myWeaponHinge", hinge);
			var weaponView = mount.AddComponent<RobotWeaponView>();
			Set(weaponView, "myPlaneModel", robot);
			Set(weaponView, "myRigidbody2D", mount.AddComponent<Rigidbody2D>());
			var soul = Go("SoulWeapon", go);
			Set(soul.AddComponent<RobotSoulWeaponController>(), "myPlaneModel", robot);
			Set(soul.AddComponent<RobotSoulWeaponView>(), "myPlaneModel", robot);
		});

		// A dead player aims the plane's soul weapon with the finger; the emote shows above the plane in a bubble.
		planePrefab.transform.Find("SoulWeapon").gameObject.AddComponent<SoulWeaponController>();
		var emotion = planePrefab.GetComponent<MSOnlineEmotion>();
		// The emote object is added to the plane prefab as a child, with Sprite and Bubble
		// children.
		emotion.emotionGO = Go("Emotion", planePrefab, false);
		emotion.emotionSprite = Child<SpriteRenderer>(emotion.emotionGO, "Sprite");
		Child<UISprite>(emotion.emotionGO, "Bubble").spriteName = "emotion_bubble";
	}
}
