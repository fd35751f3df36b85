/*
 * Persistent singleton that changes scenes: it stops audio, broadcasts a replace-scene event,
 * spawns a configured SceneLoading2 loader for the target, and reports the scene once that loader
 * is removed. A replacement can run at once or after a coroutine delay. A separate black-screen
 * path blocks input and tries an interstitial ad, lifting the block when the ad is removed or
 * fails to show.
 */
using UnityEngine;
using System.Collections;

public class MySceneManager : MonoBehaviour
{
    public const string EVENT_REPLACE_SCENE = "event_replace_scene";

    public const string HomeScene       = "Home";
    public const string StoryScene      = "StoryPage";
    public const string MapScene        = "Map";
	public const string Training_RunScene   = "Level1_Run";
	public const string Training_BicycleScene   = "Level1_Bicycle";

	public static string[] LevelScenes = new string[]{ "L1Decoration"
													  ,"L2Shop"
													  ,"L3Cook"
													  ,"L4MakeRya"
													  ,"L5MakeAdr"
													  ,"L6Table"
													  ,"L7Clean"
													  };

    private static MySceneManager m_instance;

    public static MySceneManager Instance
    {
        get
        {
            // AddComponent runs Awake immediately, which stores the new component in m_instance,
            // so later calls return this same object.
            if (m_instance == null)
            {
                GameObject go = new GameObject ("[MySceneManager]");
                return go.AddComponent<MySceneManager>();
            }

            return m_instance;
        }
    }

    void Awake () {
        // Any later copy destroys its own object, so only the first instance persists across scene
        // loads.
        if (m_instance) {
            Destroy(gameObject);
            return ;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {

    }
        
    void ShowBlackScreen()
    {
        // Nothing is blocked or shown when either unlock flag is set.
        if (!UnlockManager.instance.isFullUnlocked && !UnlockManager.instance.isAdsUnlocked)
        {
            GL.Clear (true, true, Color.black);
            BlockLayer.Show ();

            StartCoroutine (checkShowIntAds());
        }
    }

    IEnumerator checkShowIntAds()
    {
        yield return new WaitForSeconds (0.3f);

        // If ShowAd returns false the handler is called directly so the block still gets removed;
        // otherwise it waits for the plugin's removal event.
        if(PluginManager.Instance.adsPlugin.ShowAd(AdType.AdTypeInterstitialAds))
            PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsWillRemoveHandler;
        else
            OnAdsWillRemoveHandler(AdType.AdTypeInterstitialAds);
    }

    void OnAdsWillRemoveHandler(AdType adType)
    {
        if(adType == AdType.AdTypeInterstitialAds)
        {
            DestoryBlackScreen();
            // Unsubscribing keeps later interstitial removals from clearing the screen again.
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsWillRemoveHandler;
        }
    }

    void DestoryBlackScreen()
    {
        Debug.Log ("DestoryBlackScreen==Gl.color");
        GL.Clear (true, true, Color.black);
        BlockLayer.Remove (0.1f);
    }

    public void replaceSceneNoAds(string nextScene, bool showLoading = true, float delay = 0f, bool isShowInAd = false)
    {
        // A delay of zero or less replaces the scene in this same call.
        if (delay > 0)
        {
            StartCoroutine(delayReplaceScene(nextScene, showLoading, delay, isShowInAd));
        }
        else
        {
            doReplaceScene(nextScene, showLoading, isShowInAd);
        }
    }

    IEnumerator delayReplaceScene(string nextScene, bool showLoading, float delay, bool isShowInAd)
    {
        yield return new WaitForSeconds(delay);
        doReplaceScene(nextScene, showLoading, isShowInAd);
    }

    void doReplaceScene(string nextScene, bool showLoading, bool isShowInAd)
    {
        AudioManager.Instance.StopAll(false);

        Messenger.DispatchEvent(EVENT_REPLACE_SCENE);

        // The loader prefab is loaded from a Resources folder named by projectPrivateSymbol.
        GameObject sceneLoading = Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/SceneLoading2"));
        Debug.Log("=====RSceneLoading2.current.OnRemovedBesides======" + nextScene);
        SceneLoading2 sceneLoading2 = sceneLoading.GetComponent<SceneLoading2>();
        sceneLoading2.delay = 0.5f;
        sceneLoading2.isAutoLoad = true;
        sceneLoading2.IsShowLoading = showLoading;
        sceneLoading2.IsShowInsAd = isShowInAd;
        sceneLoading2.nextScene = nextScene;
        sceneLoading2.StartCoroutine(sceneLoading2.ShowLoading());

        // The scene event fires only when the loader reports removal, not when loading starts.
        sceneLoading2.OnRemoved += () =>
        {
            EventHelper.sendEventByScene(nextScene);
        };
    }
}
