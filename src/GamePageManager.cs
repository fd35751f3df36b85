/*
 * Base class for level pages. It wires up ad, unlock and loading events, plays one-shot sounds and
 * shows a lock panel over locked scenes. Start subscribes to the plugin ad events and begins
 * preloading. When preloading ends, PreLoadComplete registers the unlock listeners, calls the
 * subclass Init and removes the loading screen, after which OnLoadingRemoved runs. OnDestroy
 * undoes the Start and PreLoadComplete subscriptions, while OnEnable and OnDisable pair the
 * loading-removed listener.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

#pragma warning disable

public abstract class GamePageManager : BasePageManager {

	[Header("Particles")]
	public ParticleSystem levelfinishParticle;
	public ParticleSystem togetherParticle;
	public ParticleSystem quanpingParticle;
	public ParticleSystem quanpingsmallParticle;

	/// <summary>
	/// Set in Start, so it refers to the page that started most recently.
	/// </summary>
	public static GamePageManager gamePageInstance;

	[HideInInspector]
	public bool STEP_1;

	[HideInInspector]
	public bool STEP_2;

	[HideInInspector]
	public bool STEP_3;

	[HideInInspector]
	public bool STEP_4;
	
	[HideInInspector]
	public bool STEP_5;

    protected string[] sounds = new string[]{
        "common 1", "common 2", "common 3", "common 4", "common 5", "common 6", "common 7", "common 8", "common 9"
    };
    protected abstract void Init();
	public bool _eventLoadingRemoved;

	private int m_soundIndex = -1;
	/// <summary>
	/// randCount sets how often PlayRandomSound plays. m_randCount is the running counter, and it
	/// starts at randCount so that the first call plays.
	/// </summary>
	protected int randCount = 3;         /** Player a sound effect once **/
	private int m_randCount = 3;

	private AudioSource m_soundAudio;
	
	protected GamePageManager(){
	}

	protected override void Start ()
	{
		PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
		PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoveHandler;
		gamePageInstance = this;
		StartPreLoad ();
	}

	/// <summary>
	/// An interstitial ad freezes game time at timeScale 0 and OnAdsRemoveHandler restores 1; other
	/// ad types leave time alone.
	/// </summary>
	void OnAdsShowHandler(AdType at){
		if (at == AdType.AdTypeInterstitialAds) {
			Time.timeScale = 0f;
		}
	}

	void OnAdsRemoveHandler(AdType at){
		if (at == AdType.AdTypeInterstitialAds) {
			Time.timeScale = 1f;
		}
	}

	protected override void PreLoadComplete(){
		base.PreLoadComplete ();
		Messenger.AddListener("event_unlock_decoration", OnUnlockContents);
		Messenger.AddListener("event_unlock_levels", OnUnlockLevels);
		// Init runs before RemoveLoading, so the scene is set up before OnLoadingRemoved is
		// called.
		Init ();
		RemoveLoading ();
	}

	protected void RemoveLoading(){
		if(SceneLoading2.current != null)
		{
			// With a loading screen present, OnLoadingRemoved waits for that screen's
			// OnRemovedBesides event; without one it runs at once.
			SceneLoading2.current.OnRemovedBesides += () => {Debug.Log("=====RSceneLoading2.current.OnRemovedBesides"); OnLoadingRemoved();};
			StartCoroutine (SceneLoading2.current.RemoveLoading ());
		}else{
			Debug.Log("=====RemoveLoading");
			OnLoadingRemoved();
		}
	}
	
	/// <summary>
	/// Waits 0.3 s, then checks each frame until EVENT_REMOVE_LOADING has set _eventLoadingRemoved.
	/// </summary>
	IEnumerator RemoveLoadSc(){
		yield return new WaitForSeconds(0.3f);
		while (!_eventLoadingRemoved) {
			yield return 0;
		}
		OnLoadingRemoved ();
	}

	void OnEnable(){
		Messenger.AddListener (EVENT_REMOVE_LOADING, EventLoadingRemoved);
	}
	void OnDisable(){
		Messenger.RemoveListener (EVENT_REMOVE_LOADING, EventLoadingRemoved);
	}
	void EventLoadingRemoved(){
		_eventLoadingRemoved = true;
	}
	
	protected abstract void OnLoadingRemoved ();
	
	protected override void OnDestroy(){
		Messenger.RemoveListener("event_unlock_decoration", OnUnlockContents);
		Messenger.RemoveListener("event_unlock_levels", OnUnlockLevels);
		PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoveHandler;
		base.OnDestroy ();
	}
	
	protected virtual void OnUnlockContents ()
	{
	}
	
	protected virtual void OnUnlockLevels ()
	{
	}
	
	/// <summary>
	/// Created on first use and added to this GameObject, so the scene needs no AudioSource of its
	/// own.
	/// </summary>
	private AudioSource soundAudio {
		get {
			if(!m_soundAudio){
				m_soundAudio = this.gameObject.AddComponent<AudioSource>();
				m_soundAudio.loop = false;
				m_soundAudio.playOnAwake = false;
			}

			return m_soundAudio;
		}
	}

	public void SetSounds(string[] snd) {

		this.sounds = snd;
	}

	public void ResetSoundRandCount()
	{
		m_randCount = randCount;
	}

	/// <summary>
	/// Plays only when the counter wraps to zero. With randCount 3 the counter runs 0,1,2,0, so
	/// every third call plays, and ResetSoundRandCount makes the next call play.
	/// </summary>
	public void PlayRandomSound()
	{
		m_randCount++;
		if(m_randCount >= randCount)
		{
			m_randCount = 0;
		}

		if( m_randCount == 0 )
		{

			// Picks an index different from the last one; a single sound is picked again, and with
			// none Range returns 0 and the load fails.
			while(true)
			{
				int index = UnityEngine.Random.Range(0, sounds.Length);
				if(m_soundIndex != index || sounds.Length == 1)
				{
					m_soundIndex = index;
					break;
				}
			}

			AudioClip clip = Resources.Load<AudioClip>(sounds[m_soundIndex]);
			soundAudio.PlayOneShot(clip, 1);
		}
	}

	public void PlayRandomSoundImmediately()
	{
		// Always plays, but it also advances the counter shared with PlayRandomSound, which brings
		// that method's next play one call sooner.
		m_randCount ++;
		while(true)
		{
			int index = UnityEngine.Random.Range(0, sounds.Length);
			if(m_soundIndex != index || sounds.Length == 1)
			{
				m_soundIndex = index;
				break;
			}
		}
		
		AudioClip clip = Resources.Load<AudioClip>(sounds[m_soundIndex]);
		soundAudio.PlayOneShot(clip, 1);		
	}

	public void PlayAudio(string path, bool addRandomCount = true) {
		if (addRandomCount) {
			// Counting here also shifts when PlayRandomSound next plays; pass false to leave the
			// counter alone.
			m_randCount++;
		}
		AudioClip clip = Resources.Load<AudioClip>(path);
		soundAudio.PlayOneShot(clip, 1);	
	}

	public void StopSound()
	{
		soundAudio.Stop();
	}
	
	//检查是否已解锁
	public void ShowSceneLock(int sceneId, Action onLockRemoved)
	{
		// Scene 1 is never checked, and other scenes use the lock key "Level_" + id. A locked
		// scene gets a SceneLocked prefab, placed last under the root Canvas and holding the
		// callback; an unlocked scene runs the callback at once if it is not null.
		if (sceneId != 1 && UnlockManager.instance.Islocked(UnlockManager.UnLockTime.UnLockInTime, "Level_" + sceneId, StoreManager.MiniStoreType.LEVEL_SCENE))
		{
			Transform asserto = Resources.Load<Transform>(GameData.Instance.projectPrivateSymbol + "/SceneLocked");
			Transform go = Instantiate (asserto);
			ScenLockedController slc = go.GetComponent<ScenLockedController>();
			slc.unlockId = sceneId;
			slc.removed = onLockRemoved;
			
			// Needs a root object named Canvas; if there is none, Find returns null and reading
			// .transform throws.
			Transform canvas = GameObject.Find("/Canvas").transform;
			go.SetParent(canvas);
			go.SetAsLastSibling();
			go.localScale = Vector3.one;
			go.localPosition = Vector3.zero;
		}else{
			if(onLockRemoved != null)
			{
				onLockRemoved();
			}
		}
	}
}
