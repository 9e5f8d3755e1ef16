// Stand-in for Prime31's Etcetera (Android native share sheet, review prompt, local notifications): records what was asked; a review prompt is answered as dismissed.
using System;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
		{
			Engine.Record("Etcetera", "shareWithNativeShareIntent subject=" + subject + " image=" + fullPathToImage + " text=" + text);
		}

		/// <summary>The prompt is recorded and answered as dismissed: the market does not open.</summary>
		public static void askForReviewNow(string title, string message)
		{
			Engine.Record("Etcetera", "askForReviewNow " + title + ": " + message + " (dismissed)");
		}

		/// <summary>Local notifications: the schedule is recorded; nothing is shown.</summary>
		public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
		{
			Engine.Record("Notification", string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2} ({3})", DateTime.Now.AddSeconds(secondsFromNow), title, subtitle, extraData));
		}

		public static void cancelAllNotifications()
		{
			Engine.Record("Notification", "cancel all");
		}
	}

	public static class EtceteraAndroidManager
	{
		/// <summary>Raised when the player picks "rate" in a review prompt; prompts here are dismissed, so it is never raised.</summary>
		public static event Action askForReviewWillOpenMarketEvent;
	}
}
