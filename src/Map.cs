/*
 * Runs the level-select map. On Start it locks or unlocks the first seven MapLevel entries against
 * GameData.Instance.MaxCompleteLevel and plays background music. After 0.5 s it shows the UI
 * buttons and maybe the rate-us popup. Clicks arrive from MapLevel through OnClickButton: an
 * unlocked level moves _head to it, zooms "Content" onto it, then loads its scene. While enabled,
 * it listens for the two unlock messages and unlocks every entry with staggered animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class Map : MonoBehaviour
{

    public AudioClip BGMusic;
    public MapLevel[] _levelInfos;

    private GameObject _mapTouchMask;
    public HeadContral _head;
    /// <summary>
    /// Cleared on the first accepted selection and never set back here, so only one level can start
    /// the move-and-zoom sequence.
    /// </summary>
    private bool m_clickEnable = true;
    // Use this for initialization
    void Start()
    {
        if(_mapTouchMask==null)
        {
            _mapTouchMask = transform.Find("mapTouchMask").gameObject;
        }
        _mapTouchMask.SetActive(false);
        if (UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isLevelsUnlocked)
        {
            // Either unlock flag raises the limit to 8, so every entry whose levelId is at most 8
            // unlocks below.
            GameData.Instance.MaxCompleteLevel = 8;
        }
        int cur = GameData.Instance.MaxCompleteLevel;
        // _levelInfos needs at least seven entries. Level 1 is always open; with cur = 3, ids 1–3
        // unlock with a 1 s delay and 4–7 stay locked.
        for (int i = 0; i < 7; i++)
        {
            if (_levelInfos[i].levelId != 1 && _levelInfos[i].levelId > cur)
            {
                _levelInfos[i].showLocked(true, 0);
            }
            else
            {
                _levelInfos[i].showLocked(false, 1);
            }
        }
        AudioManager.Instance.PlayBgMusic(BGMusic, true);
        StartCoroutine(showAllUI());

    }

    IEnumerator showAllUI()
    {
        yield return new WaitForSeconds(0.5f);
        UIButtonShow.ShowUIButton();
        checkRateUs();
    }

    void checkRateUs()
    {
        if (GameData.Instance.checkShowRateUs())
        {
            RateUsManager.Show();
        }
    }

    void Awake()
    {
    }
    void onDestory()
    {
    }

    public void OnClickButton(GameObject go)
    {
        MapLevel working = go.GetComponent<MapLevel>();
        // Objects without MapLevel and entries with levelId 0 are ignored.
        if (working == null || working.levelId == 0) return;
        if (working.Locked)
        {
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/button36");
        }
        else
        {
            selectLevel(working);
            // Spawns a click effect on the level and shows the touch mask.
            GameObject levelClickBg = Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/5clickLevel"));
            levelClickBg.transform.SetParent(working.transform, false);
            levelClickBg.transform.position = working.transform.position;
            _mapTouchMask.gameObject.SetActive(true);
        }
    }
    void selectLevel(MapLevel levelInfo)
    {
        // The sound plays on every call, but the move starts only once.
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/button_common");
        if (m_clickEnable)
        {
            m_clickEnable = false;
            _head.moveToLevel(levelInfo.GetComponent<LineContralPos>().contralId, () =>
            {
                scaleWholeContent(levelInfo);
            });
        }
    }
    void unlockLevel(MapLevel levelInfo)
    {
        levelInfo.showLocked(false);

    }
    void scaleWholeContent(MapLevel levelInfo)
    {
        Transform content = GameObject.Find("Content").transform;
        content.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.8f);
        // Over 0.8 s, Content grows 1.5 times and shifts by the negative of the level's local
        // position; the scene loads on completion.
        content.DOLocalMove(Vector3.zero - levelInfo.transform.localPosition, 0.8f).OnComplete(() =>
        {
            gotoLevel(levelInfo.levelId);
        });
    }
    void gotoLevel(int levelId)
    {
        // Disabling guards against a second load and also triggers OnDisable, which drops the
        // unlock listeners.
        if (this.enabled)
        {
            this.enabled = false;
            GameData.Instance.setRateUsNum();
            GameData.Instance.CurrentLevelId = levelId;
            // LevelScenes is zero-based, so levelId 1 maps to index 0.
            string sceneName = MySceneManager.LevelScenes[levelId - 1];
            MySceneManager.Instance.replaceSceneNoAds(sceneName, true, 1.5f);
        }
    }
    #region 监听解锁关卡
    void OnEnable()
    {
        Messenger.AddListener("event_unlock_levels", MapLevelLock);
        Messenger.AddListener("event_unlock_full", MapLevelLock);
    }
    void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_levels", MapLevelLock);
        Messenger.RemoveListener("event_unlock_full", MapLevelLock);
    }
    /// <summary>
    /// Delays run 0.25 s apart, from 0 s for entry 0 to 1.5 s for entry 6.
    /// </summary>
    void MapLevelLock()
    {
        GameData.Instance.MaxCompleteLevel = 8;
        for (int i = 0; i < 7; i++)
        {
            _levelInfos[i].showLocked(false, 0.25f * i);
        }
    }
    #endregion
}
