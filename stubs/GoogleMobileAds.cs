// Stand-in for Google Mobile Ads: no ad network; banners and interstitials log what a player would see.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request) { Host.Log("banner loaded"); }
		public void Show() { Host.Log("banner shown"); }
		public void Hide() { Host.Log("banner hidden"); }
	}

	/// <summary>Loads at once: a handler attached after LoadAd hears OnAdLoaded as it is attached.</summary>
	public class InterstitialAd
	{
		bool loaded;
		EventHandler<EventArgs> onAdLoaded;

		public InterstitialAd(string adUnitId)
		{
		}

		public event EventHandler<EventArgs> OnAdLoaded
		{
			add
			{
				onAdLoaded += value;
				if (loaded)
				{
					value(this, EventArgs.Empty);
				}
			}
			remove { onAdLoaded -= value; }
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			if (onAdLoaded != null)
			{
				onAdLoaded(this, EventArgs.Empty);
			}
		}

		public void Show() { Host.Log("interstitial shown"); }
		public void Destroy() { onAdLoaded = null; }
	}
}
