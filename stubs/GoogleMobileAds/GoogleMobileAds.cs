// Stand-in for the Google Mobile Ads (AdMob) API: no ad is ever available; loads fail with "no fill", the rest is recorded.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public sealed class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		readonly string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			Engine.Record("GoogleMobileAds", "BannerView " + adUnitId + " at " + position);
		}

		public void LoadAd(AdRequest request) { Engine.Record("GoogleMobileAds", "BannerView.LoadAd " + adUnitId + ": no fill (ads stand-in)"); }
		public void Show() { Engine.Record("GoogleMobileAds", "BannerView.Show " + adUnitId); }
		public void Hide() { Engine.Record("GoogleMobileAds", "BannerView.Hide " + adUnitId); }
		public void Destroy() { Engine.Record("GoogleMobileAds", "BannerView.Destroy " + adUnitId); }
	}

	public class InterstitialAd
	{
		readonly string adUnitId;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			Engine.Record("GoogleMobileAds", "InterstitialAd.LoadAd " + adUnitId + ": no fill (ads stand-in)");
			Engine.RunOnMainThread(() => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no fill (ads stand-in)" }));
		}

		/// <summary>
		/// Always false, since LoadAd never succeeds. OnAdLoaded, OnAdOpening and OnAdClosed are
		/// never raised in this stub, while the real SDK raises them as an ad loads, opens and
		/// closes.
		/// </summary>
		public bool IsLoaded() { return false; }
		public void Show() { Engine.Record("GoogleMobileAds", "InterstitialAd.Show " + adUnitId + ": not loaded"); }
		public void Destroy() { Engine.Record("GoogleMobileAds", "InterstitialAd.Destroy " + adUnitId); }
	}
}
