// The single game's assets: the plane and the round's manager (network-instantiated), hazards, coins, tickets, the coin pop-up, ships, weapons, souls, and one world per World.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Shared prefab references. They stay null until GamePrefabs runs, and SingleGame,
	/// WorldPrefabs and OnlinePrefabs all read them.
	/// </summary>
	static GameObject planePrefab, qoGameManagerPrefab, bulletPrefab, laserPrefab, coinPrefab, nightCoinPrefab;

	/// <summary>The weapons' prefab file names, the weapon table's prefab name column.</summary>
	static readonly string[] WeaponNames = { "Blaster", "TwinGun", "RocketPod", "SpreadGun", "NeedleGun", "FlakCannon", "IonBlaster", "MineLayer",
		"ShockCoil", "PlasmaLance", "StormGun", "RailGun", "NovaCannon", "SwarmPod", "StarBreaker", "DoomRay" };

	/// <summary>
	/// Each prefab is made by Engine.Prefab from a path and a builder that adds its components. The
	/// bullet is built first because Gun copies bulletPrefab into every gun made below.
	/// </summary>
	static partial void GamePrefabs(GameObject permanents)
	{
		// The bullet is the only prefab tagged Bullet. Its Rigidbody2D lets its trigger circle,
		// radius 0.1, register contacts with colliders that have no body.
		bulletPrefab = Engine.Prefab("Game/Bullet", go =>
		{
			go.tag = "Bullet";
			go.AddComponent<Rigidbody2D>();
			Trigger<CircleCollider2D>(go).radius = 0.1f;
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<BulletLogic>();
		});
		laserPrefab = Engine.Prefab("Game/Laser", go =>
		{
			// The laser carries killer id 1, and the bosses in WorldPrefabs take ids 2 to 8. Its
			// trigger is a strip 0.15 wide and 15.3 tall, taller than the 15 units between the top
			// and bottom edges' inner faces.
			go.AddComponent<KillerScript>().killerId = 1;
			Trigger<BoxCollider2D>(go).size = new Vector2(0.15f, 15.3f);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<LaserLogic>();
			// A warning line first; the beam burns from 0.75 s to 1.5 s.
			Clip(go, "Laser", LaserLogic.LIFETIME, true).SetCurve("", typeof(BoxCollider2D), "m_Enabled", Step(0.75f, 1f, 1.5f, 0f));
		});
		// Coins and night coins are built alike by Coin and differ only in their path.
		coinPrefab = Coin("Game/Coin");
		nightCoinPrefab = Coin("Game/NightCoin");

		// The TokenManager must already be on permanents, because the pop-up and ticket prefabs
		// are handed to it.
		var tokens = permanents.GetComponent<TokenManager>();
		Set(tokens, "_gainCoinPopUpPrefab", Engine.Prefab("Game/GainCoinPopUp", go =>
		{
			var popUp = go.AddComponent<CoinPopUp>();
			var info = Go("CoinInfo", go);
			Set(popUp, "_coinAmountLabel", Label(info, "Amount"));
			Set(popUp, "_coinGO", Go("Coin", info));
			Set(popUp, "_nightCoinGO", Go("NightCoin", info));
			// This clip is not the default, so _myAnim has to play it by name.
			Clip(go, "GainCoinPopUp", 1.5f);
			Set(popUp, "_myAnim", go.GetComponent<Animation>());
		}));
		var tickets = new GameObject[5];
		for (int i = 0; i < tickets.Length; i++)
		{
			// id is copied inside the loop because the builder lambda captures it. Capturing i
			// would share one variable among all five builders, and that variable holds 5 once the
			// loop ends.
			int id = i + 1;
			tickets[i] = Engine.Prefab("Game/Ticket" + id, go =>
			{
				// Tickets use the Coin tag, like coins, and ticket n shows the sprite "ticket"
				// followed by n.
				go.tag = "Coin";
				Trigger<BoxCollider2D>(go);
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<Ticket>().id = id;
				Clip(go, "TicketCollect", 1f);
				Clip(go, "TicketDisappear", 1f);
				Child<UISprite>(go, "Icon").spriteName = "ticket" + id;
			});
		}
		Set(tokens, "_tokenPerfabs", tickets);

		var explosion = Engine.Prefab("Prefabs/DefaultExplosionParticleEffect", go => go.AddComponent<ParticleSystem>());
		// All ships share one explosion prefab and one Perm prefab.
		var perm = Engine.Prefab("Game/Perm", go => go.AddComponent<SpriteRenderer>());
		foreach (var name in ShopShipNames)
		{
			var ship = Engine.Prefab("Prefabs/Ships/" + name, go =>
			{
				var spaceShip = go.AddComponent<SpaceShip>();
				Set(spaceShip, "_mySpriteRenderer", go.AddComponent<SpriteRenderer>());
				Set(spaceShip, "_perm", perm.transform);
				Set(spaceShip, "_explosionPrefab", explosion);
				// Only the Raven is set to night mode. Only the Paper Plane gets a combo part,
				// whose gun sits 0.5 above the part's root and aims 6 units up.
				Set(spaceShip, "_nightmode", name == "Raven");
				if (name == "Paper Plane")
				{
					go.AddComponent<ShipCombo>();
					var part = Child<ComboPart_Shot>(go, "ComboShot");
					var partRoot = Go("Root", part.gameObject);
					Set(part, "rootGO", partRoot);
					Gun<RocketMaker>(Go("Gun", partRoot), new Vector3(0f, 0.5f), new Vector3(0f, 6f));
				}
			}).GetComponent<SpaceShip>();
			// Clears the references the engine filled with placeholders, as described on Unset.
			Unset(ship, "_bullet", "_laser", "_backgroundGO");
		}
		// Every weapon prefab is the same sprite with a 0.2 by 0.8 trigger, and only the path
		// differs.
		foreach (var name in WeaponNames)
			Engine.Prefab("Prefabs/Weapons/" + name, go =>
			{
				go.AddComponent<SpriteRenderer>();
				Trigger<BoxCollider2D>(go).size = new Vector2(0.2f, 0.8f);
			});
		for (int level = 1; level <= 4; level++)
		{
			// level is copied for the closure, as with the tickets' id.
			int makers = level;
			Engine.Prefab("Prefabs/Soul/BulletMaker_lv" + level, go =>
			{
				for (int i = 0; i < makers; i++)
				{
					// The angle is i·2π/n. For level 3 the angles are 0°, 120° and 240°, aiming at
					// (0, 6), (5.20, −3) and (−5.20, −3). The first gun sits on the prefab's root
					// and the others on children Maker1, Maker2 and so on.
					float angle = i * Mathf.PI * 2f / makers;
					var aim = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle)) * 6f;
					Gun<PlayerRocketMaker>(i == 0 ? go : Go("Maker" + i, go), Vector3.zero, aim);
				}
			});
		}

		// The networked plane. Its NetworkView observes its transform, while the weapon mount and
		// the soul weapon each carry a NetworkView of their own that observes their sync
		// component.
		planePrefab = Engine.Prefab("Game/OnlinePlane", go =>
		{
			go.tag = "Player";
			var view = go.AddComponent<NetworkView>();
			var body = go.AddComponent<Rigidbody2D>();
			Trigger<CircleCollider2D>(go).radius = 0.15f;
			var controller = go.AddComponent<MSOnlineController>();
			var plane = go.AddComponent<MSOnlinePlane>();
			plane.msController = controller;
			plane.msEmotion = go.AddComponent<MSOnlineEmotion>();
			go.AddComponent<PlayerController>();
			view.observed = go.transform;
			controller.hitEffect = Child<ParticleObject>(go, "HitEffect");
			controller.hitEffect.gameObject.AddComponent<ParticleSystem>();
			Set(Child<PlaneView>(go, "Ship"), "myPlaneModel", plane);

			var mount = Go("Weapon", go);
			var mountView = mount.AddComponent<NetworkView>();
			var mountBody = mount.AddComponent<Rigidbody2D>();
			// The mount has its own body, joined to the plane's body by a HingeJoint2D, so the
			// weapon can turn about its hinge while it follows the plane.
			var hinge = mount.AddComponent<HingeJoint2D>();
			hinge.connectedBody = body;
			var weaponSyn = mount.AddComponent<WeaponSyn>();
			weaponSyn.myPlaneModel = plane;
			mountView.observed = weaponSyn;
			var motor = mount.AddComponent<WeaponMotorRotationView>();
			// myPlaneMode receives the controller, whereas the myPlaneModel fields receive the
			// plane.
			Set(motor, "myPlaneMode", controller);
			Set(motor, "myHinge", hinge);
			var weaponView = mount.AddComponent<WeaponView>();
			Set(weaponView, "myPlaneModel", plane);
			Set(weaponView, "myRigidbody2D", mountBody);

			var soul = Go("SoulWeapon", go);
			var soulView = soul.AddComponent<NetworkView>();
			var soulSync = soul.AddComponent<SoulWeaponRotationSync>();
			soulSync.myPlaneModel = plane;
			soulView.observed = soulSync;
			Set(soul.AddComponent<SoulWeaponView>(), "myPlaneModel", plane);
		});
		qoGameManagerPrefab = Engine.Prefab("Game/QOGameManager", go =>
		{
			go.AddComponent<NetworkView>();
			go.AddComponent<QOGameManager>();
		});
		// The enemy spawner reference is cleared here, and OnlinePrefabs assigns
		// onlineSpawnerPrefab to it later.
		Unset(qoGameManagerPrefab.GetComponent<QOGameManager>(), "myEnemySpawner");
	}

	static partial void WorldPrefabs(GameObject permanents)
	{
		// Both arrays are read by the world's number in World order. Each boss entry pairs a
		// killer id with a name; for example, the entry at index 1 gives Octopus with id 5.
		var difficulty = new[] { 3, 3, 4, 4, 5, 5, 3 };
		var bosses = new[] { (2, "Dinosaur"), (5, "Octopus"), (6, "OperaHouse"), (8, "EyeBall"), (7, "PunkBoy"), (4, "GiantHand"), (3, "Dandelion") };
		// One WorldInfo prefab is built for each World value below _LastDoNotUse. The array is
		// then handed to a new ExpansionManager on permanents.
		var worlds = new WorldInfo[(int)World._LastDoNotUse];
		for (var w = World.Original; w < World._LastDoNotUse; w++)
		{
			// The loop variable is copied for the builder's closure.
			var world = w;
			GameObject props = null;
			// Only Ocean, Chinese and BigBang get a props prefab.
			if (world == World.Ocean || world == World.Chinese || world == World.BigBang)
				props = Engine.Prefab("Game/Props/" + world, go => go.AddComponent<SpriteRenderer>());
			var info = Engine.Prefab("Game/Worlds/" + world, go =>
			{
				var worldInfo = go.AddComponent<WorldInfo>();
				worldInfo.world = world;
				worldInfo.difficultyRating = difficulty[(int)world];
				// intervalEvents is 4 for BulletHell and 6 for every other world.
				worldInfo.intervalEvents = world == World.BulletHell ? 4f : 6f;
				worldInfo.propsPrefab = props;
				var events = Go("Events", go);
				// Every world gets the same four event kinds; only the boss differs.
				worldInfo.eventsAnimations = new[] { Gunners(events), Fever(events), MoneyBag(events), Boss(events, bosses[(int)world]) };
				// Ocean, BigBang and LaserChallenge each get their own laser spawner type. In the
				// other worlds, laserSpawner is left unset.
				if (world == World.Ocean) worldInfo.laserSpawner = Child<OceanLaserSpawner>(go, "LaserSpawner");
				else if (world == World.BigBang) worldInfo.laserSpawner = Child<ZoomLaserSpawner>(go, "LaserSpawner");
				else if (world == World.LaserChallenge)
				{
					var spawner = Child<LaserWorldSpawner>(go, "LaserSpawner");
					spawner.demo = false;
					worldInfo.laserSpawner = spawner;
				}
			}).GetComponent<WorldInfo>();
			// Worlds without props clear the placeholder that was put into propsPrefab.
			if (props == null) Unset(info, "propsPrefab");
			worlds[(int)world] = info;
		}
		Set(permanents.AddComponent<ExpansionManager>(), "_worldInfos", worlds);
	}

	// The worlds' events: each plays for a few seconds and then hides itself.
	static Animation Gunners(GameObject events)
	{
		var ev = Go("Gunners", events, false);
		// The gunners sit at (±2.5, 5.5) and aim at local (∓2.5, −6), so both aim points land on
		// (0, −0.5) in the event's space and the two streams cross there.
		foreach (float x in new[] { -2.5f, 2.5f })
			Gun<RocketMaker>(Go("Gunner", ev), new Vector3(x, 5.5f), new Vector3(-x, -6f));
		return Event(ev, 5f);
	}

	static Animation Fever(GameObject events)
	{
		var ev = Go("Fever", events, false);
		// The coin maker sits 3 above the event's centre and fires coinPrefab with fireTime 1 and
		// waitTime 4. Its fireRate is not set here; the online maker sets it to 1.
		var maker = Child<CoinMaker>(ev, "CoinMaker");
		maker.transform.localPosition = new Vector3(0f, 3f);
		maker.coin = coinPrefab.transform;
		maker.fireTime = 1;
		maker.waitTime = 4f;
		return Event(ev, 5f);
	}

	static Animation MoneyBag(GameObject events)
	{
		var ev = Go("MoneyBag", events, false);
		// The money bag is tagged Coin, like the coins.
		ev.tag = "Coin";
		ev.transform.localPosition = new Vector3(0f, -3f);
		ev.AddComponent<SpriteRenderer>();
		Set(ev.AddComponent<MoneyBag>(), "_numberOfCoins", 5);
		ev.GetComponent<CircleCollider2D>().isTrigger = true;
		ev.GetComponent<CircleCollider2D>().radius = 0.35f;
		Clip(ev, "MoneyBagBonus", 1f);
		return Event(ev, 5f);
	}

	/// <summary>A boss of the world (one of the side panel's killers): its event shows it at a random edge for a few seconds.</summary>
	static Animation Boss(GameObject events, (int, string) killer)
	{
		var (killerId, name) = killer;
		var ev = Go("Boss", events, false);
		var boss = ev.AddComponent<BossHandler>();
		// The body sits under an Offsetter child. Its own 4 s clip deactivates it at 4 s, one
		// second before the event's 5 s clip hides the whole event.
		var body = Go(name, Go("Offsetter", ev), false);
		body.AddComponent<KillerScript>().killerId = killerId;
		Trigger<CircleCollider2D>(body).radius = 1.2f;
		body.AddComponent<SpriteRenderer>();
		Clip(body, name, 4f, true).SetCurve("", typeof(GameObject), "m_IsActive", Step(4f, 0f));
		Set(boss, "_bossAnim", body.GetComponent<Animation>());
		// All four anchors are allowed.
		Set(boss, "_anchors", new List<BossHandler.BossAnchor> { BossHandler.BossAnchor.Top, BossHandler.BossAnchor.Bottom, BossHandler.BossAnchor.Left, BossHandler.BossAnchor.Right });
		var animation = Event(ev, 5f);
		// PlayBossAnim is called at the very start of the event's clip.
		animation.clip.AddEvent(new AnimationEvent { time = 0f, functionName = "PlayBossAnim" });
		return animation;
	}

	static Animation Event(GameObject ev, float length)
	{
		// Gives ev a default clip, named after ev, that keeps it active for length seconds.
		// Step(length, 0) is on until length and off from then on.
		Clip(ev, ev.name, length, true).SetCurve("", typeof(GameObject), "m_IsActive", Step(length, 0f));
		return ev.GetComponent<Animation>();
	}

	static GameObject Coin(string path)
	{
		return Engine.Prefab(path, go =>
		{
			go.tag = "Coin";
			Trigger<CircleCollider2D>(go).radius = 0.25f;
			go.AddComponent<SpriteRenderer>();
			// The collect clip lasts 0.3 s and deactivates the coin at its end. It is not the
			// default, so it has to be played by name.
			Clip(go, "collectCoin", 0.3f).SetCurve("", typeof(GameObject), "m_IsActive", Step(0.3f, 0f));
		});
	}

	static T Trigger<T>(GameObject go) where T : Collider2D
	{
		var collider = go.AddComponent<T>();
		collider.isTrigger = true;
		return collider;
	}

	/// <summary>A gun at a local position that fires the bullet prefab at a local aim point.</summary>
	static T Gun<T>(GameObject go, Vector3 position, Vector3 aim) where T : RocketMaker
	{
		go.transform.localPosition = position;
		var gun = go.AddComponent<T>();
		// The aim is a child of the gun, so the aim point is relative to the gun's own position.
		gun.aim = Go("Aim", go).transform;
		gun.aim.localPosition = aim;
		gun.bullet = bulletPrefab.transform;
		return gun;
	}

	/// <summary>An animation clip of the object (its default clip, which plays on activation, when asked).</summary>
	static AnimationClip Clip(GameObject go, string name, float length, bool isDefault = false)
	{
		// An existing Animation is reused, so several clips can share one component.
		var animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		var clip = new AnimationClip { length = length };
		animation.AddClip(clip, name);
		// Without isDefault, the clip is only added under its name.
		if (isDefault) animation.clip = clip;
		return clip;
	}

	/// <summary>A switch curve: off (or on, for a single pair) until each time, then the value given.</summary>
	static AnimationCurve Step(params float[] timesAndValues)
	{
		var keys = new Keyframe[timesAndValues.Length];
		// The curve takes (time, value) pairs and makes two keys at each time, the value before
		// and the value after, so it jumps instead of easing. The first value before is 1 minus
		// the first pair's value. Tracing Step(0.75, 1, 1.5, 0): before is 0, which gives keys
		// (0.75, 0), (0.75, 1), (1.5, 1), (1.5, 0): off until 0.75, on until 1.5, off after.
		float before = 1f - timesAndValues[1];
		for (int i = 0; i < timesAndValues.Length; i += 2)
		{
			keys[i] = new Keyframe(timesAndValues[i], before);
			keys[i + 1] = new Keyframe(timesAndValues[i], timesAndValues[i + 1]);
			before = timesAndValues[i + 1];
		}
		return new AnimationCurve(keys);
	}

	/// <summary>Inspector references left at None: the engine fills empty ones with placeholders when a prefab is built, which go again.</summary>
	static void Unset(Component target, params string[] fields)
	{
		foreach (var field in fields)
		{
			// Get reads the field by name. A placeholder that is a component is destroyed with its
			// whole GameObject, and any other value is cast to GameObject; the field is then set
			// to null.
			var placeholder = Get(target, field);
			Object.DestroyImmediate(placeholder is Component c ? c.gameObject : (GameObject)placeholder);
			Set(target, field, null);
		}
	}
}
