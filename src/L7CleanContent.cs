/*
 * Runs a cleaning scene. It dresses the half-body model from saved choices, plays an intro dialog,
 * then gates five drag tools so that finishing some opens the next. tool2 opens tool3 and tool4,
 * tool4 opens tool5, and the delayed handlers for tool1, tool3 and tool5 call checkToolFinish.
 * Once all five report finished, the desk phone rings and touching it brings up _phoneMain.
 * BlackCover's caption then follows, and its callback loads the Map scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class L7CleanContent : MonoBehaviour
{
    //UICanver
    public L7CleanUI _UICanver;
    public ToolsPlate toolsPlate;
    public SecondTools secondTools;

    private GameObject gameobjd;

    private FingerTips m_fingerTips;

    public SpriteRenderer _underwearSpr;
    public SpriteRenderer _hairBackSpr;
    public Material _spritedefaultMat;
    public Bones2D.Armature _HalfAdrMainModel;
    public SpriteRenderer _eyeCloesSpr;
    public SpriteRenderer _makeupSpr;

    /// <summary>
    /// Each flag lets its voice line play at most once per scene instance, however often the tool
    /// callback fires.
    /// </summary>
    private bool _playtool2Vo = false;
    private bool _playtool3Vo = false;
    private bool _playtool4Vo = false;

    public Transform _modelPhonePath;
    public Transform _deskPhone;
    public Transform _phoneMain;
    private string _phoneShakeAudio;

    public BlackCover _BlackCover;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(preHide());
    }

    private IEnumerator preHide()
    {
        // Dress data is read, and sprites are requested, only after the first frame has finished.
        yield return new WaitForEndOfFrame();
        int underwear = DressData.Instance.getdata("underwear");
        // For underwear, 255 falls back to sprite 0. For hairstyle and makeup, 255 skips loading,
        // so the scene's default sprites stay.
        if (underwear == 255)
        {
            underwear = 0;
        }

        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L2Shop/clothunder/" + underwear + ".png", (Object obj) =>
        {
            if (obj != null)
            {
                _underwearSpr.sprite = obj as Sprite;
            }
        });

        int hairstyle = DressData.Instance.getdata("HairSytle");
        if(hairstyle!=255)
        {
            // The _2 image goes to the back hair renderer, and the _1 texture replaces the
            // armature's "hair0_1" slot drawn with _spritedefaultMat. For example, hairstyle 3
            // loads hair3_2.png and hair3_1.png.
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/hairstyleHalf/hair" + hairstyle + "_2.png", (Object obj) =>
            {
                if (obj != null)
                {
                    _hairBackSpr.sprite = obj as Sprite;
                }
            });
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/hairstyleHalf/hair" + hairstyle + "_1.png", (Object obj) =>
            {
                if (obj != null)
                {
                    _HalfAdrMainModel.ChangeSpriteMesh("hair0_1", obj as Texture2D, _spritedefaultMat);
                }
            });
        }

        // The makeup requests start 0.1 s after the hair requests.
        yield return new WaitForSeconds(0.1f);

        int makeups = DressData.Instance.getdata("MakeUp");
        if (makeups != 255)
        {
            // One makeup index picks both the makeup sprite and the closed-eye sprite, so they
            // match when the eyes-closed animation plays.
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/makeupHalf/" + makeups + ".png", (Object obj) =>
            {
                if (obj != null)
                {
                    _makeupSpr.sprite = obj as Sprite;
                }
            });
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/close_eyeHalf/" + makeups + ".png", (Object obj) =>
            {
                if (obj != null)
                {
                    _eyeCloesSpr.sprite = obj as Sprite;
                }
            });
        }
    }

    /// <summary>
    /// L7PageManager calls this once the scene lock callback runs.
    /// </summary>
    public void beganGame()
    {
        StartCoroutine(beganShow());
    }

    private IEnumerator beganShow()
    {
        yield return new WaitForSeconds(0.3f);
        _HalfAdrMainModel.animator.Play("m7_M5游戏standby");
        // The three callbacks run at dialog end, at each step start and at each step stop. Only
        // steps 1 and 2 change the animation; other steps leave the current one running.
        DialogPopManager.Show(GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_7_1", (() =>
        {
            dialogFinish();
        }), (step =>
        {
            dialogPlayCallB(step);
        }), (step =>
        {
            dialogStopCallB(step);
        }));
    }

    private void dialogPlayCallB(int step)
    {
        switch(step)
        {
            case 1:
                _HalfAdrMainModel.animator.Play("m7_1");
                break;
            case 2:
                _HalfAdrMainModel.animator.Play("m7_2");
                break;
        }
    }

    private void dialogStopCallB(int step)
    {
    }

    private void dialogFinish()
    {
        _HalfAdrMainModel.animator.Play("m7_M5游戏standby");
        showPlayUI();
    }
    private void showPlayUI()
    {
        // Tools 3 to 5 start masked, not draggable and with no click sound. Later tool finishes
        // unmask them in order.
        UIButtonShow.ShowUIButton();
        toolsPlate.popTools();

        setToolEnable("tool3", false);
        setToolEnable("tool4", false);
        setToolEnable("tool5", false);
    }

    protected void showToolParticles(Vector3 pos)
    {
        // The burst is parented to /Canvas, keeping world position false, then moved to pos.
        GameObject forshow = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/1toolstar"));
        forshow.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        forshow.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
    }

    private void setToolEnable(string toolname, bool tActive = true)
    {
        // An unknown name does nothing; a found tool must have a Mask child and a UGUIDrag
        // component.
        BaseTool newTool = _UICanver.getTool(toolname);
        if (newTool != null)
        {
            if (tActive)
            {
                newTool.transform.Find("Mask").gameObject.SetActive(false);
                newTool.GetComponent<UGUIDrag>().enabled = true;
                newTool.clickToolSoundPath = GameData.Instance.projectPrivateSymbol + "/Tools/button36";
            }
            else
            {
                newTool.transform.Find("Mask").gameObject.SetActive(true);
                newTool.GetComponent<UGUIDrag>().enabled = false;
                newTool.clickToolSoundPath = string.Empty;
            }
        }
    }

    //--------------
    public void onTool1Finish()
    {
        // Shows the dress2 sibling under the underwear renderer's grandparent and hides the
        // underwear's parent, swapping one outfit for the other.
        Transform dress2Tr = _underwearSpr.transform.parent.parent;
        dress2Tr.Find("dress2").gameObject.SetActive(true);
        _underwearSpr.transform.parent.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
        StartCoroutine(enableTool1());
    }

    private IEnumerator enableTool1()
    {
        // After 0.5 s, tool1 is marked finished, its drag is turned off, and the all-tools check
        // runs.
        yield return new WaitForSeconds(0.5f);
        BaseTool tool1 = _UICanver.getTool("tool1");
        tool1.finishTool();
        tool1.transform.GetComponent<UGUIDrag>().enabled = false;
        checkToolFinish();
    }

    public void ontool2updateOnce()
    {
        if (!_playtool2Vo)
        {
            _playtool2Vo = true;
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_7/That feels good");
        }
    }

    public void onTool2Finish()
    {
        _HalfAdrMainModel.animator.Play("m7_M5游戏standby");
        StartCoroutine(enableTool2());
    }

    /// <summary>
    /// Only tool2's drag is turned off here; both tool3 and tool4 are opened together.
    /// </summary>
    private IEnumerator enableTool2()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool2 = _UICanver.getTool("tool2");
        tool2.transform.GetComponent<UGUIDrag>().enabled = false;
        setToolEnable("tool3");
        setToolEnable("tool4");
    }

    /// <summary>
    /// The eyes-closed standby plays while tool2 is in use, and ontool2End restores the normal
    /// standby.
    /// </summary>
    public void ontool2Began()
    {
        _HalfAdrMainModel.animator.Play("m7_M5游戏standbyEyeC");
    }

    public void ontool2End()
    {
        _HalfAdrMainModel.animator.Play("m7_M5游戏standby");
    }

    public void ontool3hoveronce()
    {
        if(!_playtool3Vo)
        {
            _playtool3Vo = true;
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_7/a bit cool");
        }
    }

    /// <summary>
    /// Needs an EyeMaskUpdate among the children. The tool plate stays hidden until
    /// eyeMaskTimeFinish pops it back when the mask progress reaches 100.
    /// </summary>
    public void onTool3Hover()
    {
        EyeMaskUpdate tEyeM = transform.GetComponentInChildren<EyeMaskUpdate>();
        tEyeM._callBack = eyeMaskTimeFinish;
        tEyeM.StartUpdate();
        toolsPlate.hideTools(0.2f);
    }

    private void eyeMaskTimeFinish()
    {
        StartCoroutine(enableTool3());
        // Vector3.zero puts the burst at the world origin.
        showToolParticles(Vector3.zero);
       toolsPlate.popTools();
    }

    private IEnumerator enableTool3()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool3 = _UICanver.getTool("tool3");
        tool3.finishTool();
        tool3.transform.GetComponent<UGUIDrag>().enabled = false;
        checkToolFinish();
    }

    public void ontool4Began()
    {
        if (!_playtool4Vo)
        {
            _playtool4Vo = true;
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_7/nice smell");
        }
    }

    public void onTool4Finish()
    {
        StartCoroutine(enableTool4());
    }

    private IEnumerator enableTool4()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool4 = _UICanver.getTool("tool4");
        tool4.transform.GetComponent<UGUIDrag>().enabled = false;
        // resetCollider on tool4's AlphaChangeTool runs before tool5 is opened.
        tool4.GetComponent<AlphaChangeTool>().resetCollider();
        setToolEnable("tool5");
    }

    public void onTool5finish()
    {
        StartCoroutine(tool5FinishEnable());
    }

    private IEnumerator tool5FinishEnable()
    {
        // Waits 0.6 s here, against 0.5 s for the other tool handlers.
        yield return new WaitForSeconds(0.6f);
        BaseTool tool5 = _UICanver.getTool("tool5");
        tool5.transform.GetComponent<UGUIDrag>().enabled = false;
        checkToolFinish();
    }

    private void checkToolFinish()
    {
        bool allfinish = true;
        // i runs from 1 to 5, so getTool must find each of tool1 to tool5. The plates and UI
        // buttons hide only when all of them report toolFinished.
        for (int i = 1; i < 6; i++)
        {
            var tool = _UICanver.getTool("tool" + i);
            if (tool.toolFinished == false)
            {
                allfinish = false;
            }
        }
        if (allfinish)
        {
            toolsPlate.hideTools(0.3f);
            secondTools.hideTools();
            UIButtonShow.HideUIButton();
            StartCoroutine(shineCoverThePhone());
        }
    }

    private IEnumerator shineCoverThePhone()
    {
        yield return new WaitForSeconds(1f);
        // The finger hint is created once and kept in m_fingerTips until the phone is touched.
        if (m_fingerTips == null)
        {
            m_fingerTips = FingerTips.Create(null);
            m_fingerTips.showScale(_deskPhone.transform.position + new Vector3(0.5f, -0.45f, 0), new Vector3(0.8f, 0.8f, 0.8f), Vector3.one, 0.5f, -1);
        }
        _deskPhone.GetComponent<SpriteTouch>().enabled = true;
        _deskPhone.GetComponent<Animator>().Play("phonemsg");
        // The returned id is kept so that onDeskPhoneTouch can stop this sound.
        _phoneShakeAudio = AudioManager.Instance.PlayMusic(GameData.Instance.projectPrivateSymbol + "/UI/phoneshake");
    }

    public void onDeskPhoneTouch()
    {
        if (m_fingerTips != null)
        {
            GameObject.Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }

        if (_phoneShakeAudio != null)
        {
            AudioManager.Instance.StopMusicByGUID(_phoneShakeAudio);
        }
        AudioManager.Instance.PlayBgMusic(GameData.Instance.projectPrivateSymbol + "/BGM/lv5_1", true, true);
        // Disabling the Animator stops "phonemsg" before the 0.3 s move to _modelPhonePath. On
        // arrival the desk phone is hidden and showphoneMain starts.
        _deskPhone.GetComponent<Animator>().enabled = false;
        _deskPhone.DOMove(_modelPhonePath.position, 0.3f).OnComplete(() =>
        {
            _deskPhone.gameObject.SetActive(false);
            StartCoroutine(showphoneMain());
        });

        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/DialogVo/DLevel_7/in Shock", 1, 0.6f);
        _HalfAdrMainModel.animator.Play("m7_惊恐看手机");
        AudioManager.Instance.PlayBgMusic(GameData.Instance.projectPrivateSymbol + "/BGM/lv4_1", true, true);
    }

    private IEnumerator showphoneMain()
    {
        yield return new WaitForSeconds(0.6f);
        _phoneMain.gameObject.SetActive(true);
        // x and y match _modelPhonePath and z is forced to 0. The phone then moves to local zero
        // and grows to full scale over 1 s, and playTheVo runs when the scale ends.
        _phoneMain.transform.position = new Vector3(_modelPhonePath.position.x, _modelPhonePath.position.y, 0);
        _phoneMain.DOLocalMove(Vector3.zero, 1f);
        _phoneMain.DOScale(Vector3.one, 1f).OnComplete(playTheVo);
    }

    private void playTheVo()
    {
        var vaClip = Resources.Load<AudioClip>(GameData.Instance.projectPrivateSymbol + "/DialogVo/DLevel_7/msg");
        AudioManager.Instance.PlaySoundEffect(vaClip,1,0.5f);
        // The phone stays up for the clip length plus 3 s; a 4 s clip keeps it up for 7 s.
        StartCoroutine(hideThePhoneMain(vaClip.length+3f));
    }
    private IEnumerator hideThePhoneMain(float lengthtim)
    {
        yield return new WaitForSeconds(lengthtim);
        _phoneMain.DOScale(Vector3.zero, 0.5f);

        yield return new WaitForSeconds(1.5f);
        // Activation lets BlackCover's Start begin its fade. _callback is set right after, well
        // before BlackCover reads it when typing ends.
        _BlackCover.gameObject.SetActive(true);
        _BlackCover._callback = LevelAllFinish;
    }

   private void LevelAllFinish()
    {
        StartCoroutine(levelFinish());
    }

    private IEnumerator levelFinish()
    {
        yield return new WaitForSeconds(1f);
        // Unloads the L5Clean atlas that get2ndToolsSprite reads, records the character position
        // for the current level, then loads Map.
        AtlasResourceManager.Instance.unloadAtlasResources("L5Clean");
        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);
        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f);
    }

    protected void showParticlesLevel(Vector3 pos)
    {
        GameObject forshow = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_finishlevel"));
        forshow.transform.SetParent(GameObject.Find("/Canvas").transform, false);
    }

    /// <summary>
    /// Returns every L5Clean atlas object whose name starts with tType, in atlas order; "brush"
    /// would match both "brush1" and "brush_big". The atlas must still be loaded.
    /// </summary>
    public System.Collections.Generic.List<Sprite> get2ndToolsSprite(string tType)
    {
        Object[] spArr = AtlasResourceManager.Instance.getAtlasResource("L5Clean");
        System.Collections.Generic.List<Sprite> tempList = new System.Collections.Generic.List<Sprite>();
        for (int i = 0; i < spArr.Length; i++)
        {
            if (spArr[i].name.StartsWith(tType))
            {
                tempList.Add(spArr[i] as Sprite);
            }
        }
        return tempList;
    }
}
