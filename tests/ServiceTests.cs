/*
 * Boots the game and drives it through house ads, banner and interstitial ads, a paid purchase,
 * sharing and replays, analytics and kill stats, then checks what each platform service left in
 * Engine.records or what Game.Screen shows. The helpers reset private statics by reflection
 * (NewLaunch, ResetInterstitialGap) so that a scene load acts like a new launch, and Round plays
 * one single-player round to its ending, booting first unless told not to. Until steps frames in
 * real time so that replies from loopback HTTP servers can arrive. Tests that point
 * ServerSettings.DOMAIN elsewhere restore it in finally, so later tests reach the usual server
 * again.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Both flags are needed for the private static fields read below: GetField returns null when
	/// the flags don't match, and the SetValue or GetValue call on that null then throws
	/// NullReferenceException.
	/// </summary>
	const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;

	/// <summary>Runs frames until the condition holds or ten seconds of real time pass (replies from loopback servers).</summary>
	static bool Until(System.Func<bool> condition)
	{
		// Real time, not game time: Engine.Step moves the game on one frame per pass, and the ten
		// seconds are counted on the wall clock.
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition())
		{
			// The condition is checked before any frame, so one that already holds returns true
			// without stepping.
			if (clock.Elapsed.TotalSeconds > 10) return false;
			Engine.Step();
			// The short sleep lets other threads, such as HTTP replies, make progress between
			// frames.
			System.Threading.Thread.Sleep(2);
		}
		return true;
	}

	static bool Recorded(string service, string text)
	{
		// The lock is taken the same way the interstitial test takes it to clear the records. A
		// record matches when its key equals the service and its text appears anywhere in the
		// value.
		lock (Engine.records) return Engine.records.Any(r => r.Key == service && r.Value.Contains(text));
	}

	/// <summary>A player who owns ten ships, as ads and house ads ask for.</summary>
	static void OwnTenShips()
	{
		// Ids of up to nine ships that are not owned by default, in database order; Take returns
		// fewer, without error, if the database has fewer.
		var ships = DatabaseManager.GetItems<FlyerItem>().Where(f => !f.isOwnedOnDefault).Take(9).Select(f => f.id).ToList();
		// NoSync saves the list without starting a cloud upload.
		GameSaveManager.SetIntList(FlyerItem.GAME_SAVE_OWNED_SHIPS, ships, true, SyncBehaviour.NoSync);
	}

	/// <summary>What a new launch starts from (or not): the house ads' once-a-launch flag and their list are not yet read.</summary>
	static void NewLaunch(bool houseAdsDone = false)
	{
		// true makes the following boot or scene load skip the house ad, as Round needs; false
		// lets the next NewMain load fetch and show it, as the first test relies on.
		typeof(HouseAdsManager).GetField("isLoadedThisLaunch", Static).SetValue(null, houseAdsDone);
		((IList)typeof(HouseAdsManager).GetField("_houseAdInfos", Static).GetValue(null)).Clear();
	}

	const string Ending = "UI Root/SingleEnding/Buttons/";

	static MSOnlinePlane plane { get { return QuickOnlineGameManager.instance.myPlane; } }

	/// <summary>When the ads manager, kept once a launch, last asked for an interstitial: never, on a new launch.</summary>
	static void ResetInterstitialGap()
	{
		// Zero is written before the first Round, so the first Home tap after a round may ask for
		// an interstitial.
		typeof(AdsManager).GetField("_lastInterstitialAdShownTime", Static).SetValue(null, 0f);
	}

	/// <summary>Taps Play on the main menu (booting a new install first, its house ad already seen, unless told not to) and lets a bullet (or the given killer) end the round on the ending.</summary>
	static void Round(System.Action prepare = null, bool boot = true, System.Action kill = null)
	{
		// With boot false the running game and its statics carry on from the previous round, which
		// the interstitial and purchase tests depend on.
		if (boot)
		{
			NewLaunch(true);
			Game.Boot(prepare: prepare);
		}
		Game.Run(2f);
		Game.Type("click UI Root/MainMenu/Buttons/1PlayButton");
		// kill runs only once the game has started, so the plane property already has a plane to
		// aim a killer at.
		Assert.True(Game.RunUntil(() => GameManager.isGameStarted, 5f));
		kill?.Invoke();
		// Thirty seconds covers the default case, where ordinary bullets have to end the round.
		Assert.True(Game.RunUntil(() => UISingleEnding.instance.gameObject.activeSelf, 30f));
	}

	/// <summary>
	/// The cached image's existence on disk is how these tests tell whether a download succeeded.
	/// </summary>
	static string HouseAdImage { get { return Path.Combine(Application.persistentDataPath, "house_ad_1_portrait.png"); } }

	[Fact]
	public void HouseAdIsCachedThenShownOnceALaunchAndItsClickReported()
	{
		NewLaunch();
		Game.Boot();
		// The first boot, before OwnTenShips, only caches the image and its entry; no overlay is
		// shown.
		Assert.True(Until(() => File.Exists(HouseAdImage) && GameObject.Find("UI Root/HouseAds") == null));
		Assert.Contains("|Sample Puzzle|house_ad_1_portrait.png|", PlayerPrefs.GetString("HouseAdCached"));
		Assert.DoesNotContain("HouseAd/YesButton", Game.Screen);

		OwnTenShips();
		NewLaunch();
		// Reloading NewMain after NewLaunch stands for the next launch, now with ten ships owned.
		Engine.LoadScene("NewMain");
		Assert.True(Game.WaitFor("UI Root/HouseAds/HouseAd/YesButton/Label: Yes"));
		Assert.True(StateManager.Compare(State.HouseAd));
		Game.Type("click UI Root/HouseAds/HouseAd/YesButton");
		Assert.True(Recorded("OpenURL", "market://details?id=com.example.samplepuzzle"));
		// The click report reaches the web server asynchronously, so it is awaited in real time.
		Assert.True(Until(() => Recorded("WebServer", "house ad 1 clicked, ok_clicked=1")));
		Assert.True(StateManager.Compare(State.MainMenu));

		// NewLaunch is not called again, so the flag left by the shown ad keeps this load from
		// showing another one.
		Engine.LoadScene("NewMain");
		Game.Run(2f);
		Assert.Null(GameObject.Find("UI Root/HouseAds"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FailedHouseAdsFetchWithAMissingCachedImageEndsTheManager()
	{
		NewLaunch();
		Game.Boot();
		Assert.True(Until(() => File.Exists(HouseAdImage)));
		File.Delete(HouseAdImage);
		OwnTenShips();
		NewLaunch();
		string domain = ServerSettings.DOMAIN;
		// The fetch fails at this address; the overlay must still close and the state must return
		// to MainMenu instead of staying at HouseAd.
		ServerSettings.DOMAIN = "http://127.0.0.1:9/api/";
		try
		{
			Engine.LoadScene("NewMain");
			Assert.True(Until(() => GameObject.Find("UI Root/HouseAds") == null));
		}
		finally { ServerSettings.DOMAIN = domain; }
		Assert.True(StateManager.Compare(State.MainMenu));
	}

	/// <summary>A web server that answers as the stand-in does, save the house ads' images, which it has not.</summary>
	static System.Net.HttpListener ServerWithoutImages(string domain, out string ownDomain)
	{
		var listener = new System.Net.HttpListener();
		// The out value is assigned before the listener starts, so the caller can point DOMAIN at
		// it straight away.
		ownDomain = StandInServers.WebServer.Domain(Game.FreePort());
		listener.Prefixes.Add(ownDomain);
		listener.Start();
		System.Threading.Tasks.Task.Run(async () =>
		{
			var client = new System.Net.Http.HttpClient();
			while (true)
			{
				System.Net.HttpListenerContext context;
				// Once the listener is closed, GetContextAsync throws, and the return ends this
				// loop.
				try { context = await listener.GetContextAsync(); }
				catch (System.Exception) { return; }
				string path = context.Request.Url.PathAndQuery.Substring("/api/".Length);
				// Image paths get an empty 404; every other path is fetched from the given domain
				// and its body copied back, with the default status.
				if (path.StartsWith("house_ads/")) context.Response.StatusCode = 404;
				else
				{
					byte[] body = await client.GetByteArrayAsync(domain + path);
					context.Response.OutputStream.Write(body, 0, body.Length);
				}
				context.Response.Close();
			}
		});
		return listener;
	}

	[Fact]
	public void AHouseAdImageThatFailsToDownloadIsNotCachedAndIsDownloadedOnTheNextLaunch()
	{
		NewLaunch();
		Game.Boot();
		Assert.True(Until(() => File.Exists(HouseAdImage)));
		File.Delete(HouseAdImage);
		NewLaunch();
		string domain = ServerSettings.DOMAIN;
		// Passing the static field as out points the game at this server, while the old value
		// still reaches it as the domain to forward to.
		var server = ServerWithoutImages(domain, out ServerSettings.DOMAIN);
		try
		{
			Engine.LoadScene("NewMain");
			Assert.True(Until(() => GameObject.Find("UI Root/HouseAds") == null));
		}
		finally
		{
			ServerSettings.DOMAIN = domain;
			server.Close();
		}
		// The failed image was not kept, so the next load with the usual domain downloads it
		// again.
		Assert.False(File.Exists(HouseAdImage));
		NewLaunch();
		Engine.LoadScene("NewMain");
		Assert.True(Until(() => File.Exists(HouseAdImage)));
	}

	[Fact]
	public void BannerOnlyOnTheSingleEndingAndTheInterstitialAfter25GamesKeepsItsGap()
	{
		ResetInterstitialGap();
		// 24 games before the round, so this round is the 25th.
		Round(() => { OwnTenShips(); GameManager.totalPlayedAllTime = 24; });
		Assert.True(Recorded("GoogleMobileAds", "BannerView.LoadAd") || Recorded("GoogleMobileAds", "BannerView.Show"));
		// No interstitial is asked for on the ending itself, only after Home is tapped.
		Assert.False(Recorded("Chartboost", "hasCachedInterstitial"));
		Game.Type("click " + Ending + "HomeButton");
		Game.Run(0.5f);
		Assert.True(StateManager.Compare(State.MainMenu));
		Assert.True(Recorded("GoogleMobileAds", "BannerView.Hide"));
		Assert.True(Recorded("Chartboost", "hasCachedInterstitial"));

		// Clearing the records means the next checks see only what the second round does.
		lock (Engine.records) Engine.records.Clear();
		Round(boot: false);
		Game.Type("click " + Ending + "HomeButton");
		Game.Run(0.5f);
		Assert.True(Recorded("GoogleMobileAds", "BannerView.Show"));
		// Right after the first interstitial, the second round's Home asks for none.
		Assert.False(Recorded("Chartboost", "hasCachedInterstitial"));

		// After 45 game seconds and a third round, Home asks for an interstitial again.
		Game.Run(45f);
		Round(boot: false);
		Game.Type("click " + Ending + "HomeButton");
		Game.Run(0.5f);
		Assert.True(Recorded("Chartboost", "hasCachedInterstitial"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void APaidPurchaseRemovesAdsForGood()
	{
		NewLaunch(true);
		Game.Boot(prepare: OwnTenShips);
		Game.Run(2f);
		// The paid flag is set only around the two taps; finally clears it so later tests buy
		// nothing.
		IAP.StandInPaid = true;
		try
		{
			Game.Type("click UI Root/Top/CoinShopButton");
			Game.Type("click UI Root/Shops/CoinShop/Panel/Pack1");
		}
		finally { IAP.StandInPaid = false; }
		Game.Type("click UI Root/Shops/CoinShop/Panel/BackButton");
		Assert.True(AdsManager.removedAd && GameSaveManager.GetBool("removedAd"));
		Round(boot: false);
		Assert.True(StateManager.Compare(State.SingleEnding));
		// After removedAd is set, the next round's ending neither loads nor shows a banner.
		Assert.False(Recorded("GoogleMobileAds", "BannerView.Show") || Recorded("GoogleMobileAds", "BannerView.LoadAd"));
	}

	[Fact]
	public void TheEndingScreenshotIsSharedAndAGameIsRecordedReplayedAndUploaded()
	{
		try
		{
			NewLaunch(true);
			Game.Boot(prepare: () => GameManager.totalPlayedAllTime = 1);
			PlayerPrefs.SetInt("ScoreManagerMyScoreOriginal", 2000);
			Round(boot: false);
			Assert.Contains("UI Root/SingleEnding/ShareBoard/_screenshotTexture [texture NoHumanityScreenshot.png]", Game.Screen);
			Game.Type("click " + Ending + "ShareButton");
			// The share is recorded within two seconds, with the screenshot's path as the image.
			Assert.True(Game.RunUntil(() => Recorded("Etcetera", "image=" + ScreenshotCamera.filePathCameraScreenshot), 2f));
			Assert.True(Recorded("Etcetera", "I survived"));

			Game.Type("click " + Ending + "ReplayButtons/EnableReplayButton");
			Assert.Contains(Ending + "ReplayButtons/Replay/ShowReplayButton (button)", Game.Screen);
			// With replay enabled, the restarted round is recorded from start to stop.
			Game.Type("click " + Ending + "RestartButton");
			Assert.True(Game.RunUntil(() => UISingleEnding.instance.gameObject.activeSelf, 30f));
			Game.Run(1f);
			Assert.True(Recorded("Everyplay", "StartRecording") && Recorded("Everyplay", "StopRecording"));
			Game.Type("click " + Ending + "ReplayButtons/Replay/ShowReplayButton");
			Assert.True(Recorded("Everyplay", "PlayLastRecording"));
			int videos = EveryplayManager.numVideosRecorded;
			Game.Type("click " + Ending + "ReplayButtons/Replay/ShareReplayButton");
			// Sharing the replay raises the saved video count by one and sends an upload event.
			Assert.Equal(videos + 1, PlayerPrefs.GetInt("NumVideosRecorded"));
			Assert.True(Recorded("Umeng", "Event everyplay_upload"));
			Assert.Empty(Engine.exceptions);
		}
		finally { EveryplayManager.isEnabled = false; }
	}

	[Fact]
	public void AnalyticsGetPagesOnStateChangesTheGamesEventsAndTheSession()
	{
		Round();
		// Every listed analytics entry must be present; their order is not checked.
		string[] expected = { "PageEnd MainMenu", "PageBegin Gaming", "Event game_single", "StartLevel 1", "Event die_enemy_Original", "PageBegin SingleEnding", "FinishLevel 1", "Event score_Original" };
		foreach (var what in expected) Assert.True(Recorded("Umeng", what), what);
		// A pause followed by a resume makes the analytics service record both, plus a play_count
		// event.
		Engine.Pause(true);
		Engine.Pause(false);
		Assert.True(Recorded("Umeng", "onPause") && Recorded("Umeng", "onResume") && Recorded("Umeng", "Event play_count"));
	}

	[Fact]
	public void ALaserKillCountsForTheLaserAndTheSidePanelNamesIt()
	{
		// Entries 1 and 9 are the Laser and Any counts, as the side panel checks below show; both
		// are read before the round.
		int count = StatsManager.statsItemsDict[1].statsValue, any = StatsManager.statsItemsDict[9].statsValue;
		Round(kill: () =>
		{
			// With no bullets and a cleared screen, the laser spawned on the plane is the only
			// thing that can kill it.
			ObjectsGenerator.instance.maxBullets = 0;
			ObjectsGenerator.ClearScreen();
			ObjectsGenerator.instance.SpawnOneLaser(plane.transform.position, 0f);
		});
		Assert.Contains("UI Root/SidePanels/KilledBy: Killed By: Laser", Game.Screen);
		Assert.Contains("UI Root/SidePanels/Stats/Laser/Count: Laser: " + (count + 1), Game.Screen);
		Assert.Contains("UI Root/SidePanels/Stats/Any/Count: Any: " + (any + 1), Game.Screen);
		// The saved stat keeps its id, three separators and the new count: for a count of 4 before
		// the round, 1|||5.
		Assert.Equal("1|||" + (count + 1), PlayerPrefs.GetString("StatKey1"));
	}
}
