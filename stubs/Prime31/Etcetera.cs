// Stand-in for Prime31's Etcetera (Android native share sheet and review prompt): records what was asked; no dialog opens, so none answers.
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
	}

	public static class EtceteraAndroidManager
	{
		/// <summary>Raised when the player picks "rate" in a review prompt; no prompt is shown here, so it is never raised.</summary>
		public static event Action askForReviewWillOpenMarketEvent;
	}
}
