// Stand-in for the Umeng analytics SDK (Analytics and its game analytics GA): every call is recorded with its values; nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		public static string AppKey { get; private set; }
		public static string ChannelId { get; private set; }

		internal static void Record(string what) { Engine.Record("Umeng", what); }

		/// <summary>
		/// The key and channel are only stored and recorded; no session starts, and Event and GA
		/// calls are recorded whether or not this has run.
		/// </summary>
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			AppKey = appKey;
			ChannelId = channelId;
			Record("StartWithAppKeyAndChannelId " + appKey + " " + channelId);
		}

		public static void SetLogEnabled(bool value) { Record("SetLogEnabled " + value); }
		public static void onResume(string appKey, string channelId) { Record("onResume " + appKey + " " + channelId); }
		public static void onPause() { Record("onPause"); }
		public static void onKillProcess() { Record("onKillProcess"); }
		public static void PageBegin(string pageName) { Record("PageBegin " + pageName); }
		public static void PageEnd(string pageName) { Record("PageEnd " + pageName); }

		public static void Event(string eventId) { Record("Event " + eventId); }
		public static void Event(string eventId, string label) { Record("Event " + eventId + " " + label); }
		public static void Event(string eventId, Dictionary<string, string> attributes) { Record("Event " + eventId + " " + Format(attributes)); }
		public static void Event(string eventId, Dictionary<string, string> attributes, int value) { Record("Event " + eventId + " " + Format(attributes) + " value=" + value); }

		static string Format(Dictionary<string, string> attributes)
		{
			return attributes == null ? "{}" : "{" + string.Join(", ", attributes.Select(p => p.Key + "=" + p.Value)) + "}";
		}
	}

	public static class GA
	{
		public enum PaySource { Source9 = 9 }
		public enum BonusSource { 玩家赠送 = 1, Source2 = 2, Source3 = 3, Source4 = 4, Source5 = 5, Source7 = 7, Source8 = 8 }

		public static void ProfileSignIn(string userId) { Analytics.Record("ProfileSignIn " + userId); }
		public static void StartLevel(string level) { Analytics.Record("StartLevel " + level); }
		public static void FinishLevel(string level) { Analytics.Record("FinishLevel " + level); }
		public static void Pay(double cash, PaySource source, double coin) { Analytics.Record("Pay " + cash.ToString("0.##") + " " + source + " coins=" + coin); }
		public static void Pay(double cash, PaySource source, string item, int amount, double price) { Analytics.Record("Pay " + cash.ToString("0.##") + " " + source + " " + item + " x" + amount + " price=" + price); }
		public static void Use(string item, int amount, double price) { Analytics.Record("Use " + item + " x" + amount + " price=" + price); }
		public static void Bonus(double coin, BonusSource source) { Analytics.Record("Bonus " + coin + " " + source); }
	}
}
