/*
 * Runs a table-setting level: it loads the two character models' saved looks, plays an intro
 * dialog, and waits for a table tap that flashes white and brings up a tool plate. Tools unlock in
 * a chain: placemats unlock tool3 (main-dish mini game), both main dishes unlock tool4 (side-dish
 * mini game), both side dishes unlock tool5_1 (wine), and the wine reveals tool5 (candle). A
 * dragged tool may open a second row of choices; onToolsHover stores the hovered tool and
 * collider, and OnSelectPaster uses and clears them. checkToolFinish ends the level once tool1 to
 * tool5 report finished: flash, closing dialog, zoom onto the candle, then the Map scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using Spine;
public class L6TableContent : MonoBehaviour
{
    /// <summary>
    /// UI root that holds the TableTouch button, resolves tools by name through getTool and locks
    /// second-row choices behind the store.
    /// </summary>
    public L6TableUI _UICanver;
    public ToolsPlate toolsPlate;
    public SecondTools secondTools;
    /// <summary>
    /// Created on the first second-row choice, then reparented under each later choice, so only one
    /// border exists.
    /// </summary>
    GameObject selectionBorder;
    FingerTips m_fingerTips;
    public Image _shineWhite;
    public Spine.Unity.SkeletonAnimation _RyaModel;
    private DressChangeSlotTexContral _RyaModelChange;
    public SpriteRenderer _shoesLeftSpr;
    public SpriteRenderer _shoesRightSpr;
    public SpriteRenderer _mainMakeupSpr;
    public SpriteRenderer _mainEyeshadowSpr;
    public SpriteRenderer _mainHairBackSpr;
    public Material _spritedefaultMat;
    public Bones2D.Armature _AdrMainModel;
    public Transform _tableTrs;


#region Level_6
    /// <summary>
    /// Set while a second-row choice is applied and cleared 0.3 s later by resetChanging, so rapid
    /// repeated choices are ignored.
    /// </summary>
    bool _ischanging = false;
    bool _play2ndtoolvo = false;
    /// <summary>
    /// Chosen placemat index per slot: slot 0 belongs to _dishplaceSpr1 and slot 1 to the other.
    /// 255 means no choice yet, as checktool2finish tests.
    /// </summary>
    int[] tool2finish = new int[]{255,255};
    void Start()
    {
        StartCoroutine(preHide());
    }
    /// <summary>
    /// Each frame wait splits the loads across frames. Every load is asynchronous and only replaces
    /// an image when the result is not null; an index of 255 from DressData skips that load
    /// entirely.
    /// </summary>
    IEnumerator preHide()
    {
        _RyaModelChange = _RyaModel.GetComponent<DressChangeSlotTexContral>();
        _RyaModel.skeleton.SetAttachment("suit/5", "suit/5");
        _RyaModel.skeleton.SetAttachment("suit/1", "suit/1");
        _RyaModel.skeleton.SetAttachment("suit/2", "suit/2");
        _RyaModel.skeleton.SetAttachment("suit/3", "suit/3");
        _RyaModel.skeleton.SetAttachment("suit/4", "suit/4");
        yield return new WaitForEndOfFrame();
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L4MakeRya/shoes/left.png", (UnityEngine.Object obj) =>
            {
                if (obj != null)
                {
                    _RyaModelChange.changeSlotSkin("trousers/6", obj as Texture2D);
                }
            });
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L4MakeRya/shoes/right.png", (UnityEngine.Object obj) =>
            {
                if (obj != null)
                {
                    _RyaModelChange.changeSlotSkin("trousers/7", obj as Texture2D);
                }
            });

        yield return new WaitForEndOfFrame();
        // With shoesIndex 3 this loads ".../L2Shop/shoes/3.png", and the same sprite goes on both
        // feet.
        int shoesIndex = DressData.Instance.getdata("shoes");
        if (shoesIndex != 255)
        {
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L2Shop/shoes/" + shoesIndex + ".png", (UnityEngine.Object obj) =>
                {
                    if (obj != null)
                    {
                        _shoesLeftSpr.sprite = obj as Sprite;
                        _shoesRightSpr.sprite = obj as Sprite;
                    }
                });
        }

        yield return new WaitForSeconds(0.1f);
        int makeupIndex = DressData.Instance.getdata("MakeUp");
        if (makeupIndex != 255)
        {
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/makeup/" + makeupIndex + ".png", (UnityEngine.Object obj) =>
                {
                    if (obj != null)
                    {
                        _mainMakeupSpr.sprite = obj as Sprite;
                    }
                });
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/close_eye/" + makeupIndex + ".png", (UnityEngine.Object obj) =>
                {
                    if (obj != null)
                    {
                        _mainEyeshadowSpr.sprite = obj as Sprite;
                    }
                });
        }
        yield return new WaitForEndOfFrame();
        // Hair comes in two files: "_2" becomes the back sprite and "_1" is loaded as a texture
        // into the armature mesh "hair_up_1". With hairIndex 2 these are hair2_2.png and
        // hair2_1.png.
        int hairIndex = DressData.Instance.getdata("HairSytle");
        if (hairIndex != 255)
        {
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/hairstyle/hair" + hairIndex + "_2.png", (UnityEngine.Object obj) =>
                {
                    if (obj != null)
                    {
                        _mainHairBackSpr.sprite = obj as Sprite;
                    }
                });
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/hairstyle/hair" + hairIndex + "_1.png", (UnityEngine.Object obj) =>
                {
                    if (obj != null)
                    {
                        _AdrMainModel.ChangeSpriteMesh("hair_up_1", obj as Texture2D, _spritedefaultMat, true);
                    }
                });
        }
    }
    /// <summary>
    /// Starts the intro after a 0.3 s pause. It does not wait for preHide, which Start runs on its
    /// own.
    /// </summary>
    public void beganGame()
    {
        StartCoroutine(beganShow());
    }
    IEnumerator beganShow()
    {
        yield return new WaitForSeconds(0.3f);
        _AdrMainModel.animator.Play("standby2_hairnoshoes");
        setModelIn();
    }
    /// <summary>
    /// Both model parents slide to x = 0 in 0.4 s. Only the Adr tween's completion starts the
    /// dialog.
    /// </summary>
    void setModelIn()
    {
        _RyaModel.transform.parent.DOLocalMoveX(0, 0.4f);
        _AdrMainModel.transform.parent.DOLocalMoveX(0, 0.4f).OnComplete(playDialog1);
    }
    void playDialog1()
    {
        // DialogPopManager reports each step through the play and stop callbacks and calls
        // dialogFinish at the end.
        DialogPopManager.Show(GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_6_1", dialogFinish, dialogPlayCallB, dialogStopCallB);
    }
    void dialogPlayCallB(int step)
    {
        switch (step)
        {
            case 1:
                _RyaModel.state.SetAnimation(0, "lv6-1", false);
                break;
        }
    }
    void dialogStopCallB(int step)
    {
        switch (step)
        {
            case 1:
                break;
        }
    }
    /// <summary>
    /// Adr slides out to x = 6, and the finger hint appears only when that slide ends. The table
    /// tap listener is attached here, with its tap sound cleared.
    /// </summary>
    void dialogFinish()
    {
        _AdrMainModel.animator.Play("standby2_hairnoshoes");
        _AdrMainModel.transform.parent.DOLocalMoveX(6, 0.4f).OnComplete(fingerTipTouch);
        _RyaModel.state.SetAnimation(0, "standby", true);
        _UICanver.transform.Find("TableTouch").GetComponent<UIButtonDown>().AddListener(onTableTouch);
        _UICanver.transform.Find("TableTouch").GetComponent<UIButtonDown>().SetTouchSound = string.Empty;
    }
    void fingerTipTouch()
    {
        Transform TTrans = _UICanver.transform.Find("TableTouch");

        m_fingerTips = FingerTips.Create(null);
        m_fingerTips.showScale(TTrans.position, Vector3.one, new Vector3(0.8f, 0.8f, 0.8f), 0.65f, -1);
    }
    /// <summary>
    /// Removing the listener first stops a second tap from restarting the sequence. TableTouch is
    /// destroyed right away while the fade keeps running, because the tween only uses _shineWhite.
    /// </summary>
    void onTableTouch()
    {
        if (m_fingerTips != null)
        {
            Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }
        Transform TTrans = _UICanver.transform.Find("TableTouch");
        TTrans.GetComponent<UIButtonDown>().RemoveListener(onTableTouch);
        // The white flash covers the screen while the character moves off and the table view is
        // placed, and setTableToPlay fades it out before the tools show.
        _shineWhite.gameObject.SetActive(true);
        _shineWhite.DOFade(1, 0.6f).OnComplete(() =>
            {
                _RyaModel.transform.parent.DOLocalMoveX(-6, 0.1f);
                setTableToPlay();
            });
        Destroy(TTrans.gameObject);
    }
    void setTableToPlay()
    {
        // Done while the screen is fully white, so the jump to the table view cannot be seen.
        _tableTrs.parent.localPosition = new Vector3(0.8f, 0f, 0f);
        _tableTrs.parent.localScale = Vector3.one;
        _shineWhite.DOFade(0, 0.6f).SetDelay(0.4f).OnComplete(() =>
            {
                _shineWhite.gameObject.SetActive(false);
                showPlayUI();
            });
    }
    /// <summary>
    /// tool3, tool4 and tool5_1 start masked and undraggable. They are unlocked by
    /// checktool2finish, enableTool3 and tool4FinishEnable in that order.
    /// </summary>
    void showPlayUI()
    {
        UIButtonShow.ShowUIButton();
        toolsPlate.popTools();
        setToolEnable("tool3", false);
        setToolEnable("tool4", false);
        setToolEnable("tool5_1", false);
    }
    IEnumerator reset2ndToolVo()
    {
        yield return new WaitForSeconds(3.6f);
        _play2ndtoolvo = false;
    }
    IEnumerator resetChanging()
    {
        yield return new WaitForSeconds(0.3f);
        _ischanging = false;
    }
    DragHoverTool _hovertool;
    GameObject _hoverObj;
    public SpriteRenderer _tableClothSpr;
    /// <summary>
    /// Hides the main plate and builds the second row from the tool's prefab. Each item gets an
    /// atlas sprite, a name, the tool's collider container and a 1-based index. _hoverObj keeps the
    /// collider the tool was dropped on, and updateDishPlace uses it to pick a slot.
    /// </summary>
    public void onToolsHover(DragHoverTool toolbase)
    {
        toolsPlate.hideTools(0f);
        _hovertool = toolbase;
        _hoverObj = toolbase.HoverCol.gameObject;
        Transform tr = secondTools.loadSecondTools(GameData.Instance.projectPrivateSymbol + toolbase.get2ndProfab);
        ToolsImageLoader imgs = tr.GetComponent<ToolsImageLoader>();
        imgs.OnSelectItem += OnSelectPaster;
        string res2nd = toolbase.get2ndIconName;
        // Sprites are matched to items by position in atlas order, so there must be at least as
        // many matching sprites as CollisionClickTool children.
        List<Sprite> toolsprs = get2ndToolsSprite(res2nd);

        CollisionClickTool[] tools_ = tr.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < tools_.Length; ++i)
        {
            CollisionClickTool cctool = tools_[i];
            cctool.tool_default_Image.sprite = toolsprs[i];
            // Gives names such as "tablecloth0", "tablecloth1" from the icon prefix and the
            // 0-based position.
            cctool.gameObject.name = res2nd + i;
            cctool.collidersContainer = toolbase.collidersContainer;
            cctool.updateContainer();
            // 1-based so it matches the image files: item i = 0 loads "1.png".
            cctool.toolIndex = (i + 1);
            cctool.OnPastered += onToolsPastered;
            // Odd positions i = 1, 3, 5 (toolIndex 2, 4, 6) are locked as store decoration items.
            if (i % 2 == 1)
            {
                string lockid = _UICanver.get2ndToolLockId(cctool);
                _UICanver.lockTool(cctool, lockid, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools();
        // Shows tablecloth design 1 as soon as the tablecloth row opens, before any choice.
        if (res2nd.StartsWith("tablecloth"))
        {
            updataTableCloth(1);
        }
        if (toolbase.name == "tool2")
        {
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_5/Which one for tonight", 1f, 0f, true);
        }
        else if (toolbase.name == "tool4")
        {
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_5/Lovely pajamas", 1f, 0f, true);
        }
    }
    /// <summary>
    /// While _ischanging is set, any further choice is ignored. Otherwise the border moves under
    /// the chosen item at y = -15, the select button appears, and the tool name prefix picks either
    /// the tablecloth or the placemat update.
    /// </summary>
    public void onToolsPastered(CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging)
        {
            _ischanging = true;
            if (selectionBorder)
            {
                selectionBorder.transform.SetParent(tool.transform);
                selectionBorder.transform.localScale = new Vector3(1, 1, 1);
                selectionBorder.transform.localPosition = new Vector3(0, -15, 0);
            }
            else
            {
                Sprite sprrb = Resources.Load<Sprite>(GameData.Instance.projectPrivateSymbol + "/border_");
                selectionBorder = new GameObject("border_");
                selectionBorder.AddComponent<Image>().sprite = sprrb;
                selectionBorder.transform.SetParent(tool.transform);
                selectionBorder.transform.localScale = new Vector3(1, 1, 1);
                selectionBorder.transform.localPosition = new Vector3(0, -15, 0);
            }
            // The select button appears only after a first choice, and pressing it reaches
            // OnSelectPaster through OnSelectItem.
            ToolsImageLoader imagel = secondTools.GetComponentInChildren<ToolsImageLoader>();
            if (imagel != null)
            {
                imagel.showSelectBtn();
            }

            string resname = tool.toolName;
            if (resname.StartsWith("tablecloth"))
            {
                updataTableCloth(tool.toolIndex);
            }
            else if (resname.StartsWith("dishplace"))
            {
                updateDishPlace(tool.toolIndex);
            }
            StartCoroutine(resetChanging());
        }
    }
    /// <summary>
    /// Confirms the second-row choice: it hides that row, re-enables every collider in the hovered
    /// tool's container and brings the main plate back. _hovertool and _hoverObj are cleared at the
    /// end, so the next hover starts with fresh state.
    /// </summary>
    void OnSelectPaster()
    {
        secondTools.hideTools(0f);
        Collider2D[] cols = _hovertool.collidersContainer.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D itemClid in cols)
        {
            itemClid.enabled = true;
        }
        toolsPlate.popTools();
        // tool2 counts as finished only once both placemat slots are filled. Any other tool
        // finishes 1.1 s after its choice is confirmed.
        if (_hovertool.toolName == "tool2")
        {
            if (checktool2finish())
            {
                StartCoroutine(delayFinish(_hovertool.toolName, 1.1f));
            }
        }
        else
        {
            StartCoroutine(delayFinish(_hovertool.toolName, 1.1f));
        }
        _hovertool = null;
        _hoverObj = null;
    }
    /// <summary>
    /// Marks the tool finished after the delay and waits one more frame before checking whether the
    /// whole level is done.
    /// </summary>
    IEnumerator delayFinish(string toolName, float delay)
    {
        yield return new WaitForSeconds(delay);
        BaseTool tool = _UICanver.getTool(toolName);
        if (tool != null)
            tool.finishTool();
        yield return new WaitForEndOfFrame();
        checkToolFinish();
    }
    protected void showToolParticles(Vector3 pos)
    {
        GameObject parclGB = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/1toolstar"));
        parclGB.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        parclGB.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny", 1f, 0f, true);
    }
    /// <summary>
    /// Enabling hides the "Mask" child, turns dragging on and sets the click sound. Disabling
    /// reverses all three. A name getTool cannot find is ignored.
    /// </summary>
    void setToolEnable(string toolname, bool tActive = true)
    {
        BaseTool tool = _UICanver.getTool(toolname);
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

    void updataTableCloth(int indext)
    {
        ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L6Table/tableCloth/" + indext + ".png", (UnityEngine.Object obj) =>
            {
                if (obj != null)
                {
                    _tableClothSpr.sprite = obj as Sprite;
                }
            });
    }
    /// <summary>
    /// The slot is chosen by comparing the hovered object with _dishplaceSpr1's object; any other
    /// object fills slot 1. Choosing placemat 5 on the first mat stores 5 in slot 0 and loads
    /// ".../dishplace/5.png".
    /// </summary>
    void updateDishPlace(int indext)
    {
        if (_hoverObj == _dishplaceSpr1.gameObject)
        {
            tool2finish[0] = indext;
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L6Table/dishplace/" + indext + ".png", (UnityEngine.Object obj) =>
                {
                    if (obj != null)
                    {
                        _dishplaceSpr1.sprite = obj as Sprite;
                    }
                });
        }
        else
        {
            tool2finish[1] = indext;
            ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L6Table/dishplace/" + indext + ".png", (UnityEngine.Object obj) =>
                {
                    if (obj != null)
                    {
                        _dishplaceSpr2.sprite = obj as Sprite;
                    }
                });
        }
        // _playtool2vo keeps the placemat voice line to one play per level.
        if (!_playtool2vo)
        {
            _playtool2vo = true;
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_6/This placemat looks nice", 1f, 0f, true);
        }
    }
    bool _playtool2vo;
    bool checktool2finish()
    {
        if (tool2finish[0] != 255 && tool2finish[1] != 255)
        {
            setToolEnable("tool3", true);
            return true;
        }
        return false;
    }
    public SpriteRenderer _dishplaceSpr1;
    public SpriteRenderer _dishplaceSpr2;
    /// <summary>
    /// A collider named "dish_1" reads slot 0 and any other reads slot 1. If slot 0 holds placemat
    /// 4, the mini game receives setDishplace = 4.
    /// </summary>
    public void onTool3Hover(L6DishDragTool tool)
    {
        _dishhover = tool.HoverCollider;
        int opendex;
        if (_dishhover.name == "dish_1")
        {
            opendex = tool2finish[0];
        }
        else
        {
            opendex = tool2finish[1];
        }
        GameObject dishgame = DishMiniGame.ShowMiniGame();
        dishgame.GetComponent<DishMiniGame>().setDishplace = opendex;
        dishgame.GetComponent<DishMiniGame>()._CallBack = onTool3Finish;
    }
    //主菜
    public SpriteRenderer _dish1;
    public SpriteRenderer _dish2;
    Collider2D _dishhover;
    /// <summary>
    /// On success the dish sprite whose name matches the hovered collider fades in. On failure the
    /// collider is re-enabled so the dish can be tried again. The hover reference is cleared in
    /// both cases.
    /// </summary>
    void onTool3Finish(bool isf)
    {
        if (isf)
        {
            if (_dishhover.name == _dish1.name)
            {
                _dish1.DOFade(1, 0.1f);
            }
            else
            {
                _dish2.DOFade(1, 0.1f);
            }
            StartCoroutine(enableTool3());
        }
        else
        {
            _dishhover.enabled = true;
        }
        _dishhover = null;
    }
    IEnumerator enableTool3()
    {
        // The 0.5 s wait outlasts the 0.1 s fade, so alpha above 0.5 reliably means the dish has
        // been placed.
        yield return new WaitForSeconds(0.5f);
        if (_dish1.color.a > 0.5f)
        {
            if (_dish2.color.a > 0.5f)
            {
                BaseTool tool3 = _UICanver.getTool("tool3");
                // tool3 is finished directly here, not through delayFinish, so checkToolFinish
                // does not run at this point.
                tool3.finishTool();
                tool3.transform.GetComponent<UGUIDrag>().enabled = false;
                setToolEnable("tool4", true);
            }
        }
    }
    //副菜
    public SpriteRenderer _dishchief1;
    public SpriteRenderer _dishchief2;
    Collider2D _dishchiefhover;
    bool _playtool4vo;
    public void onTool4Hover(L6DishDragTool tool)
    {
        _dishchiefhover = tool.HoverCollider;
        GameObject DishchiefGame = DishchiefMiniGame.ShowMiniGame();
        DishchiefGame.GetComponent<DishchiefMiniGame>()._CallBack = onTool4Finish;
        if (!_playtool4vo)
        {
            _playtool4vo = true;
            AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_6/Fold the napkin", 1f, 0f, true);
        }
    }
    /// <summary>
    /// Same pattern as onTool3Finish, for the side dishes: the sprite fades in on success, and the
    /// collider is re-enabled on failure.
    /// </summary>
    public void onTool4Finish(bool isDone)
    {
        if (isDone)
        {
            if (_dishchiefhover.name == _dishchief1.name)
            {
                _dishchief1.DOFade(1, 0.1f);
            }
            else
            {
                _dishchief2.DOFade(1, 0.1f);
            }
            StartCoroutine(tool4FinishEnable());
        }
        else
        {
            _dishchiefhover.enabled = true;
        }
        _dishchiefhover = null;
    }
    /// <summary>
    /// Runs only after both side-dish sprites are mostly opaque. tool4 stays draggable for 0.3 s
    /// after finishing, and then tool5_1 is unlocked.
    /// </summary>
    IEnumerator tool4FinishEnable()
    {
        yield return new WaitForSeconds(0.3f);
        if (_dishchief1.color.a > 0.5f)
        {
            if (_dishchief2.color.a > 0.5f)
            {
                BaseTool tool4 = _UICanver.getTool("tool4");
                tool4.finishTool();
                yield return new WaitForSeconds(0.3f);
                tool4.transform.GetComponent<UGUIDrag>().enabled = false;
                setToolEnable("tool5_1", true);
            }
        }
    }
    //酒
    public SpriteRenderer _WineSpr;
    /// <summary>
    /// Dropping the wine needs no mini game: the wine fades in at once, two sounds play, and the
    /// tool completes.
    /// </summary>
    public void onTool5_1Hover()
    {

        _WineSpr.DOFade(1, 0.15f);
        StartCoroutine(tool5_1Enable());
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_6/wine is great", 1f, 0f, true);
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/place", 1f, 0f, true);
    }
    /// <summary>
    /// finishTool is called a frame after the drop. The wine tool shrinks away, and the candle tool
    /// grows in 0.2 s later from showTool5.
    /// </summary>
    IEnumerator tool5_1Enable()
    {
        yield return new WaitForEndOfFrame();
        BaseTool tool5_1 = _UICanver.getTool("tool5_1");
        tool5_1.finishTool();
        yield return new WaitForSeconds(0.5f);
        tool5_1.transform.GetComponent<UGUIDrag>().enabled = false;
        tool5_1.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);
        showTool5();
    }
    void showTool5()
    {
        BaseTool tool5 = _UICanver.getTool("tool5");
        tool5.transform.DOScale(Vector3.one, 0.4f).SetDelay(0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/place", 1f, 0f, true);
    }
    //蜡烛
    public SpriteRenderer _CandelSpr;
    public void onTool5Hover()
    {
        _CandelSpr.DOFade(1, 0.15f);
        StartCoroutine(tool5Enable());
    }
    /// <summary>
    /// Finishing the candle is the last link in the chain, so it ends by checking whether the whole
    /// level is done.
    /// </summary>
    IEnumerator tool5Enable()
    {
        yield return new WaitForEndOfFrame();
        BaseTool tool5 = _UICanver.getTool("tool5");
        tool5.finishTool();
        yield return new WaitForSeconds(0.5f);
        tool5.transform.GetComponent<UGUIDrag>().enabled = false;
        checkToolFinish();
    }
    /// <summary>
    /// Checks tool1 to tool5 (i = 1..5); tool5_1 is not part of this check. If any one is
    /// unfinished, for example tool5 while tool4 is done, nothing happens.
    /// </summary>
    void checkToolFinish()
    {
        bool allFinish = true;
        for (int i = 1; i < 6; i++)
        {
            BaseTool tool = _UICanver.getTool("tool" + i);
            if (!tool.toolFinished)
            {
                allFinish = false;
            }
        }
        if (allFinish)
        {
            toolsPlate.hideTools(0.3f);
            secondTools.hideTools(0f);
            UIButtonShow.HideUIButton();
            showShineWhite();
        }
    }
    void showShineWhite()
    {

        _shineWhite.gameObject.SetActive(true);
        // Alpha is reset to 0 so the fade always starts from transparent, whatever the image was
        // left at.
        _shineWhite.color = new Color(1, 1, 1, 0);
        _shineWhite.DOFade(1, 1f).SetDelay(0.6f).OnComplete(() =>
            {
                ModelInTalk();
            });
    }
    /// <summary>
    /// While the screen is white, both models move to x = ±0.5 and the table moves to z = -12. The
    /// screen then fades back, and the closing dialog starts 2 s later through Invoke by method
    /// name.
    /// </summary>
    void ModelInTalk()
    {
        _AdrMainModel.transform.parent.localPosition = new Vector3(-.5f, 0f, -0f);
        _RyaModel.transform.parent.localPosition = new Vector3(.5f, 0f, -0f);
        _tableTrs.parent.localPosition = new Vector3(0f, 0f, -12f);
        _tableTrs.parent.localScale = new Vector3(1, 1, 1);
        _shineWhite.DOFade(0, 0.6f).SetDelay(0.6f).OnComplete(() =>
            {
                _shineWhite.gameObject.SetActive(false);
            });
        Invoke("startDialogEnd", 2);
    }
    void startDialogEnd()
    {
        DialogPopManager.Show(GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_6_2", dialogFinish1, dialogPlayCallB1, dialogStopCallB1);
    }
    /// <summary>
    /// Odd steps animate Rya and even steps animate Adr. dialogStopCallB1 returns Rya to a looping
    /// standby after each odd step.
    /// </summary>
    void dialogPlayCallB1(int step)
    {
        switch (step)
        {
            case 1:
                _RyaModel.state.SetAnimation(0, "lv6-2", false);
                break;
            case 2:
                _AdrMainModel.animator.Play("m6_1");
                break;
            case 3:
                _RyaModel.state.SetAnimation(0, "lv6-3", false);
                break;
            case 4:
                _AdrMainModel.animator.Play("m6_2");
                break;
            case 5:
                _RyaModel.state.SetAnimation(0, "lv6-4", false);
                break;
            case 6:
                _AdrMainModel.animator.Play("m6_3");
                break;
        }
    }
    void dialogStopCallB1(int step)
    {
        switch (step)
        {
            case 1:
            case 3:
            case 5:
                _RyaModel.state.SetAnimation(0, "standby", true);
                break;

        }
    }
    void dialogFinish1()
    {
        scaleToCandel();
    }
    /// <summary>
    /// The whole content doubles in scale and moves to the candle over 1.6 s after a 0.8 s delay.
    /// The mask shrinks to 0.38 in 1.56 s, so it closes just before the move completes and calls
    /// LevelAllFinish.
    /// </summary>
    void scaleToCandel()
    {
        transform.DOScale(new Vector3(2, 2, 2), 1.6f).SetDelay(0.8f);
        transform.DOMove(_CandelSpr.transform.position, 1.6f).SetDelay(0.8f).OnComplete(() =>
            {
                LevelAllFinish();
            });
        _blackHoleMask.gameObject.SetActive(true);
        _blackHoleMask.DOScale(new Vector3(0.38f, 0.38f, 0.38f), 1.56f).SetDelay(0.8f);
    }
    public Transform _blackHoleMask;
    void LevelAllFinish()
    {
        StartCoroutine(levelFinish());
    }
    /// <summary>
    /// After 1.6 s it unloads the "L6Table" atlas, so get2ndToolsSprite cannot be used after this.
    /// It then stores the character position for the current level and moves to Map with a 1.9 s
    /// transition, playing particles and sound.
    /// </summary>
    IEnumerator levelFinish()
    {
        yield return new WaitForSeconds(1.6f);
        AtlasResourceManager.Instance.unloadAtlasResources("L6Table");
        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);
        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f, true);
        showParticlesLevel(_UICanver.transform.position);
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/levelFinish", 1f, 0f, true);
    }

    protected void showParticlesLevel(Vector3 pos)
    {
        GameObject parclGB = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_finishlevel"));
        parclGB.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny", 1f, 0f, true);
    }

    /// <summary>
    /// Returns atlas entries whose names start with tType, in atlas order. "tablecloth" matches
    /// "tablecloth1", "tablecloth2" and so on. A matching entry that is not a Sprite is added as
    /// null.
    /// </summary>
    public List<Sprite> get2ndToolsSprite(string tType)
    {
        Object[] tools_ = AtlasResourceManager.Instance.getAtlasResource("L6Table");
        List<Sprite> resoult = new List<Sprite>();
        for (int i = 0; i < tools_.Length; ++i)
        {
            if (tools_[i].name.StartsWith(tType))
            {
                resoult.Add(tools_[i] as Sprite);
            }
        }
        return resoult;
    }
    #endregion
}
