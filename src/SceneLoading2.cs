/*
 * Shows a loading screen that outlives scene changes and is reachable through the static current.
 * ShowLoading optionally fades the content in, raises OnLoadStart, and with isAutoLoad starts
 * LoadScene. LoadScene loads nextScene asynchronously, unloads unused assets, raises OnLoadEnd,
 * then starts RemoveLoading. RemoveLoading either shows an interstitial ad and waits for its
 * removal event, or fades the skeleton and group out. Both routes end in doRemoveLoading, which
 * destroys the object and raises OnRemoved and OnRemovedBesides.
 */
using UnityEngine;
using System.Collections;
using Ads;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.SceneManagement;

public class SceneLoading2 : MonoBehaviour
{
	public CanvasGroup group;
	public float delay = 0; //开始显示前的等待时间
	public float tweenTime = 0.5f; //Tween动画的播放时间

	public string nextScene; //加载完后加载该场景, 默认不加载场景
	public bool isAutoLoad;
    /// <summary>
    /// Set when RemoveLoading starts, so LoadScene won't begin a second removal.
    /// </summary>
    private bool _isRemoveloading=false;

    public bool IsShowInsAd = false;

    //单例
    public static SceneLoading2 current = null;

	public Transform loadingContent;
	public bool IsShowLoading = true;

	AsyncOperation m_ao;
	public AsyncOperation asyncOperation{
		get{ return m_ao;}
	}
    public SkeletonGraphic _skeModel;

	public event System.Action OnLoadStart;
	public event System.Action OnLoading;
	public event System.Action OnLoadEnd;
	public event System.Action OnRemoved;
	public event System.Action OnRemovedBesides;
		
	void Awake()
	{
		// current always points to the latest instance.
		DontDestroyOnLoad (gameObject);
		current = this;
	}

	void Start ()
	{
		//当前隐藏
		loadingContent.gameObject.SetActive (false);
	}
    //负责显示, 别移动位置, 可通过设置带有SceneLoading组件的实例类来自动切下一个场景
    public IEnumerator ShowLoading ()
	{
		// With IsShowLoading false the group stays transparent and the 2 s wait is skipped.
		group.alpha = 0;
		yield return new WaitForSeconds (delay);
		if (IsShowLoading)
		{
			group.alpha = 1;
			loadingContent.gameObject.SetActive (true);
			yield return new WaitForSeconds (2);
		}
		if (OnLoadStart != null)
			OnLoadStart ();
		if (isAutoLoad)
			StartCoroutine (LoadScene ());
	}
    //负责场景异步的加载
    public IEnumerator LoadScene ()
	{
		if (OnLoading != null) 
			OnLoading ();

		// 这里延迟1秒
		yield return new WaitForSeconds (1f);
        Debug.Log("=====RSceneLoading2.current.OnRemovedBesides+++");

        m_ao = SceneManager.LoadSceneAsync (nextScene);
		// Yields one frame per pass; meanwhile asyncOperation exposes m_ao and Update logs its
		// progress.
		while (!m_ao.isDone) {
			yield return 0;
		}
		m_ao = null;
		Resources.UnloadUnusedAssets ();
		if (OnLoadEnd != null)
			OnLoadEnd ();
		if (isAutoLoad&&!_isRemoveloading)
        {
			StartCoroutine(RemoveLoading());
		}
    }

    public IEnumerator RemoveLoading ()
    {

		_isRemoveloading=true;
        //场景可能会主动把移除现LoadingUI
        Debug.Log("=====RSceneLoading2.current.OnRemovedBesides-----");

        // ShowAd is only called when IsShowInsAd is set and neither unlock flag is; if it returns
        // true, removal waits for OnAdsWillRemoveHandler.
        if (IsShowInsAd && !UnlockManager.instance.isFullUnlocked && !UnlockManager.instance.isAdsUnlocked &&
			PluginManager.Instance.adsPlugin.ShowAd (AdType.AdTypeInterstitialAds))
        {
            PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsWillRemoveHandler;
            transform.Find("AdCover").GetComponent<UnityEngine.UI.Image>().color = Color.black;
			group.alpha = 0;
            Debug.Log("=====IsShowInsAd && PluginManager.Instance.adsPlugin.ShowAd ((int)AdType.AdTypeInterstitialAds)");
			yield return new WaitForEndOfFrame ();
		}else
        {
            // Skeleton then group fade, each 0.2 s delay plus tweenTime; the default 0.5 gives 1.4
            // s in total.
            yield return _skeModel.DOFade(0, tweenTime).SetDelay(0.2f).WaitForCompletion();
            yield return group.DOFade(0, tweenTime).SetDelay(0.2f).WaitForCompletion();
            doRemoveLoading();
        }
    }

    private void OnAdsWillRemoveHandler(AdType adType)
    {
        // Other ad types are ignored; unsubscribing after removal makes this run once.
        if (adType == AdType.AdTypeInterstitialAds)
        {
            Debug.Log("=====OnAdsWillRemoveHandler-----");
            doRemoveLoading();
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsWillRemoveHandler;
        }
    }

	public void doRemoveLoading ()
	{
		// Destroy takes effect at the end of the frame, so the events below still fire; current is
		// cleared first.
		Destroy (gameObject);
		current = null;
		if (OnRemoved != null)
			OnRemoved ();
        if(OnRemovedBesides!=null)
            OnRemovedBesides();
    }
	
	void Update ()
	{
		// Once loading is over, with nextScene set and isIap true, the object destroys itself
		// without raising OnRemoved.
		if(m_ao!= null)
		{
			print ("Loading scene ..."+m_ao.progress);
		}else if (!string.IsNullOrEmpty (nextScene))
		{
			//加载内购UI消失回调
			if(PluginManager.Instance.isIap)
			{
				Destroy (gameObject);
				current = null;
			}
		}
	}
}
