using UnityEngine;
using System;

/// <summary>
/// The bought packs (Full, Decoration, Levels, Ads), kept in PlayerPrefs, and the locks they open.
/// </summary>
public class UnlockManager
{
	public enum UnLockTime
	{
		UnLockInTime
	}

	const string FullKey = "iap_full";
	const string DecorationKey = "iap_decoration";
	const string LevelsKey = "iap_levels";
	const string AdsKey = "iap_ads";

	public static readonly UnlockManager instance = new UnlockManager();

	public bool isFullUnlocked { get; private set; }
	public bool isDecorationUnlocked { get; private set; }
	public bool isLevelsUnlocked { get; private set; }
	public bool isAdsUnlocked { get; private set; }

	// Reads the bought packs from PlayerPrefs.
	public void loadData()
	{
		isFullUnlocked = Bought(FullKey);
		isDecorationUnlocked = Bought(DecorationKey);
		isLevelsUnlocked = Bought(LevelsKey);
		isAdsUnlocked = Bought(AdsKey);
		Debug.Log("UnlockManager: bought full=" + isFullUnlocked + " decoration=" + isDecorationUnlocked + " levels=" + isLevelsUnlocked + " ads=" + isAdsUnlocked);
	}

	/// <summary>
	/// Locked while neither the Full pack nor the pack for that store type is bought.
	/// </summary>
	public bool Islocked(UnLockTime unlockTime, string id, StoreManager.MiniStoreType type)
	{
		if (isFullUnlocked)
			return false;
		return type == StoreManager.MiniStoreType.DECORATION ? !isDecorationUnlocked : !isLevelsUnlocked;
	}

	/// <summary>
	/// Buys a pack through the billing service; done gets true when the pack is (already) bought.
	/// </summary>
	public void Purchase(string productId, Action<bool> done)
	{
		string key, eventName;
		if (productId == AppConfigs.Iapid_Full) { key = FullKey; eventName = "event_unlock_full"; }
		else if (productId == AppConfigs.Iapid_Decoration) { key = DecorationKey; eventName = "event_unlock_decoration"; }
		else if (productId == AppConfigs.Iapid_Levels) { key = LevelsKey; eventName = "event_unlock_levels"; }
		else if (productId == AppConfigs.Iapid_Ads) { key = AdsKey; eventName = null; }
		else
		{
			Debug.Log("Unknown product " + productId);
			if (done != null)
				done(false);
			return;
		}

		if (isFullUnlocked || Bought(key))
		{
			Debug.Log(AppConfigs.RepeatBuy_tips);
			if (done != null)
				done(true);
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log(AppConfigs.Net_NotAvailable);
			if (done != null)
				done(false);
			return;
		}

		PluginManager.Instance.isIap = true;
		Billing.BillingService.Purchase(productId, (bool paid) =>
		{
			if (paid)
			{
				PlayerPrefs.SetInt(key, 1);
				PlayerPrefs.Save();
				loadData();
				if (eventName != null)
					Messenger.DispatchEvent(eventName);
			}
			PluginManager.Instance.isIap = false;
			if (done != null)
				done(paid);
		});
	}

	static bool Bought(string key)
	{
		return PlayerPrefs.GetInt(key, 0) == 1;
	}
}
