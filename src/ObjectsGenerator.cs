/*
 * A singleton MonoBehaviour that spawns pooled bullets, lasers and coins and drives boss event
 * animations. Each FixedUpdate, when demoMode is set or canGenerateObjects holds, it tries one
 * bullet, advances the laser burst state, picks random boss events (skipped in demo mode) and then
 * lets SetBullets raise the bullet cap and speed with GameManager.gameTime. The seeded paths draw
 * from System.Random in a fixed call order, so equal seeds and bounds give equal spawns.
 * totalBullets and totalLasers are raised by the counted spawn paths and lowered only by
 * DespawnBullet, DespawnLaser and ResetObjects, and most static methods reach the component
 * through instance.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class ObjectsGenerator : MonoBehaviour {
	private const float INIT_LASER_BURST_DELAY = 5f;
	/// <summary>
	/// Set in Awake to the most recently awakened component; static members that use it throw a
	/// null reference before any Awake.
	/// </summary>
	public static ObjectsGenerator instance;
	public static int eventsCount;
	public bool demoMode;
	public float intervalEvents = 6.0f;
	public Animation[] eventsAnimations;
	/// <summary>
	/// Index of the last random event, which DoRandomEvents avoids repeating; it starts at 0, so
	/// with two or more bosses the first event is never index 0.
	/// </summary>
	int curAnimationIndex;
	public List<BossHandler> bosses = new List<BossHandler>();

	/// <summary>
	/// Counts event animation slots, null slots included, not the bosses list.
	/// </summary>
	public int bossCount { get { return eventsAnimations.Length; } }

	float nextEventTime = 5.0f;

	public Transform activeBullets;
	[SerializeField] Transform _defaultBullets;
	Transform _bulletTarget;
	public int maxBullets = 100;
	public int bulletPerSecond = 30;
	/// <summary>
	/// Sizes 1, 2 and 4 come out with odds 5/8, 2/8 and 1/8.
	/// </summary>
	readonly float[] bulletScale = new float[] { 1f, 1f, 1f, 1f, 1f, 2f, 2f, 4f };
	public float bulletSpeed = 3.0f;

	/// <summary>
	/// Created by SetRandom; SpawnBulletOnline draws from it, so it must be set before
	/// enablelocalBulletGen is turned on.
	/// </summary>
	public System.Random onlineRandom;
	public bool enablelocalBulletGen = false;
	/// <summary>
	/// Live-bullet cap for SpawnBulletOnline, used instead of maxBullets - bulletNumOffset.
	/// </summary>
	public int totalBulletNum = 0;
	public int totalBullets;

	/// <summary>
	/// Subtracted from maxBullets to cap live bullets: 100 - 90 allows 10, and SetBullets lowers it
	/// toward 0 as time passes.
	/// </summary>
	public int bulletNumOffset = 90;
	public float bulletSpeedMultiplier = 1.0f;
	/// <summary>
	/// Applied to every bullet velocity and not restored by ResetObjects.
	/// </summary>
	float bulletSpeedMultiplierByFlyerItem = 1f;
	public Transform bulletsToSpawn {
		get {
			if (activeBullets == null) {
				return _defaultBullets;
			} else {
				return activeBullets;
			}
		}
	}

	public Transform activeLaser;
	[SerializeField] Transform _defaultLaser;
	public LaserSpawner laserSpawner;
	public Transform laserToSpawn {
		get {
			if (activeLaser == null) {
				return _defaultLaser;
			} else {
				return activeLaser;
			}
		}
	}
	public float laserDelay = 0.01f;
	public int laserBurstSize = 5;
	/// <summary>
	/// A burst goes on only while totalLasers &lt; laserBurstSize - laserNumFix; each finished
	/// burst lowers this by laserNumFixDec, clamped to 0..initLaserNumFix.
	/// </summary>
	public int laserNumFix = 25;
	public int laserNumFixDec = 3;
	int totalLasers;
	float lastBulletTime, lastLaserTime;
	float lastBurstTime = -999;
	float laserBurstDelay = 1.5f;
	float laserBurstAudioDelay = 0.15f;
	bool laserBursting;

	/// <summary>
	/// Generation runs only on the network server in a single game, after the game starts and while
	/// the intro isn't playing.
	/// </summary>
	bool canGenerateObjects {
		get {
			return GameManager.isGameStarted &&
						QOGameManager.isSingleGame &&
						Network.isServer &&
						!UIIntro.isIntroPlaying;
		}
	}

	/// <summary>
	/// Inspector values captured in Awake so ResetObjects can restore what SetBullets and laser
	/// bursts change.
	/// </summary>
	static int initBulletNumOffset = 90;
	static float initBulletSpeedMultiplier = 1.0f;
	static int initLaserNumFix = 25;


	void Awake () {
		instance = this;
		initBulletNumOffset = bulletNumOffset;
		initBulletSpeedMultiplier = bulletSpeedMultiplier;
		initLaserNumFix = laserNumFix;
	}

	/// <summary>
	/// Also clears pooled bullets and resets counters, animations and timers through ResetObjects.
	/// </summary>
	public static void ToggleDemoMode(bool isEnabled = true) {
		instance.demoMode = isEnabled;
		ResetObjects();
	}

	public static void AddBosses(BossHandler[] bosses) {
		instance.bosses.AddRange(bosses);
	}
	
	/// <summary>
	/// SpawnBullet uses the cap and speed SetBullets left on the previous tick, so ramp changes
	/// apply one step later.
	/// </summary>
	void FixedUpdate () {
		if (demoMode || canGenerateObjects) {
			SpawnBullet(bulletScale[UnityEngine.Random.Range(0, 8)]);
			SpawnLaserBurst();
			if (!demoMode) {
				DoRandomEvents();
			}

			SetBullets();
		}

		if (enablelocalBulletGen) {
			SpawnBulletOnline();
		}
	}

	private void DoRandomEvents() {
		// timeScale is forced back to 1 before each event.
		if (bossCount > 0 && Time.time > nextEventTime) {
			UnityEngine.Time.timeScale = 1.0f;
			if (bossCount == 0) {
				return;
			}

			int curIndex = -1;
			// Redraws until the index differs from the last one: with 3 bosses and last index 1 it
			// draws until it gets 0 or 2.
			if (bossCount > 1) {
				do {
					curIndex = UnityEngine.Random.Range(0, bossCount);
				} while (curIndex == curAnimationIndex);
				curAnimationIndex = curIndex;
			} else {
				curIndex = 0;
			}

			// Scheduled before playing, so a failed play still waits a full intervalEvents.
			nextEventTime = Time.time + intervalEvents;
			PlayEventAnimation(curIndex);
		}
	}

	public void PlayEventAnimation(int eventIndex) {
		if (eventIndex < 0 || eventIndex >= bossCount) {
			Debug.LogWarning("ObjectsGenerator:PlayEventAnimation - eventIndex invalid: " + eventIndex);
			return;
		}
		Animation myAnimation = eventsAnimations[eventIndex];
		if (myAnimation == null) {
			Debug.LogWarning("ObjectsGenerator:PlayEventAnimation - eventsAnimations is null: " + eventIndex);
			return;
		}
		
		myAnimation.gameObject.SetActive(true);
		myAnimation.Play();
		ObjectsGenerator.eventsCount++;
	}

	/// <summary>
	/// Picks a point inside the screen bounds, then pins one coordinate to an edge: sides 0 and 1
	/// pin x to the wide-ratio limits, 2 and 3 pin y to bottom or top.
	/// </summary>
	Vector2 FindRandomSpawnPoint() {
		int side = UnityEngine.Random.Range(0, 4);
		Vector2 point = new Vector2(UnityEngine.Random.Range(ScreenHelper.minX, ScreenHelper.maxX), UnityEngine.Random.Range(ScreenHelper.minY, ScreenHelper.maxY));

		//set the correct side.
		switch (side) {
			case 0: point.x = ScreenHelper.minXAllRatio; break;
			case 1: point.x = ScreenHelper.maxXAllRatio; break;
			case 2: point.y = ScreenHelper.minY; break;
			case 3: point.y = ScreenHelper.maxY; break;
		}
		return point;
	}

	public void SetBulletTarget(Transform target) {
		_bulletTarget = target;
	}

	/// <summary>
	/// At most one bullet per call, only while totalBullets &lt; maxBullets - bulletNumOffset and
	/// 1/bulletPerSecond seconds have passed; defaults 100 and 90 allow 10 live bullets, one per
	/// 1/30 s at most.
	/// </summary>
	void SpawnBullet(float size) {
		if (totalBullets < maxBullets - bulletNumOffset && Time.time - lastBulletTime > 1f/bulletPerSecond) {
			lastBulletTime = Time.time;
			Vector2 point = FindRandomSpawnPoint();
			var bullet = SpawnObject(point, bulletsToSpawn);
			bullet.localScale = Vector3.one * size;

			// With no target the bullet aims at the world origin.
			Vector2 direction = Vector2.zero;
			if (_bulletTarget != null) {
				direction = new Vector2(_bulletTarget.position.x, _bulletTarget.position.y);
			} 
			direction = (direction - point).normalized;
			bullet.GetComponent<Rigidbody2D>().velocity = direction * bulletSpeed * bulletSpeedMultiplier * bulletSpeedMultiplierByFlyerItem;
			// Atan2 gives the travel angle from +x; subtracting 90 turns the local up axis toward
			// travel.
			bullet.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
			totalBullets++;
		}
	}

	/// <summary>
	/// Draws x, y, side and size from onlineRandom in that order, so generators seeded alike spawn
	/// alike; lastBulletTime is shared with SpawnBullet, so both paths share one rate limit.
	/// </summary>
	void SpawnBulletOnline() {

		if (totalBullets < totalBulletNum && Time.time - lastBulletTime > 1f / bulletPerSecond) {
			lastBulletTime = Time.time;
			// Bounds are scaled by 100 and floored so Next yields whole hundredths with an
			// exclusive top: bounds -2.5 and 2.5 give -2.50 to 2.49.
			float spawnX = onlineRandom.Next(Mathf.FloorToInt(ScreenHelper.minXAllRatio * 100), Mathf.FloorToInt(ScreenHelper.maxXAllRatio * 100)) / 100f;
			float spawnY = onlineRandom.Next(Mathf.FloorToInt(ScreenHelper.minY * 100), Mathf.FloorToInt(ScreenHelper.maxY * 100)) / 100f;
			// Next() is never negative, so the remainder is 0..3 and the default branch never
			// runs.
			int side = onlineRandom.Next() % 4;
			switch (side) {
				case 0: spawnX = ScreenHelper.minXAllRatio; break;
				case 1: spawnX = ScreenHelper.maxXAllRatio; break;
				case 2: spawnY = ScreenHelper.minY; break;
				case 3: spawnY = ScreenHelper.maxY; break;
				default: break;
			}

			Vector2 point = new Vector2(spawnX, spawnY);
			var bullet = SpawnObject(point, bulletsToSpawn);
			float size = bulletScale[onlineRandom.Next() % 8];
			bullet.localScale = Vector3.one * size;

			Vector2 direction = Vector2.zero;
			if (_bulletTarget != null) {
				direction = new Vector2(_bulletTarget.position.x, _bulletTarget.position.y);
			}
			direction = (direction - point).normalized;
			bullet.GetComponent<Rigidbody2D>().velocity = direction * bulletSpeed * bulletSpeedMultiplier * bulletSpeedMultiplierByFlyerItem;
			bullet.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
			totalBullets++;
		}
	}

	/// <summary>
	/// speed scales the usual chain: bulletSpeed 3, multipliers 1 and speed 2.5 give 7.5 units per
	/// second; scale is fixed at 1.5 and the shot counts in totalBullets.
	/// </summary>
	public void ShootBullet(Vector2 pos, Vector2 target, Transform bullet = null, float speed = 2.5f) {
		Transform bulletTF;
		if (bullet == null) {
			bulletTF = SpawnObject(pos, bulletsToSpawn);
		} else {
			bulletTF = SpawnObject(pos, bullet);
		}

		Vector2 direction = (target - pos).normalized;
		bulletTF.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);

		bulletTF.GetComponent<Rigidbody2D>().velocity = direction * bulletSpeed * bulletSpeedMultiplier * bulletSpeedMultiplierByFlyerItem * speed;
		bulletTF.localScale = Vector3.one * 1.5f;
		totalBullets++;
	}

	/// <summary>
	/// Like ShootBullet but returns the transform and leaves totalBullets unchanged, so these shots
	/// don't use the generated-bullet cap.
	/// </summary>
	public Transform ShootBulletTF(Vector2 pos, Vector2 target, Transform bullet = null, float speed = 2.5f) {
		Transform bulletTF;
		if (bullet == null) {
			bulletTF = SpawnObject(pos, bulletsToSpawn);
		} else {
			bulletTF = SpawnObject(pos, bullet);
		}

		Vector2 direction = (target - pos).normalized;
		bulletTF.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);

		bulletTF.GetComponent<Rigidbody2D>().velocity = direction * bulletSpeed * bulletSpeedMultiplier * bulletSpeedMultiplierByFlyerItem * speed;
		bulletTF.localScale = Vector3.one * 1.5f;
		return bulletTF;
	}

	public void ShootCountoutBullet(Vector2 pos, Vector2 target, Transform bullet = null, float speed = 2.5f) {
		ShootBulletTF(pos, target, bullet, speed);
	}

	/// <summary>
	/// Only places and orients the prefab; it gets no velocity and no count.
	/// </summary>
	public void ShootLaserBeam(Vector2 pos, Vector2 target, Transform laserPrefab) {
		var bulletTF = SpawnObject(pos, laserPrefab);
		Vector2 direction = (target - pos).normalized;
		bulletTF.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
	}

	/// <summary>
	/// A fresh generator per call repeats the same volley for the same seed; zero or negative
	/// bulletNum spawns nothing.
	/// </summary>
	public void OnlineBulletGenerate(int seed, int bulletNum) {
		System.Random seededRandom = new System.Random(seed);
		for (int i = bulletNum; i > 0; i--) {
			float spawnX = seededRandom.Next(Mathf.FloorToInt(ScreenHelper.minXAllRatio * 100), Mathf.FloorToInt(ScreenHelper.maxXAllRatio * 100)) / 100f;
			float spawnY = seededRandom.Next(Mathf.FloorToInt(ScreenHelper.minY * 100), Mathf.FloorToInt(ScreenHelper.maxY * 100)) / 100f;
			int side = seededRandom.Next() % 4;
			switch (side) {
				case 0: spawnX = ScreenHelper.minXAllRatio; break;
				case 1: spawnX = ScreenHelper.maxXAllRatio; break;
				case 2: spawnY = ScreenHelper.minY; break;
				case 3: spawnY = ScreenHelper.maxY; break;
				default: break;
			}
			
			Vector2 point = new Vector2(spawnX, spawnY);
			var bullet = SpawnObject(point, bulletsToSpawn);
			float size = bulletScale[seededRandom.Next() % 8];
			bullet.localScale = new Vector3(size, size, size);

			Vector2 direction = Vector2.zero;
			// Aims at (0, y) with y in 0..5.99: a remainder of 250 aims at (0, 2.5).
			direction.y = (seededRandom.Next() % 600) / 100f;
			direction = (direction - point).normalized;
			bullet.GetComponent<Rigidbody2D>().velocity = direction * bulletSpeed * bulletSpeedMultiplier * bulletSpeedMultiplierByFlyerItem;
			bullet.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90);
			totalBullets++;
		}
	}


	/// <summary>
	/// Every laserBurstDelay seconds: with a spawner, a burst only when gameTime is before its
	/// startTime and a random value beats its chance, otherwise its pattern runs; without one,
	/// always a burst.
	/// </summary>
	void SpawnLaserBurst() {
		if (Time.time - lastBurstTime > laserBurstDelay) {
			if (laserSpawner != null) {
				laserBursting = GameManager.gameTime < laserSpawner.startTime && UnityEngine.Random.value > laserSpawner.chance;
			} else {
				laserBursting = true;
			}
			if (!laserBursting) {
				laserSpawner.DoRandomSetLaser();
			}
			lastBurstTime = Time.time;
			AudioManager.PlayLaser();
		}
		// Lasers start laserBurstAudioDelay after the decision and continue each tick until
		// TrySpawnLaser returns false.
		if (laserBursting && (lastBurstTime + laserBurstAudioDelay) < Time.time){
			if (!TrySpawnLaser()) {
				laserBursting = false;
				laserNumFix = Mathf.Clamp(laserNumFix - laserNumFixDec, 0, initLaserNumFix);
			}
		}
		
	}

	public static void UpdateLaserNumFix() {
		instance.laserNumFix = Mathf.Clamp(instance.laserNumFix - instance.laserNumFixDec, 0, initLaserNumFix);
	}

	/// <summary>
	/// Can be negative: defaults 5 and 25 give -20.
	/// </summary>
	public static int LaserGenerationNum() {
		return instance.laserBurstSize - instance.laserNumFix;
	}

	/// <summary>
	/// Sets 5 seconds, not the 1.5 the field starts with.
	/// </summary>
	public static void ResetLaserBurstDalay() {
		instance.laserBurstDelay = INIT_LASER_BURST_DELAY;
	}

	public static void SetLaserBurstDalay(float value) {
		instance.laserBurstDelay = value;
	}

	/// <summary>
	/// Adds one laser at a random whole-degree angle within two thirds of the screen bounds when
	/// allowed. With size 5 and laserNumFix 25 the bound is -20, so a burst stops after one laser;
	/// at laserNumFix 0 it runs until totalLasers reaches 5.
	/// </summary>
	bool TrySpawnLaser() {
		if (totalLasers < laserBurstSize && Time.time - lastLaserTime > laserDelay) {
			lastLaserTime = Time.time;
			Vector3 spawnPoint = new Vector2(UnityEngine.Random.Range(ScreenHelper.minX, ScreenHelper.maxX) * 0.666f, UnityEngine.Random.Range(ScreenHelper.minY, ScreenHelper.maxY) * 0.666f);
			SpawnOneLaser(spawnPoint, UnityEngine.Random.Range(0, 360));

			totalLasers++;
		}

		return totalLasers < laserBurstSize - laserNumFix;
	}

	public void UpdateBulletSpeedMultiplierByFlyerItem(float multiplier) {
		bulletSpeedMultiplierByFlyerItem = multiplier;
	}

	public void OnlineSpawnLaserBurst(int seed, int laserNum) {
		System.Random seededRandom = new System.Random(seed);
		for (int i = 0; i < laserNum; i++) {
			// x lies in -2.00..1.99 and y in -3.00..2.99, ignoring screen bounds, laserBurstSize
			// and totalLasers.
			Vector3 spawnPoint = new Vector2(seededRandom.Next(-200, 200) * 0.01f, seededRandom.Next(-300, 300) * 0.01f);
			SpawnOneLaser(spawnPoint, seededRandom.Next(0, 360));
		}
	}

	public void SpawnOneLaser(Vector3 pos, float rot) {
		Transform bulletTF = SpawnObject(pos, laserToSpawn);
		bulletTF.rotation = Quaternion.AngleAxis(rot, Vector3.forward);
	}

	public static void Reset() {
		ObjectsGenerator.ResetObjects();
		ObjectsGenerator.eventsCount = 0;
	}

	/// <summary>
	/// Rewinds every state to time 0 at full weight, samples that pose, then stops, so the next
	/// Play starts from the first frame.
	/// </summary>
	static void CleanUpAnimation(Animation animation) {
		if (animation == null) {
			return;
		}

		foreach (AnimationState animState in animation) {
			animState.enabled = true;
			animState.weight = 1.0f;
			animState.normalizedTime = 0.0f;
		}
		animation.Sample();
		animation.Stop();
	}

	/// <summary>
	/// lastBurstTime -99 lets the next tick start a burst decision right away, and the next event
	/// comes 3 seconds later; laserBurstDelay is left as is.
	/// </summary>
	public static void ResetObjects() {
		PoolManager.Pools["Bullet"].DespawnAll();
		instance.totalBullets = 0;
		instance.totalLasers = 0;
		instance.SetBulletTarget(null);
		instance.enablelocalBulletGen = false;
		instance.totalBulletNum = 0;
		foreach (Animation animation in instance.eventsAnimations) {
			if (animation == null) {
				continue;
			}
			CleanUpAnimation(animation);
			Animation[] animationChildren = animation.GetComponentsInChildren<Animation>(true);
			foreach (Animation child in animationChildren) {
				CleanUpAnimation(child);
			}
			animation.gameObject.SetActive(false);
		}

		foreach (var boss in instance.bosses) {
			boss.ResetAnim();
		}

		instance.lastLaserTime = 0;
		instance.lastBurstTime = -99;
		instance.lastBulletTime = 0;
		instance.laserBursting = false;
		instance.nextEventTime = Time.time + 3.0f;
		instance.laserNumFix = initLaserNumFix;
		instance.bulletNumOffset = initBulletNumOffset;
		instance.bulletSpeedMultiplier = initBulletSpeedMultiplier;
	}

	/// <summary>
	/// Hides objects but leaves counters, timers and tuning untouched, unlike ResetObjects.
	/// </summary>
	public static void ClearScreen() {
		PoolManager.Pools["Bullet"].DespawnAll();
		foreach (Animation animation in instance.eventsAnimations) {
			if (animation == null) {
				continue;
			}

			animation.gameObject.SetActive(false);
		}

		foreach (var boss in instance.bosses) {
			boss.ToggleAnimGO(false);
		}
	}

	/// <summary>
	/// gameTime 27 gives offset 40 and speed 1.3, so 60 live bullets with maxBullets 100; at 5
	/// seconds or less nothing is written.
	/// </summary>
	void SetBullets() {
		if (GameManager.gameTime > 70) {
			bulletNumOffset = 0;
			bulletSpeedMultiplier = 2.0f;
		}
		else if (GameManager.gameTime > 60) {
			bulletNumOffset = 0;
			bulletSpeedMultiplier = 1.9f;
		}
		else if (GameManager.gameTime > 55) {
			bulletNumOffset = 10;
			bulletSpeedMultiplier = 1.6f;
		} else if (GameManager.gameTime > 50) {
			bulletNumOffset = 10;
			bulletSpeedMultiplier = 1.6f;
		} else if (GameManager.gameTime > 45) {
			bulletNumOffset = 20;
			bulletSpeedMultiplier = 1.5f;
		} else if (GameManager.gameTime > 40) {
			bulletNumOffset = 20;
			bulletSpeedMultiplier = 1.5f;
		} else if (GameManager.gameTime > 35) {
			bulletNumOffset = 30;
			bulletSpeedMultiplier = 1.4f;
		} else if (GameManager.gameTime > 30) {
			bulletNumOffset = 30;
			bulletSpeedMultiplier = 1.4f;
		} else if (GameManager.gameTime > 25) {
			bulletNumOffset = 40;
			bulletSpeedMultiplier = 1.3f;
		} else if (GameManager.gameTime > 20) {
			bulletNumOffset = 50;
			bulletSpeedMultiplier = 1.2f;
		} else if (GameManager.gameTime > 15) {
			bulletNumOffset = 60;
			bulletSpeedMultiplier = 1.1f;
		} else if (GameManager.gameTime > 10) {
			bulletNumOffset = 70;
			bulletSpeedMultiplier = 1.1f;
		} else if (GameManager.gameTime > 5) {
			bulletNumOffset = 80;
			bulletSpeedMultiplier = 1.0f;
		}
	}
	
	/// <summary>
	/// Each counted spawn must return here or through ResetObjects, or the cap stays filled.
	/// </summary>
	public void DespawnBullet(Transform tf) {
		PoolManager.Pools["Bullet"].Despawn(tf);
		totalBullets--;
	}

	/// <summary>
	/// Leaves totalBullets alone, matching SpawnCountOutObject and ShootBulletTF, which never
	/// count.
	/// </summary>
	public void DespawnCountOutObject(Transform tf) {
		PoolManager.Pools["Bullet"].Despawn(tf);
	}

	public Transform SpawnCountOutObject(Vector2 pos, Transform bullet) {
		return SpawnObject(pos, bullet);
	}

	public void DespawnCoin(Transform tf) {
		PoolManager.Pools["Coin"].Despawn(tf);
	}

	public Transform SpawnCoin(Vector2 pos, Transform coin) {
		Transform coinTF;
		coinTF = PoolManager.Pools["Coin"].Spawn(coin, Vector2.zero, Quaternion.Euler(Vector2.zero));
		coinTF.position = pos;
		return coinTF;
	}

	/// <summary>
	/// Lasers share the Bullet pool but keep their own counter.
	/// </summary>
	public void DespawnLaser(Transform tf) {
		PoolManager.Pools["Bullet"].Despawn(tf);
		totalLasers--;
	}

	/// <summary>
	/// Spawned at the origin with no rotation, then moved; counting is left to callers.
	/// </summary>
	public Transform SpawnObject(Vector2 pos, Transform bullet) {
		Transform bulletTF;
		bulletTF = PoolManager.Pools["Bullet"].Spawn(bullet, Vector2.zero, Quaternion.Euler(Vector2.zero));
		bulletTF.position = pos;
		return bulletTF;
	}

	public static void SetSingleBoss(BossHandler boss) {
		instance.bosses.Clear();
		instance.bosses.Add(boss);
	}

	/// <summary>
	/// Each call restarts the sequence SpawnBulletOnline uses.
	/// </summary>
	public void SetRandom(int seed) {
		onlineRandom = new System.Random(seed);
	}
}
