// Stand-in for Prime31's Chartboost plugin: no ad is ever available; caching a rewarded video fails, shows are recorded and show nothing.
using System;
using UnityEngine;

namespace Prime31
{
	public static class Chartboost
	{
		const string NoFill = "no fill (ads stand-in)";

		public static event Action<string, string> didFinishInterstitialEvent;
		public static event Action<string, string> didFailToLoadRewardedVideoEvent;
		public static event Action<string, string> didFinishRewardedVideoEvent;
		public static event Action<int> didCompleteRewardedVideoEvent;

		public static void init(string appIdAndroid, string appSignatureAndroid, string appIdIOS, string appSignatureIOS, bool shouldRequestInterstitialsInFirstSession)
		{
			Engine.Record("Chartboost", "init");
		}

		public static void cacheInterstitial(string location) { Engine.Record("Chartboost", "cacheInterstitial " + location + ": " + NoFill); }
		/// <summary>
		/// Always false here, so the other calls find nothing to show, unlike the real plugin,
		/// which returns true once an ad for that location has been cached.
		/// </summary>
		public static bool hasCachedInterstitial(string location)
		{
			Engine.Record("Chartboost", "hasCachedInterstitial " + location + ": no");
			return false;
		}
		public static void showInterstitial(string location) { Engine.Record("Chartboost", "showInterstitial " + location + ": nothing cached"); }

		public static void cacheMoreApps(string location) { Engine.Record("Chartboost", "cacheMoreApps " + location + ": " + NoFill); }
		public static bool hasCachedMoreApps(string location) { return false; }
		public static void showMoreApps(string location) { Engine.Record("Chartboost", "showMoreApps " + location + ": nothing cached"); }

		public static void cacheRewardedVideo(string location)
		{
			Engine.Record("Chartboost", "cacheRewardedVideo " + location + ": " + NoFill);
			Engine.RunOnMainThread(() => didFailToLoadRewardedVideoEvent?.Invoke(location, NoFill));
		}
	}
}
