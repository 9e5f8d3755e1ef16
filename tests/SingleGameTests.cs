/*
 * Starts single-player rounds from the main menu and checks play through live objects: hazards
 * from ObjectsGenerator, the player's plane, coin and ticket pay-outs, the ending screen and
 * restarts. StartRound boots, runs an optional setup on the booted game before Play is tapped, and
 * waits for the round's qoGameManager. Boot calls Game.EndRound before loading a scene, and each
 * test that starts a round ends it in finally, so no round carries into the next test. Live finds
 * bullets and lasers in flight by listing components under a named pool.
 */
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class SingleGameTests
{
	/// <summary>
	/// Looked up on every access, so after each boot they read the new round's plane and generator.
	/// </summary>
	static MSOnlinePlane plane { get { return QuickOnlineGameManager.instance.myPlane; } }
	static ObjectsGenerator generator { get { return ObjectsGenerator.instance; } }

	/// <summary>Boots to the main menu (the practice mode of a new install), lets the test set up its save, and taps Play.</summary>
	static void StartRound(System.Action setUp = null)
	{
		Boot();
		// Setup runs after boot but before the wait and the Play click, so generator or save
		// changes are in place when the round starts.
		setUp?.Invoke();
		Game.Run(1.5f);
		Game.Type("click UI Root/MainMenu/Buttons/1PlayButton");
		// Fails unless the round's qoGameManager appears within 2 s.
		Assert.True(Game.RunUntil(() => QuickOnlineGameManager.instance.qoGameManager != null, 2f));
	}

	static void Boot(string scene = "NewMain")
	{
		Game.EndRound();
		Game.Boot(scene);
	}


	static Transform[] Live<T>(string pool) where T : Component
	{
		// Unity's GetComponentsInChildren skips inactive objects by default, so despawned pool
		// members are left out.
		return PoolManager.Pools[pool].GetComponentsInChildren<T>().Select(c => c.transform).ToArray();
	}

	[Fact]
	public void PlayStartsALocalRoundWhoseHazardsRampWhileThePlaneFollowsTheDrag()
	{
		StartRound();
		try
		{
			Assert.True(Network.isServer && plane.isMine && PlayerController.instance.transform == plane.transform);
			Assert.True(StateManager.Compare(State.LanGame) && QOGameManager.isSingleGame);
			Assert.Equal(FlyerManager.currentFlyerItem.name + "(Clone)", plane.GetComponentInChildren<SpaceShip>().name);
			Assert.Equal(WeaponManager.currentWeaponItem.id, plane.weaponID);
			// Collider off so that no hazard ends the round while hazards are counted and the
			// plane is dragged.
			plane.GetComponent<Collider2D>().enabled = false;
			Game.Run(1.2f);
			Assert.Matches(@"UI Root/GamePlay/Score: 1\.\d\d", Game.Screen);
			// At first 100 - 90 bullets at most, each aimed at the plane from an edge (a burning laser takes those that cross it).
			Assert.InRange(generator.totalBullets, 5, 10);
			var aimed = Live<BulletLogic>("Bullet").Last();
			// -position points from the bullet to the origin, where the plane still is before any
			// drag, so a positive dot means the bullet heads toward it.
			Assert.True(Vector2.Dot(aimed.GetComponent<Rigidbody2D>().velocity, -(Vector2)aimed.position) > 0f);

			Game.Type("drag 300 600");
			Game.Type("drag 400 650");
			Game.Run(0.3f);
			// 100 px right and 50 up is (1, 0.5) world units, doubled by the default sensitivity of 0.5.
			Assert.Equal(2f, plane.transform.position.x, 1);
			Assert.Equal(1f, plane.transform.position.y, 1);
			// The screen shows the play field at the pixels that drag takes: the plane at (2, 1) is 200 px right and 100 up of the middle.
			Assert.Matches(@"/Ship/\S+ \[sprite \S+ at 5[56]\d,7[34]\d\]", Game.Screen);
			Assert.Matches(@"Bullet\(Clone\)(#\d+)? \[sprite \S+ at -?\d+,-?\d+", Game.Screen);
			Game.Type("release");

			// While game time runs past 11 s, notes whether any laser existed and whether any
			// laser's collider was ever enabled.
			bool laser = false, beam = false;
			Game.RunUntil(() =>
			{
				foreach (var l in Live<LaserLogic>("Bullet")) { laser = true; beam |= l.GetComponent<Collider2D>().enabled; }
				return GameManager.gameTime > 11f;
			}, 20f);
			Assert.True(laser && beam);
			// Values the generator must have ramped to by 11 s of game time.
			Assert.True(ObjectsGenerator.eventsCount >= 2);
			Assert.Equal(1.1f, generator.bulletSpeedMultiplier);
			Assert.Equal(70, generator.bulletNumOffset);
			Assert.Empty(Engine.exceptions);
		}
		finally { Game.EndRound(); }
	}

	[Fact]
	public void ThePlaneCarriesTheEquippedWeaponFromItsPrefabFile()
	{
		// Weapon 1 is equipped before Play; finally puts weapon 0 back for later tests.
		StartRound(() => WeaponManager.SetCurrentWeapon(WeaponDatabase.GetItem(1)));
		try
		{
			Assert.Equal(1, plane.weaponID);
			Assert.NotNull(plane.transform.Find("Weapon/TwinGun(Clone)"));
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			Game.EndRound();
			WeaponManager.SetCurrentWeapon(WeaponDatabase.GetItem(0));
		}
	}

	[Fact]
	public void CoinsMoneyBagsTicketsAndComboPartsPayOutInPlay()
	{
		StartRound(() =>
		{
			// Ships 4 and 8 and 8's combo are unlocked, and 8 becomes current, so the plane can
			// activate its combo.
			var paperPlane = FlyerDatabase.GetItem(8);
			FlyerDatabase.GetItem(4).Unlock();
			paperPlane.Unlock();
			paperPlane.combo.Unlock();
			FlyerManager.currentFlyerItem = paperPlane;
			// Only the worlds' coin events, which then alternate: the money bag at 3 s, the coin fever at 9 s.
			generator.bulletPerSecond = 0;
			generator.laserBurstSize = 0;
			generator.eventsAnimations = new[] { generator.eventsAnimations[1], generator.eventsAnimations[2] };
		});
		try
		{
			Assert.True(plane.canActivateCombo);
			int coins = MoneyManager.coins, start = coins, tickets = TokenManager.GetTokenAmount(15);

			Game.Type("drag 300 600");
			Game.Type("drag 300 450");
			// Dragging up meets the money bag, which pays 5 coins.
			Assert.True(Game.RunUntil(() => MoneyManager.coins == coins + 5, 6f));
			Assert.Contains("GainCoinPopUp(Clone)/CoinInfo/Amount: x1", Game.Screen);
			Assert.Contains(Live<BulletLogic>("Bullet"), b => b.GetComponent<PVPKillerNotifier>()?.killerPlane == plane);

			Game.Type("drag 300 750");
			// The coin fever pays at least 10 more.
			Assert.True(Game.RunUntil(() => MoneyManager.coins >= coins + 10, 8f));

			Assert.True(Game.RunUntil(() => TokenManager.GetTokenAmount(15) == tickets + 1, 8f));
			Assert.Contains("Ticket1(Clone)/Icon [sprite ticket1]", Game.Screen);
			// Every rank-25 ship is owned: coins instead of the ticket, 2 x the world's difficulty.
			Game.Type("drag 350 600");
			coins = MoneyManager.coins;
			Assert.True(Game.RunUntil(() => GameManager.gameTime > 25.1f, 12f));
			// With difficultyRating 3 the pay-out is 6 coins, and no rank-25 ticket is given.
			Assert.Equal(coins + 2 * ExpansionManager.curWorldInfo.difficultyRating, MoneyManager.coins);
			Assert.Equal(0, TokenManager.GetTokenAmount(25));
			// The plane's own tally must match every coin gained since the round began.
			Assert.Equal(MoneyManager.coins - start, plane.totalCoinEarned);
			Assert.Empty(Engine.exceptions);
		}
		finally { Game.EndRound(); }
	}

	[Fact]
	public void APiercingBulletGoesThroughTheEdgeAndLeavesTenUnitsBeyondTheScreen()
	{
		// maxBullets 0 stops the generator spawning, so the hand-built piercing bullet is the only
		// one in the pool.
		StartRound(() => generator.maxBullets = 0);
		try
		{
			var piercing = Engine.Prefab("Game/PiercingBullet", go =>
			{
				go.tag = "Bullet";
				go.AddComponent<Rigidbody2D>();
				go.AddComponent<CircleCollider2D>().isTrigger = true;
				go.AddComponent<BulletPiercingLogic>();
			});
			generator.ShootBullet(new Vector2(1f, 3f), new Vector2(2f, 3f), piercing.transform);
			var bullet = Live<BulletPiercingLogic>("Bullet").Single();
			// The right edge's trigger stands from 5.5 to 7.5.
			Assert.True(Game.RunUntil(() => !bullet.gameObject.activeSelf || bullet.position.x > 8f, 2f));
			// Still active past x = 8, so the edge trigger did not remove it.
			Assert.True(bullet.gameObject.activeSelf);
			Assert.True(Game.RunUntil(() => !bullet.gameObject.activeSelf, 2f));
			// Despawned only once past maxX + 10, and the generator's count is back to 0.
			Assert.True(bullet.position.x > ScreenHelper.maxX + 10f);
			Assert.Equal(0, generator.totalBullets);
			Assert.Empty(Engine.exceptions);
		}
		finally { Game.EndRound(); }
	}

	[Fact]
	public void ASurpriseBulletFliesThroughThePlaneToItsFarSide()
	{
		StartRound(() => generator.maxBullets = 0);
		try
		{
			// Moves the plane off the origin before the surprise bullet spawns.
			Game.Type("drag 300 600");
			Game.Type("drag 400 650");
			Game.Type("release");
			var surprise = Engine.Prefab("Game/SurpriseBullet", go =>
			{
				go.AddComponent<Rigidbody2D>();
				go.AddComponent<SurpriseBullet>();
			});
			var bullet = Object.Instantiate(surprise).transform;
			// Start and plane positions are captured at spawn, the points the flight is measured
			// from.
			Vector2 start = bullet.position, at = plane.transform.position;
			Game.Run(2.2f);
			// Example: start (0,0), plane (2,1), dist 2 gives (2,1) + 2·(0.894, 0.447) = (3.79,
			// 1.89), past the plane on the far side.
			Vector2 expected = at + (at - start).normalized * bullet.GetComponent<SurpriseBullet>().dist;
			Assert.Equal(expected.x, bullet.position.x, 1);
			Assert.Equal(expected.y, bullet.position.y, 1);
		}
		finally { Game.EndRound(); }
	}

	[Fact]
	public void APlayerWhoJoinsTheSingleEndingRestartsTheRoundEveryTime()
	{
		StartRound();
		try
		{
			generator.maxBullets = 0;
			// Two rounds, so a restart works more than once.
			for (int round = 0; round < 2; round++)
			{
				// A laser at the plane ends the round and shows the ending.
				generator.SpawnOneLaser(plane.transform.position, 30f);
				Assert.True(Game.RunUntil(() => UISingleEnding.instance.gameObject.activeSelf, 3f));
				// What the host's manager does when a player connects to it on the ending.
				UISingleEnding.instance.WaitAndRestartGame();
				Assert.True(Game.RunUntil(() => !UISingleEnding.instance.gameObject.activeSelf, 3f));
				Assert.Equal(MSOnlinePlane.PlaneStats.Gaming, plane.myStats);
			}
			Assert.Empty(Engine.exceptions);
		}
		finally { Game.EndRound(); }
	}

	[Fact]
	public void AHitEndsTheRoundOnTheEndingThenRestartAndMenuWork()
	{
		StartRound(() =>
		{
			// 23 played becomes 25 after the hit and the restarted round, one count for each.
			GameManager.totalPlayedAllTime = 23;
			foreach (var ship in DatabaseManager.GetItems<FlyerItem>().Take(10)) ship.Unlock();
		});
		try
		{
			// Spawning is off so that only the laser below hits the plane.
			generator.maxBullets = 0;
			Game.Type("drag 300 600");
			Game.Type("drag 400 650");
			Game.Type("release");
			generator.SpawnOneLaser(plane.transform.position, 30f);
			Assert.Matches(@"Laser\(Clone\)(#\d+)? \[sprite \S+ at \d+,\d+, turned 30\]", Game.Screen);
			Assert.True(Game.RunUntil(() => UISingleEnding.instance.gameObject.activeSelf, 3f));
			Assert.Equal(MSOnlinePlane.PlaneStats.Died, plane.myStats);
			// "F" prints fixed-point with two decimals in the default culture, the format the side
			// panel and high score use.
			string time = GameManager.finalGameTime.ToString("F");
			Assert.Contains("UI Root/SidePanels/CurrentScore: " + time, Game.Screen);
			Assert.Contains("UI Root/SingleEnding/HighScore: " + time + "s", Game.Screen);
			Assert.Equal(GameManager.finalScore, ScoreManager.myScore);
			Assert.Contains(Engine.records, r => r.Value == "submitScore survival_0 " + GameManager.finalScore);
			Assert.Contains(Engine.records, r => r.Value.StartsWith("incrementAchievement"));

			Game.Type("click UI Root/SingleEnding/Buttons/RestartButton");
			Assert.False(UISingleEnding.instance.gameObject.activeSelf);
			Assert.Equal(MSOnlinePlane.PlaneStats.Gaming, plane.myStats);
			// Spawning is turned back on so the restarted round ends by a hit as well.
			generator.maxBullets = 100;
			Assert.True(Game.RunUntil(() => UISingleEnding.instance.gameObject.activeSelf, 10f));
			Assert.Equal(25, GameManager.totalPlayedAllTime);

			// The ads manager lives once per launch: an earlier test may have removed ads or shown one.
			typeof(AdsManager).GetProperty("removedAd").SetValue(null, false);
			// Reset to 0 so the non-zero check after Home shows an interstitial was asked for.
			var asked = typeof(AdsManager).GetField("_lastInterstitialAdShownTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			asked.SetValue(null, 0f);
			Game.Type("click UI Root/SingleEnding/Buttons/HomeButton");
			Game.Run(0.5f);
			// Home returns to the main menu and stops hosting.
			Assert.True(StateManager.Compare(State.MainMenu) && !Network.isServer);
			Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton/Label: Play", Game.Screen);
			Assert.NotEqual(0f, (float)asked.GetValue(null));
			Assert.Empty(Engine.exceptions);
		}
		finally { Game.EndRound(); }
	}

	[Fact]
	public void ADeathThatNamesNoSoundPlaysTheDeathSoundTheShipSet()
	{
		Boot();
		// The private audio source that death sounds play on, read by reflection.
		var source = (AudioSource)typeof(AudioManager).GetField("_deathSoundAS", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AudioManager.instance);
		AudioManager.PlayDieSound(null, true);
		var clip = new AudioClip();
		AudioManager.ChangeDeathAudioClip(clip);
		// With no clip named, PlayDieSound must play the clip set by ChangeDeathAudioClip.
		AudioManager.PlayDieSound();
		Assert.Same(clip, source.clip);
	}

	[Fact]
	public void PartyNeedsFiveShipsAndTheModePickerOpensTheSingleFrontPage()
	{
		Boot();
		try
		{
			Game.Run(1f);
			Game.Type("click UI Root/MainMenu/Buttons/2PracticeModeToggle");
			// With too few ships, the toggle shows the five-ship rule and stays in practice mode,
			// with no weapon shop button.
			Assert.Contains("Obtain total 5 spaceships", Game.Screen);
			Assert.True(QuickOnlineGameManager.isPracticeMode);
			Assert.Contains("UI Root/MainMenu/Buttons/2PracticeModeToggle/Practice: Practice", Game.Screen);
			Assert.DoesNotContain("4WeaponShopButton", Game.Screen);

			// These four unlocks make five only together with a ship already owned, and Party mode
			// then turns on.
			foreach (int id in new[] { 1, 2, 4, 5 }) FlyerDatabase.GetItem(id).Unlock();
			Game.Type("click UI Root/MainMenu/Buttons/2PracticeModeToggle");
			Assert.False(QuickOnlineGameManager.isPracticeMode);
			Assert.Contains("UI Root/MainMenu/Buttons/2PracticeModeToggle/Party: Party", Game.Screen);
			Assert.Contains("UI Root/MainMenu/Buttons/4WeaponShopButton (button)", Game.Screen);
			Game.Type("click UI Root/MainMenu/Buttons/2PracticeModeToggle");
			Assert.True(QuickOnlineGameManager.isPracticeMode);

			// In practice mode, the single button goes straight to the single ending state with
			// its Restart button.
			Game.Type("click UI Root/GameMode/SingleButton");
			Assert.DoesNotContain("UI Root/GameMode/", Game.Screen);
			Assert.True(StateManager.Compare(State.SingleEnding));
			Assert.Contains("UI Root/SingleEnding/Buttons/RestartButton (button)", Game.Screen);
			Assert.Empty(Engine.exceptions);
		}
		finally { Game.EndRound(); }
	}

	[Fact]
	public void TheQuickOnlineGameSceneStartsItsRoundByItself()
	{
		Boot("QuickOnlineGame");
		try
		{
			// Booting this scene starts a round with no Play click, within 4 s.
			Assert.True(Game.RunUntil(() => QuickOnlineGameManager.instance.qoGameManager != null, 4f));
			Assert.True(StateManager.Compare(State.LanGame));
		}
		finally { Game.EndRound(); }
	}
}
