// Stand-in for the ad SDK (Ads): an interstitial is shown only when a test has set AdsPlugin.AdReady.
using System;
using UnityEngine;

public enum AdType { AdTypeInterstitialAds }

namespace Ads
{
	public class AdsPlugin
	{
		// A test's switch: the next ShowAd shows an ad.
		public static bool AdReady;
		AdType? _shown;

		static AdsPlugin() { EngineHost.OnReset += () => AdReady = false; }

		public event Action<AdType> OnAdShown, OnAdWillClose, OnAdClosed;

		public bool ShowAd(AdType type)
		{
			if (!AdReady) return false;
			AdReady = false;
			_shown = type;
			Debug.Log("Ad shown: " + type);
			if (OnAdShown != null) OnAdShown(type);
			return true;
		}

		// A test's call: the shown ad closes.
		public void CloseAd()
		{
			if (_shown == null) return;
			var type = _shown.Value;
			_shown = null;
			if (OnAdWillClose != null) OnAdWillClose(type);
			if (OnAdClosed != null) OnAdClosed(type);
		}
	}
}
