using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The game's bridge to the native plugins: the ad SDK's events, the purchase state and the
/// network check.
/// </summary>
public class PluginManager
{
	private static PluginManager m_instance;

	public static PluginManager Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new PluginManager();
			return m_instance;
		}
	}

	public Ads.AdsPlugin adsPlugin = new Ads.AdsPlugin();
	public bool IsAdRemovedByIAP;
	// True while a purchase is under way.
	public bool isIap;

	public event Action<AdType> OnAdsShowHandler;
	public event Action<AdType> OnAdsWillRemoveHandler;
	public event Action<AdType> OnAdsRemoveHandler;

	PluginManager()
	{
		adsPlugin.OnAdShown += (AdType t) => { if (OnAdsShowHandler != null) OnAdsShowHandler(t); };
		adsPlugin.OnAdWillClose += (AdType t) => { if (OnAdsWillRemoveHandler != null) OnAdsWillRemoveHandler(t); };
		adsPlugin.OnAdClosed += (AdType t) => { if (OnAdsRemoveHandler != null) OnAdsRemoveHandler(t); };
	}

	/// <summary>
	/// Calls back on the next frame with a short message once the network state is known.
	/// </summary>
	public void AddNetworkCheckCallBack(Action<string> callback)
	{
		GameObject go = new GameObject("[NetworkCheck]");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<NetworkCheck>().callback = callback;
	}

	class NetworkCheck : MonoBehaviour
	{
		public Action<string> callback;

		void Start()
		{
			StartCoroutine(Check());
		}

		IEnumerator Check()
		{
			yield return null;
			string msg = Application.internetReachability == NetworkReachability.NotReachable ? "network not reachable" : "network reachable";
			Debug.Log("Network check: " + msg);
			Destroy(gameObject);
			if (callback != null)
				callback(msg);
		}
	}
}
