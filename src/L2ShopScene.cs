/*
 * Runs a dress-up scene in stages. Start parks the Adr model off to the right, and beganGame opens
 * the first dialog; that dialog's callbacks drive the skeleton and Adr animations, and its end
 * brings up the tool tray with tool2, tool3 and tool5 masked. Finishing one tool unmasks the next
 * in a chain (tool1, then tool2, then tool3, then tool5). Hover tools open a second-level picker
 * whose picks change underwear or shoes, sharing _hovertool and the _ischanging guard. Each finish
 * runs checkToolFinish; once tool1 to tool5 are all finished, a tip panel, a second dialog and
 * exit tweens lead to the Map scene.
 */
using UnityEngine;
using System.Collections;
using Bones2D;
using DG.Tweening;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine.UI;

public class L2ShopScene : MonoBehaviour
{

    //菜単界面
    public L2ShopUIManager _UICanver;
    /// <summary>
    /// First-level tool tray, popped in showGameUI and OnSelectPaster and hidden when a hover tool
    /// is used or every tool is finished.
    /// </summary>
    public ToolsPlate toolsPlate;
    /// <summary>
    /// Second-level picker; loadSecondTools returns the panel whose CollisionClickTool children
    /// become the choices.
    /// </summary>
    public SecondTools secondTools;

    //顶层标志
    private GameObject selectionBorder = null;

    //按钮
    public UIButtonDown _BtnNext;

    //闪烁效果
    public Image _shineWhite;

    //小手
    private FingerTips m_fingerTips;

    //小ann
    public Armature _AdrModel;
    public SkeletonAnimation _IsSkeModel;
    /// <summary>
    /// Clothes dragging is switched off during setup in beganShow and switched on when tool1 is
    /// hovered.
    /// </summary>
    public AdrClothTool _adrclothTool;
    /// <summary>
    /// Back-hair sprite: set to do_0 at the start, do_1 after the first tool5 hover, and hidden
    /// after the second.
    /// </summary>
    public SpriteRenderer _mainHairBackSpr;
    public Material _spritedefaultMat;

    //工具使用防御点击
    private bool _ischanging = false;
    private bool _play2ndtoolvo = false;

    //当前鼠标浮动的工具
    private DragHoverTool _hovertool;

    //包框
    public SpriteRenderer _bagSpr;
    /// <summary>
    /// Index 2 anchors the tool1 finger hint; all entries are hidden while the clothes are dragged
    /// and shown again when the drag ends.
    /// </summary>
    public GameObject[] _adrWhiteCloth;

    //衣物
    public SpriteRenderer _clothunderSpr;
    /// <summary>
    /// Makes the "This one is cute" clip play only on the first underwear change in the scene.
    /// </summary>
    bool _istool2vo = false;

    //鞋子
    public SpriteRenderer _shoesLeftSpr;
    public SpriteRenderer _shoesRightSpr;
    /// <summary>
    /// Same one-time rule for the shoes voice line.
    /// </summary>
    bool _isplayedtool4 = false;

    //记录5的完成次数
    private int _finishnum;

    //米达和雅
    public SkeletonAnimation _midaModel;
    public SkeletonAnimation _ryaModel;

    //tips
    public Transform _leadadingdialog;

    //手机震动的coor
    private string phoneShakeVoId;


    // Use this for initialization
    void Start()
    {
        // preHide does its setup at the end of the first frame rather than inside Start itself.
        StartCoroutine(preHide());
    }

    IEnumerator preHide()
    {
        yield return new WaitForEndOfFrame();
        _IsSkeModel.gameObject.SetActive(true);
        // Parks the Adr model's parent five units to the right; dialogStopCallB step 1 slides it
        // back to x 0.
        _AdrModel.transform.parent.localPosition = new Vector3(5, 0, 0);
    }

    /// <button>

    private void setBtnNext()
    {
        //button设置
        _BtnNext.AddListener(OnNextBtnTouch);
    }

    private void OnNextBtnTouch(GameObject obj)
    {
        // The listener is removed first, so a second touch during the 0.4 s shrink does nothing.
        _BtnNext.RemoveListener(OnNextBtnTouch);
        //按钮动画
        obj.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);
        if (obj.name == "btn_next")
        {
            obj.name = "btnNext";
        }
    }

    /// <dancestart>

    public void beganGame()
    {
        //开场白
        StartCoroutine(beganShow());
    }

    IEnumerator beganShow()
    {
        yield return new WaitForSeconds(0.3f);

        // dialogPlayCallB and dialogStopCallB receive the dialog step numbers, and dialogFinish
        // runs when the dialog ends and starts the tool stage.
        DialogPopManager.Show(GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_2_1", dialogFinish, dialogPlayCallB, dialogStopCallB);
        //动画，清理头发的部分id
        _AdrModel.animator.Play("standby_nohair");

        yield return new WaitForSeconds(0.3f);
        // Initial hair: the do_0 back sprite and the up_0 texture on the hair_up_1 mesh.
        // onTool5HoverOnce later swaps these to do_1 and up_1, then to up_2. Both loads report
        // through callbacks, and a null result leaves the current art in place.
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L2Shop/hairChange/do_0.png", (obj) =>
        {
            if (obj != null)
            {
                _mainHairBackSpr.sprite = obj as Sprite;
            }
        });

        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L2Shop/hairChange/up_0.png", (obj) =>
        {
            if (obj != null)
            {
                _AdrModel.ChangeSpriteMesh("hair_up_1", obj as Texture2D, _spritedefaultMat, true);
            }
        });

        //舞台搭建完毕
        _adrclothTool.setDragEnable(false);

    }

    private void dialogPlayCallB(int step)
    {
        // Steps 1 and 3 play the one-shot lv2-1 and lv2-2 on the skeleton model; step 2 and any
        // other step change nothing.
        if (step == 1) //<state name="lv2-1" loop="false" />
        {
            this._IsSkeModel.state.SetAnimation(0, "lv2-1", false);
        }
        else if (step == 2)
        {
        }
        else if (step == 3)//<state name="lv2-2" loop="false" />
        {
            this._IsSkeModel.state.SetAnimation(0, "lv2-2", false);
        }
    }

    private void dialogStopCallB(int step)
    {
        // At the end of step 1 the skeleton model goes back to looping standby, while the Adr
        // model plays m2_1 and its parent slides from x 5 to x 0 after 0.2 s.
        if (step == 1) //<state name="m2_1" loop="false" />
        {
            _IsSkeModel.state.SetAnimation(0, "standby", true);
            _AdrModel.animator.Play("m2_1");
            _AdrModel.transform.parent.DOLocalMoveX(0, 0.1f).SetDelay(0.2f);
        }
    }

    private void dialogFinish()
    {

        _IsSkeModel.state.SetAnimation(0, "standby", false);

        // beganPlay runs at once, so the tool tray appears while the skeleton model is still
        // sliding to x -6. The model is destroyed when that 0.4 s tween completes, and no later
        // code here touches _IsSkeModel.
        beganPlay();
        _IsSkeModel.transform.DOLocalMoveX(-6, 0.4f).OnComplete(() =>
        {
            Destroy(_IsSkeModel.gameObject);
        });
    }

    /// <game1>

    void beganPlay()
    {
        showGameUI();
    }


    void showGameUI()
    {
        UIButtonShow.ShowUIButton();

        toolsPlate.popTools();
        // This runs after popTools, so the tray opens with only tool1 and tool4 usable.
        settoolsEnable();
    }


    /// <summary>
    /// Each masked tool is opened later: tool2 by enableTool1, tool3 by OnSelectPaster after a
    /// tool2 pick, and tool5 by enableTool3.
    /// </summary>
    void settoolsEnable()
    {
        setToolEnable("tool2", false);
        setToolEnable("tool3", false);
        setToolEnable("tool5", false);
    }

    /// <showtoolParticles>

    protected void showToolParticles(Vector3 pos)
    {
        //生成一个星光粒子
        GameObject go = Instantiate<GameObject>(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/1toolstar"));
        // The particle is parented to /Canvas with worldPositionStays false and then placed at the
        // given world position.
        go.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        go.transform.position = pos;

        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");

    }

    //第二次播放应晚语音的延迟时间
    IEnumerator reset2ndToolVo()
    {
        yield return new WaitForSeconds(3.6f);
        _play2ndtoolvo = false;

    }

    //change的延迟时间
    IEnumerator resetChanging()
    {
        // After each accepted paste, _ischanging blocks onToolsPastered for 0.3 s.
        yield return new WaitForSeconds(0.3f);
        _ischanging = false;
    }


    /// <OnHover>
    //1级工具拖拽到目标捕获得对象
    public void onToolsHover(DragHoverTool toolbase)
    {
        // The first-level tray hides at once, and the hovered tool stays in _hovertool until
        // OnSelectPaster uses and clears it.
        toolsPlate.hideTools(0);
        _hovertool = toolbase;

        Transform _tools2ndTemp = secondTools.loadSecondTools(GameData.Instance.projectPrivateSymbol + toolbase.get2ndProfab);
        ToolsImageLoader _imgLoader = _tools2ndTemp.GetComponent<ToolsImageLoader>();

        // OnSelectPaster is subscribed to the freshly loaded panel's loader on every hover.
        _imgLoader.OnSelectItem += OnSelectPaster;

        string _name = toolbase.get2ndIconName;

        // Sprites are matched by name prefix from the L2Shop atlas and paired with the panel's
        // choices by position. Choice i gets sprite i, so fewer sprites than choices throws
        // ArgumentOutOfRangeException.
        List<Sprite> tSprite = get2ndToolsSprite(_name);

        CollisionClickTool[] collisionTools = _tools2ndTemp.GetComponentsInChildren<CollisionClickTool>();

        for (int i = 0; i < collisionTools.Length; i++)
        {
            CollisionClickTool tool2info = collisionTools[i];
            tool2info.tool_default_Image.sprite = tSprite[i];
            // Each choice is named with the prefix plus its 0-based index, for example
            // clothunder0. It also shares the hovered tool's collider container, so it can be
            // dropped on the same targets.
            tool2info.gameObject.name = _name + i;
            tool2info.collidersContainer = toolbase.collidersContainer;

            tool2info.updateContainer();

            // toolIndex is 1-based and becomes the asset number: toolIndex 3 loads
            // clothunder/3.png or shoes/3.png.
            tool2info.toolIndex = i + 1;
            tool2info.OnPastered += onToolsPastered;
            //钥匙锁
            if (i % 2 == 1)
            {
                // Choices at odd 0-based positions (the 2nd, 4th and so on) go through lockTool
                // with the id level2_2nd_ plus their toolName. Whether a lock is actually shown is
                // up to UnlockManager.
                string _toolLockId3 = _UICanver.get2ndToolLockId(tool2info);
                _UICanver.lockTool(tool2info, _toolLockId3, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();

        //换装的改变
        if (_name.StartsWith("clothunder"))
        {
            // Opening the clothunder or shoes picker immediately shows item 1 as a preview, which
            // can also trigger that item's one-time voice line.
            updataClothUnder(1);
        }
        else if (_name.StartsWith("shoes"))
        {
            updataShoes(1);
        }
    }
    //2级工具拖拽到白色物体上捕获得对象
    public void onToolsPastered(CollisionClickTool tool, Collider2D col)
    {
        // Pastes that arrive while _ischanging is set are dropped, not queued.
        if (!_ischanging)
        {

            _ischanging = true;

            // A single border object is created on first use and then reparented to whichever
            // choice was pasted last, centred at scale 1.
            if (selectionBorder)
            {
                selectionBorder.transform.SetParent(tool.transform);
                selectionBorder.transform.localScale = new Vector3(1, 1, 1);
                selectionBorder.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                //标识界面
                Sprite _border1 = Resources.Load<Sprite>(GameData.Instance.projectPrivateSymbol + "/border_");
                selectionBorder = new GameObject("border_");
                selectionBorder.AddComponent<Image>().sprite = _border1;

                selectionBorder.transform.SetParent(tool.transform);
                selectionBorder.transform.localScale = new Vector3(1, 1, 1);
                selectionBorder.transform.localPosition = new Vector3(0, 0, 0);
            }

            //修改药品的按钮不让点
            ToolsImageLoader _sbtn = secondTools.GetComponentInChildren<ToolsImageLoader>();
            // Only the first ToolsImageLoader found under secondTools gets showSelectBtn.
            if (_sbtn != null)
            {
                _sbtn.showSelectBtn();
            }

            // The outfit part is picked by the pasted tool's toolName prefix; a name matching
            // neither prefix only moves the border.
            string _tName = tool.toolName;
            if (_tName.StartsWith("clothunder"))
            {
                updataClothUnder(tool.toolIndex);
            }
            else if (_tName.StartsWith("shoes"))
            {
                updataShoes(tool.toolIndex);
            }

            StartCoroutine(resetChanging());
        }
    }


    //药品选中回调方法
    /// <OnSelect>
    void OnSelectPaster()
    {
        //隐藏菜单
        secondTools.hideTools(0);
        toolsPlate.popTools();

        //所有区域物体激活
        Collider2D[] colliders = _hovertool.collidersContainer.GetComponentsInChildren<Collider2D>();
        // Re-enables every Collider2D found under the hovered tool's container.
        foreach (Collider2D col in colliders)
        {
            col.enabled = true;
        }

        //tool2完成后激活tool3
        if (_hovertool.name == "tool2")
        {
            setToolEnable("tool3", true);

        }

        // The name is captured now because _hovertool is cleared on the next line, before the 1.1
        // s delay ends.
        StartCoroutine(delayFinish(_hovertool.toolName, 1.1f));

        _hovertool = null;
    }

    IEnumerator delayFinish(string toolName, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The named tool is marked finished only if it is found, but the completion check runs
        // either way.
        BaseTool tool = _UICanver.getTool(toolName);
        if (tool != null)
        {
            tool.finishTool();
        }
        checkToolFinish();
    }
    //1. tool1  hats
    /// <tool1_1>
    public void OnTool1Hover()
    {
        // Fades in the bag outline, enables dragging of the clothes, and shows a finger hint from
        // the point beside _adrWhiteCloth[2] (offset 0.34, -0.34) to the bag.
        _bagSpr.DOFade(1, 0.1f);
        _adrclothTool.setDragEnable(true);
        m_fingerTips = FingerTips.Create();
        Vector3 _pos = _adrWhiteCloth[2].transform.position + new Vector3(0.34f, -0.34f, 0);
        Vector3 _posEnd = _bagSpr.transform.position;
        m_fingerTips.showTips(_pos, _posEnd, 1, -1);

        //Adrianna: Put all my clothes in here! (sfx or vo)
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_2/Put all my clothes in here");
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
    }

    public void OnTool1ClothToolBegan()
    {
        //cloth屏蔽
        for (int i = 0; i < _adrWhiteCloth.Length; i++)
        {
            _adrWhiteCloth[i].SetActive(false);
        }
        // This handler and OnTool1ClothToolHover both null-check m_fingerTips, so whichever runs
        // first destroys the hint and the other skips it.
        if (m_fingerTips != null)
        {
            Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }
    }

    public void OnTool1ClothToolEnd()
    {
        //cloth恢复
        for (int i = 0; i < _adrWhiteCloth.Length; i++)
        {
            _adrWhiteCloth[i].SetActive(true);
        }
    }

    public void OnTool1ClothToolHover()
    {

        if (m_fingerTips != null)
        {
            Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/blusher_use");

        StartCoroutine(enableTool1());
    }

    IEnumerator enableTool1()
    {
        // At the end of the frame the bag outline fades and tool1 gets backFinish. Half a second
        // later its drag is switched off, tool2 is unmasked and completion is checked.
        yield return new WaitForEndOfFrame();
        BagNoBackTool tool1 = _UICanver.getTool("tool1") as BagNoBackTool;
        _bagSpr.DOFade(0, 0.1f);
        tool1.backFinish();

        yield return new WaitForSeconds(0.5f);
        tool1.transform.GetComponent<UGUIDrag>().enabled = false;
        setToolEnable("tool2", true);
        checkToolFinish();

    }

    //2. tool2 衣服
    /// <tool3>
    //changedress
    public void updataClothUnder(int indexTemp)
    {
        //change
        DressData.Instance.setData("underwear", indexTemp);
        // The item number is stored under underwear before the sprite load, so the stored choice
        // does not depend on the load succeeding.
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L2Shop/clothunder/" + indexTemp + ".png", (obj) =>
        {
            if (obj != null)
            {
                _clothunderSpr.sprite = obj as Sprite;
            }
        });

        if (!_istool2vo)
        {
            _istool2vo = true;
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_2/This one is cute");
        }
    }

    private void setToolEnable(string toolname, bool tActive = true)
    {
        // Enabling hides the Mask child, turns dragging on and sets the click sound; disabling
        // does the reverse and clears the sound path. An unknown tool name is ignored, and the
        // tool is expected to have a child named Mask.
        var tool = _UICanver.getTool(toolname);
        if (tool != null)
        {
            if (tActive)
            {
                tool.transform.Find("Mask").gameObject.SetActive(false);
                tool.GetComponent<UGUIDrag>().enabled = true;
                tool.clickToolSoundPath = GameData.Instance.projectPrivateSymbol + "/Tools/button36";
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.GetComponent<UGUIDrag>().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }

    //3. tool3 换衣服
    /// <tool4>

    public void onTool3hoveFinish()
    {
        // Switches the model to standby2_nohair, fades out the underwear sprite in 0.05 s and
        // turns off tool2's drag, so the clothing can no longer be changed.
        _AdrModel.animator.Play("standby2_nohair");
        _clothunderSpr.DOFade(0, 0.05f);
        var tool = _UICanver.getTool("tool2");
        tool.transform.GetComponent<UGUIDrag>().enabled = false;
        StartCoroutine(enableTool3());

        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/hd_fx_sys_popup");
        //Shine after (sfx or vo)
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_2/What a lovely dress");

    }

    IEnumerator enableTool3()
    {
        // After 0.5 s tool3 is finished, its drag is switched off and tool5 is unmasked.
        yield return new WaitForSeconds(0.5f);
        BaseTool tool3 = _UICanver.getTool("tool3");
        tool3.finishTool();
        tool3.transform.GetComponent<UGUIDrag>().enabled = false;
        setToolEnable("tool5", true);
        checkToolFinish();
    }

    //4 鞋子

    /// <tool4>
    void updataShoes(int indext)
    {
        DressData.Instance.setData("shoes", indext);
        // Both feet use the same file, shoes/N.png.
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L2Shop/shoes/" + indext + ".png", (obj) =>
        {
            if (obj != null)
            {
                _shoesLeftSpr.sprite = obj as Sprite;
                _shoesRightSpr.sprite = obj as Sprite;
            }
        });


        if (!_isplayedtool4)
        {
            _isplayedtool4 = true;
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_2/How about the other ones");
        }
    }

    //4. tool5 头发(退出)
    public void onTool5began(CollisionTriggerTool tool5)
    {
        // Zooms and lowers this object: scale 1.3 over 0.35 s and local Y -2 over 0.4 s.
        // Indicators are cleared when the zoom ends and rebuilt when the move ends, so they match
        // the final layout.
        this.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.35f).OnComplete(() =>
        {
            tool5.removeIndicators();
        });
        this.transform.DOLocalMoveY(-2f, 0.4f).OnComplete(() =>
        {
            tool5.removeIndicators();
            tool5.showIndicators();
        });
    }

    public void onTool5End()
    {
        // DOKill stops any unfinished tweens from onTool5began without running their indicator
        // callbacks, before tweening back to scale 1 and Y 0.
        this.transform.DOKill();
        this.transform.DOScale(Vector3.one, 0.4f);
        this.transform.DOLocalMoveY(0f, 0.4f).OnComplete(() =>
        {
            Indicators.Instance.removeIndicators();
        });
    }

    public void onTool5HoverOnce()
    {
        // _finishnum counts tool5 hovers for the whole scene. The first hover (1) loads do_1 and
        // up_1; the second and later (2, 3, ...) enable the parent MeshRenderer, hide the
        // back-hair sprite and load up_2.
        _finishnum++;
        //一次替换
        if (_finishnum < 2)
        {
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L2Shop/hairChange/do_1.png", (obj) =>
            {
                if (obj != null)
                {
                    _mainHairBackSpr.sprite = obj as Sprite;
                }
            });

            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L2Shop/hairChange/up_1.png", (obj) =>
            {
                if (obj != null)
                {
                    _AdrModel.ChangeSpriteMesh("hair_up_1", obj as Texture2D, _spritedefaultMat, true);
                }
            });
        }
        else //第二次替换
        {
            _mainHairBackSpr.transform.parent.GetComponent<MeshRenderer>().enabled = true;
            _mainHairBackSpr.gameObject.SetActive(false);

            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L2Shop/hairChange/up_2.png", (obj) =>
            {
                if (obj != null)
                {
                    _AdrModel.ChangeSpriteMesh("hair_up_1", obj as Texture2D, _spritedefaultMat, true);
                }
            });
        }
    }


    public void onTool5hoverfinish()
    {
        _AdrModel.animator.Play("standby2_hairnoshoes");
        // onTool5End is called directly to undo the zoom; enableTool5 then finishes tool5 after
        // 0.5 s.
        onTool5End();
        StartCoroutine(enableTool5());
    }

    IEnumerator enableTool5()
    {
        yield return new WaitForSeconds(0.5f);
        BaseTool tool5 = _UICanver.getTool("tool5");
        tool5.finishTool();
        tool5.transform.GetComponent<UGUIDrag>().enabled = false;
        checkToolFinish();
    }



    //判断工具关闭
    private void checkToolFinish()
    {
        // Looks up tool1 through tool5 by name, and each must exist, since a missing name gives
        // null before toolFinished is read. Only when all five are finished does the ending start:
        // tip panel, trays and UI buttons hidden.
        bool allFinish = true;
        for (int i = 1; i < 6; i++)
        {
            var tool = _UICanver.getTool("tool" + i);
            if (!tool.toolFinished)
            {
                allFinish = false;
            }
        }

        if (allFinish)
        {
            showTipsWords();
            toolsPlate.hideTools(0.3f);
            secondTools.hideTools(0);

            UIButtonShow.HideUIButton();
        }
    }

    private void showTipsWords()
    {
        //播放音效播出菜单
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_open", 1, 1.8f, true);

        // The tip panel slides to x 0 after a 1.6 s delay over 0.45 s, then the narration starts.
        // delayLeadingVo waits 5.5 s before sliding the panel out to x 7 and bringing in the next
        // pair of characters.
        _leadadingdialog.DOLocalMoveX(0, 0.45f).SetDelay(1.6f).OnComplete(() =>
        {
            startPlayleadingVo();
        });
    }

    private void startPlayleadingVo()
    {
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/DialogVo/DLevel_2/AsideWord", 1, 0f, true);
        StartCoroutine(delayLeadingVo());
    }

    IEnumerator delayLeadingVo()
    {
        yield return new WaitForSeconds(5.5f);
        _leadadingdialog.DOLocalMoveX(7f, 0.45f);
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_open", 1, 0.2f, true);
        yield return new WaitForEndOfFrame();

        showMidaAndRya();
    }

    private void showMidaAndRya()
    {
        //米达和雅来了
        _midaModel.transform.parent.DOLocalMoveX(0, 0.45f).SetDelay(1.3f).SetEase(Ease.InOutQuart);
        // Mida's parent arrives 1.3 s plus 0.45 s later. The Adr parent starts moving to x 1 at
        // 1.5 s, and the second dialog opens only when that 0.25 s move completes.
        _AdrModel.transform.parent.DOLocalMoveX(1, 0.25f).SetDelay(1.5f).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            DialogPopManager.Show(GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_2_2", dialogFinish1, dialogPlayCallB1, dialogStopCallB1);


        });

        _midaModel.state.SetAnimation(0, "Stand2", true);
        _ryaModel.state.SetAnimation(0, "standby", true);
    }

    private void dialogPlayCallB1(int step)
    {
        // Step map for the second dialog: Mida animates on steps 1, 3, 5, 6, 7, 8 and 11, the Adr
        // model on 2 and 9, and Rya on 10; step 4 and unknown steps do nothing.
        switch (step)
        {
            case 1:
                this._midaModel.state.SetAnimation(0, "lv2-1", false);
                break;
            case 2:
                this._AdrModel.animator.Play("m2_2");

                break;
            case 3://<state name="lv2-2" loop="false" />
                this._midaModel.state.SetAnimation(0, "lv2-2", false);
                break;
            case 4:
                break;
            case 5://<state name="lv2-3" loop="false" />
                   //手机震动语音
                if (phoneShakeVoId != null)
                {
                    // The looping phone-shake sound started at the end of step 3 is stopped when
                    // step 5 begins, and its GUID is cleared so the stop happens only once.
                    AudioManager.Instance.StopMusicByGUID(phoneShakeVoId);
                    phoneShakeVoId = null;
                }

                this._midaModel.state.SetAnimation(0, "lv2-3", false);
                break;
            case 6://<state name="lv2-4" loop="false" />
                this._midaModel.state.SetAnimation(0, "lv2-4", false);
                break;
            case 7://<state name="lv2-5" loop="false" />
                this._midaModel.state.SetAnimation(0, "lv2-5", false);
                break;
            case 8: //<state name="lv2-6" loop="false" />
                this._midaModel.state.SetAnimation(0, "lv2-6", false);
                break;
            case 9: //<state name="m2_3" loop="false" />
                this._AdrModel.animator.Play("m2_3");
                break;
            case 10://<state name="lv2" loop="false" />
                this._ryaModel.state.SetAnimation(0, "lv2", false);
                break;
            case 11://<state name="lv2-7" loop="false" />
                this._midaModel.state.SetAnimation(0, "lv2-7", false);
                break;
        }
    }

    private void dialogStopCallB1(int step)
    {
        if (step == 3) //<state name="lv2-2" loop="false" />
        {
            // PlayMusic returns the GUID kept in phoneShakeVoId for that later stop.
            phoneShakeVoId = AudioManager.Instance.PlayMusic(GameData.Instance.projectPrivateSymbol + "/UI/phoneshake", 1, true, false, true);
        }

    }

    private void dialogFinish1()
    {

        // Exit chain: Mida slides to x -6 after 0.35 s, then ryaclose moves Rya to x -1, then
        // LevelAllFinish runs.
        _midaModel.transform.DOLocalMoveX(-6, 0.4f).SetDelay(0.35f).OnComplete(ryaclose);
        _midaModel.state.SetAnimation(0, "Stand2", true);
        _ryaModel.state.SetAnimation(0, "standby", true);
    }

    private void ryaclose()
    {
        _ryaModel.transform.DOLocalMoveX(-1, 0.4f).OnComplete(() =>
        {
            LevelAllFinish();
        });
    }

    private void LevelAllFinish()
    {
        StartCoroutine(levelFinish());
    }

    IEnumerator levelFinish()
    {
        // After one second: finish particles play, the L2Shop atlas is released, the character
        // position is saved for the current level, and the Map scene replaces this one.
        yield return new WaitForSeconds(1f);
        showParticlesLevel(this.transform.position);
        AtlasResourceManager.Instance.unloadAtlasResources("L2Shop");
        //调出下一个lavelui
        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);
        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f, true);
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/levelFinish");
    }

    protected void showParticlesLevel(Vector3 pos)
    {
        //生成一个星光粒子
        GameObject go = Instantiate<GameObject>(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_finishlevel"));
        // Unlike showToolParticles, no position is set, so the particle keeps its prefab position
        // under /Canvas.
        go.transform.SetParent(GameObject.Find("/Canvas").transform, false);
    }


    #region 获得工具的资源图片
    /// <summary>
    /// 获得工具的 SecondTools 工具库的图片
    /// </summary>
    /// <param name="tType">工具类型 </param>
    /// <returns></returns>
    public List<Sprite> get2ndToolsSprite(string tType)
    {
        // Returns, in atlas order, every L2Shop atlas asset whose name starts with tType; a
        // matching asset that is not a Sprite is added as null. If nothing matches, the list is
        // empty.
        Object[] objLoad = AtlasResourceManager.Instance.getAtlasResource("L2Shop");
        List<Sprite> spriteList_1 = new List<Sprite>();

        for (int j = 0; j < objLoad.Length; j++)
        {
            if (objLoad[j].name.StartsWith(tType))
            {
                spriteList_1.Add(objLoad[j] as Sprite);
            }
        }

        return spriteList_1;
    }
    #endregion
}
