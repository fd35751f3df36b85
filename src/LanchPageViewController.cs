/*
 * Loads saved game and unlock data, applies the sound setting, marks ads removed for full or ad
 * unlocks and initializes data on first run. It then waits for the network check callback to start
 * the music and load Home.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class LanchPageViewController : MonoBehaviour {
    public AudioClip bgMusic;

    // Use this for initialization
    void Awake (){
	
	}
    void Start (){
        GameData.Instance.loadDatas();
        UnlockManager.instance.loadData();

        // Turning sound off mutes all audio through the global AudioListener.volume.
        AudioListener.volume = GameData.Instance.AudioOn ? 1.0f : 0.0f;

        if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isAdsUnlocked)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }

        if (GameData.Instance.isFirstRun())
        {
            GameData.Instance.initGameData();
        }
        PluginManager.Instance.AddNetworkCheckCallBack((string msg) =>
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
            MySceneManager.Instance.replaceSceneNoAds("Home", false, 4.0f);
        });

        StartCoroutine(sendscreen());
    }

    private IEnumerator sendscreen()
    {
        yield return new WaitForSeconds(1.5f);
        EventHelper.sendScreenEvent("comb1.0_studio", false);
    }
}
