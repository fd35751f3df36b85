/*
 * Runs this level's dress-up sequence on a Spine character. On start it applies the shoes index
 * stored in DressData and hides the handkerchief and bow-tie slots. beganGame then plays an
 * opening dialog whose step callbacks choose animations and whose finish callback opens the tool
 * plate. Tools are looked up by name through L4MakeRyaUI.getTool. Their callbacks swap slot
 * textures or alphas and disable dragging, and tools 2 to 5 call finishTool. Tool 4 is enabled
 * once tool 3 completes, and tool 5 once tools 1 to 4 all report finished; finishing tool 5 hides
 * the tools and starts a second dialog whose end returns to the Map scene.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine;
using System;


/// <summary>
/// 8001（学校场景）关卡 >> 4001（大衣柜场景）关卡 >> 伦敦游戏
/// </summary>
public class L4MakeRyaContent : MonoBehaviour
{
    /// <summary>
    /// 大衣柜工具的父级
    /// </summary>
    public L4MakeRyaUI _UICanver;
    /// <summary>
    /// Main tool plate. ShowPlayUI pops it open, and enableTool5 hides it over 0.5s while the
    /// secondary plate is hidden at once.
    /// </summary>
    public ToolsPlate toolsPlate;
    public SecondTools secondTools;

    public Image _shineWhite;

    /// <summary>
    /// Spine character whose animation track 0 and slot alphas are driven by the dialog steps and
    /// the tool callbacks.
    /// </summary>
    public SkeletonAnimation _MainModel;
    /// <summary>
    /// Texture-swapping component taken from _MainModel in Start. The asynchronous texture-load
    /// callbacks use it, so it must be set before any of them runs.
    /// </summary>
    DressChangeSlotTexContral _mainModelChange;

    /// <summary>
    /// Handkerchief sprite that onTool4Finish fades in, then moves back to its stored position and
    /// shrinks into the pocket.
    /// </summary>
    public SpriteRenderer _hankerchief;
    /// <summary>
    /// Local position captured in onTool4Finish before the sprite is moved away, so the tween can
    /// bring it back.
    /// </summary>
    Vector3 _hankerchiefPos;
    /// <summary>
    /// Tie sprite faded in when tool 5 is hovered and faded out on step 1 of the second dialog.
    /// </summary>
    public SpriteRenderer _tieSpr;

    // Use this for initialization
    void Start()
    {
        // Fetched before the coroutine starts, because the shoe-texture callback in preHide needs
        // it.
        _mainModelChange = _MainModel.GetComponent<DressChangeSlotTexContral>();
        //设置装扮
        StartCoroutine(preHide());
    }

    /// <summary>
    /// Applies the saved outfit and hides the accessory slots that later steps reveal.
    /// </summary>
    IEnumerator preHide()
    {
        // Resumes at the end of the first frame, after every component's Start has run, before
        // touching the skeleton.
        yield return new WaitForEndOfFrame();
        // 255 is what getdata returns for a type it has no entry for. With DressData's defaults
        // the shoes index is 0, so shoes/0.png is loaded.
        int shoesIndex = DressData.Instance.getdata("shoes");
        if (shoesIndex != 255)
        {
            //更改鞋子贴图
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L2Shop/shoes/" + shoesIndex + ".png", (s) =>
            {
                // A null result leaves the current shoe texture in place.
                if (s != null)
                {
                    // The same texture goes onto both the "shoes" and "shoes2" slots.
                    _mainModelChange.changeSlotSkin("shoes", s as Texture2D);
                    _mainModelChange.changeSlotSkin("shoes2", s as Texture2D);
                }
            });
        }
        //隐藏手帕和领带
        _MainModel.skeleton.FindSlot("boy/handkerchief_u").a = 0;
        // Alpha 0 hides these slots. onTool4Finish restores the handkerchief, and step 1 of the
        // second dialog restores the bow tie.
        _MainModel.skeleton.FindSlot("boy/bow_tie2").a = 0;
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    public void beganGame()
    {
        // The coroutine is there only to add the short delay before the opening dialog.
        StartCoroutine(beganShow());
    }

    /// <summary>
    /// 游戏开始显示
    /// </summary>
    /// <returns></returns>
    IEnumerator beganShow()
    {
        // Waits 0.3s before the opening dialog config is shown. dialogFinish, dialogPlayCallB and
        // dialogStopCallB are passed as its finish, per-step and stop callbacks.
        yield return new WaitForSeconds(0.3f);
        //开场动画播放完成
        DialogPopManager.Show(GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_4_1", dialogFinish, dialogPlayCallB, dialogStopCallB);
    }

    /// <summary>
    /// 播放开场白回调
    /// </summary>
    /// <param name="step"></param>
    void dialogPlayCallB(int step)
    {
        // Tracks are cleared on every step, so a step without a case leaves the model with no
        // animation until the next one.
        _MainModel.state.ClearTracks();
        switch (step)
        {
            // Only step 1 of the opening dialog has its own one-shot animation.
            case 1:
                _MainModel.state.SetAnimation(0, "m4_1", false);
                break;
        }
    }

    /// <summary>
    /// 停止开场白回调
    /// </summary>
    /// <param name="step"></param>
    void dialogStopCallB(int step)
    {

    }

    /// <summary>
    /// 开场白完成
    /// </summary>
    void dialogFinish()
    {
        // When the dialog ends, the model switches to a looping standby animation before the tools
        // appear.
        _MainModel.state.ClearTracks();
        _MainModel.state.SetAnimation(0, "boy_standby1", true);
        ShowPlayUI();
    }

    /// <summary>
    /// 显示游戏工具
    /// </summary>
    void ShowPlayUI()
    {
        //打开菜单按钮
        UIButtonShow.ShowUIButton();
        //弹出工具面板
        toolsPlate.popTools();
        //工具4和5乱领带和爱心领带未显示
        setToolEnable("tool4", false);
        // Tools 4 and 5 start masked and undraggable. enableTool3 unlocks tool 4, and
        // checkTool1_4Finish unlocks tool 5.
        setToolEnable("tool5", false);
    }

    /// <summary>
    /// 设置工具可不可拖动
    /// </summary>
    /// <param name="toolname"></param>
    /// <param name="tActive"></param>
    void setToolEnable(string toolname, bool tActive = true)
    {
        // If no tool has this name, getTool returns null and the call does nothing.
        BaseTool tool = _UICanver.getTool(toolname);
        if (tool != null)
        {
            if (tActive)
            {
                // Enabling hides the tool's Mask child, turns dragging on and sets a click sound.
                tool.transform.Find("Mask").gameObject.SetActive(false);
                tool.GetComponent<UGUIDrag>().enabled = true;
                tool.clickToolSoundPath = GameData.Instance.projectPrivateSymbol + "/Tools/button36";
            }
            else
            {
                tool.transform.Find("Mask").gameObject.SetActive(true);
                tool.GetComponent<UGUIDrag>().enabled = false;
                // Disabling shows the Mask, turns dragging off and clears the click sound path.
                tool.clickToolSoundPath = string.Empty;
            }
        }
    }

    /// <summary>
    /// 单个完成 粒子效果
    /// </summary>
    /// <param name="pos"></param>
    protected void showToolParticles(Vector3 pos)
    {
        // Instantiates the star prefab under the root Canvas with worldPositionStays false, then
        // moves it to pos in world space.
        GameObject particles = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/1toolstarUI"));
        particles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        particles.transform.position = pos;
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
    }

    /// <summary>
    /// 工具1第一步完成
    /// </summary>
    /// <param name="tool1_2"></param>
    public void onTool1_2Began(CollisionTriggerTool tool1_2)
    {
        //第一步完成模特变大
        transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.35f).OnComplete(delegate ()
        {
            //移除指示器
            tool1_2.removeIndicators();
        });
        //第一步完成模特下移
        transform.DOLocalMoveY(-2.4f, 0.4f).OnComplete(delegate ()
        {
            //第二步开始
            tool1_2.removeIndicators();
            // The 0.35s scale tween removes the indicators first. The second step's indicators
            // appear only when the 0.4s downward move completes.
            tool1_2.showIndicators();
        });
    }

    /// <summary>
    /// 工具1第二步完成
    /// </summary>
    public void onTool1_2End()
    {
        //模特还原
        transform.DOScale(Vector3.one, 0.4f);
        // Scale and height return to 1 and y 0 over 0.4s. The Indicators singleton then clears the
        // indicators.
        transform.DOLocalMoveY(0f, 0.4f).OnComplete(delegate ()
        {
            Indicators.Instance.removeIndicators();
        });
    }

    /// <summary>
    /// 工具1吹头发
    /// </summary>
    /// <param name="tool"></param>
    public void onTool1DryerHair(T1DragCheck tool)
    {
        // The initial 255 is overwritten at once by the tool's CurrentChangeNum.
        int index = 255;
        index = tool.CurrentChangeNum;
        // CurrentChangeNum 1 loads hair/1.png into the hair slot, and 2 hides that slot with alpha
        // 0. Any other value only plays the particles.
        if (index == 1)
        {
            //更改头发贴图
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L4MakeRya/hair/" + index + ".png", (s) =>
            {
                if (s != null)
                {
                    _mainModelChange.changeSlotSkin("boy/乱头发1", s as Texture2D);
                }
            });
        }
        else if (index == 2)
        {
            //隐藏头发
            _MainModel.skeleton.FindSlot("boy/乱头发1").a = 0;
        }
        //显示粒子效果
        showToolParticles(tool.transform.position);
    }

    /// <summary>
    /// 工具1完成
    /// </summary>
    public void onTool1AllFinish()
    {
        // Restores the model's scale and position before tool 1 is closed off.
        onTool1_2End();
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_4/Awesome");
        // Tool 1's drag is disabled and the completion check runs 0.5s later, in enableTool1.
        StartCoroutine(enableTool1());
    }

    /// <summary>
    /// 工具1完成显示
    /// </summary>
    /// <returns></returns>
    IEnumerator enableTool1()
    {
        // Unlike enableTool2 to enableTool5, this does not call finishTool. checkTool1_4Finish
        // reads tool 1's own toolFinished flag.
        yield return new WaitForSeconds(0.5f);
        BaseTool tool1 = _UICanver.getTool("tool1");
        //工具1不可拖动复原
        tool1.transform.GetComponent<UGUIDrag>().enabled = false;
        //检测工具1234是否结束
        checkTool1_4Finish();
    }

    /// <summary>
    /// 工具2鼠标悬浮
    /// </summary>
    public void onTool2Hover()
    {
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_4/tie my shoes");
        // ShowMiniGame instantiates the shoe-tying pop-up. Its _CallBack receives true only if the
        // shoes were tied before it closed.
        GameObject _pop = ShoesMiniGame.ShowMiniGame();
        _pop.GetComponent<ShoesMiniGame>()._CallBack = onTool2Finish;
    }

    /// <summary>
    /// 工具2完成
    /// </summary>
    /// <param name="isdone"></param>
    public void onTool2Finish(bool isdone)
    {
        // On false (the pop-up was closed early), nothing changes and tool 2 stays unfinished, so
        // tool 5 stays locked.
        if (isdone)
        {
            //更换左边鞋子
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L4MakeRya/shoes/left.png", (s) =>
            {
                if (s != null)
                {
                    // The left and right shoe textures go onto trouser slots 6 and 7.
                    _mainModelChange.changeSlotSkin("boy/trousers/6", s as Texture2D);
                }
            });
            //更换右边鞋子
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D>(GameData.Instance.projectPrivateSymbol + "/L4MakeRya/shoes/right.png", (s) =>
            {
                if (s != null)
                {
                    _mainModelChange.changeSlotSkin("boy/trousers/7", s as Texture2D);
                }
            });
            // Tool 2 is finished only after a successful mini-game.
            StartCoroutine(enableTool2());
        }
    }

    /// <summary>
    /// 工具2显示
    /// </summary>
    /// <returns></returns>
    IEnumerator enableTool2()
    {
        // finishTool runs at the end of the frame. Dragging is turned off 0.5s later, then the
        // completion check runs.
        yield return new WaitForEndOfFrame();
        BaseTool tool2 = _UICanver.getTool("tool2");
        //完成该工具
        tool2.finishTool();
        yield return new WaitForSeconds(0.5f);
        //禁止拖动
        tool2.transform.GetComponent<UGUIDrag>().enabled = false;
        checkTool1_4Finish();
    }

    /// <summary>
    /// 工具3鼠标悬浮 >> 转身整理领带
    /// </summary>
    public void onTool3Hover()
    {
        // Tool 3 has no mini-game; hovering turns the model and completes the tool immediately.
        _MainModel.state.ClearTracks();
        //开始领带触碰 >> 模特转身
        _MainModel.state.SetAnimation(0, "boy_standby2", true);
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_4/fit perfectly on me");
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
        // Calls the finish path directly with true.
        onTool3Finish(true);
    }

    /// <summary>
    /// 工具3完成
    /// </summary>
    /// <param name="isfinish"></param>
    void onTool3Finish(bool isfinish)
    {
        if (isfinish)
        {
            // Starts the coroutine that finishes tool 3 and enables tool 4.
            StartCoroutine(enableTool3());
        }
    }

    /// <summary>
    /// 工具3显示 >> 转身整理领带
    /// </summary>
    /// <returns></returns>
    IEnumerator enableTool3()
    {
        yield return new WaitForEndOfFrame();
        // Same end-of-frame, finishTool, 0.5s, disable-drag pattern as tool 2.
        BaseTool tool3 = _UICanver.getTool("tool3");
        //完成该工具
        tool3.finishTool();
        yield return new WaitForSeconds(0.5f);
        //禁止拖动
        tool3.transform.GetComponent<UGUIDrag>().enabled = false;
        //工具4可拖动 乱领带
        setToolEnable("tool4", true);
        // Because tool 4 is enabled here, its availability depends on tool 3 having completed.
        checkTool1_4Finish();
    }

    /// <summary>
    /// Shows the pocket-square pop-up and wires onTool4Finish as its callback. enableTool4 is
    /// started right away, so tool 4 is marked finished whatever the pop-up's result.
    /// </summary>
    public void OnTool4Hover()
    {
        GameObject _pop = ChiefMiniGame.ShowMiniGame();
        _pop.GetComponent<ChiefMiniGame>()._CallBack = onTool4Finish;
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_4/fold the pocket square");
        StartCoroutine(enableTool4());
    }

    /// <summary>
    /// On success, the handkerchief fades in over 0.1s. It then moves back to its saved local
    /// position and shrinks to zero over 0.6s, after which the handkerchief slot is shown.
    /// </summary>
    public void onTool4Finish(bool isdone)
    {
        if (isdone)
        {
            // The local position is saved before the sprite is moved.
            _hankerchiefPos = _hankerchief.transform.localPosition;
            // Sets the world position, while the saved value and the later tween use local
            // coordinates.
            _hankerchief.transform.position = Vector3.one;
            _hankerchief.DOFade(1f, 0.1f).OnComplete(delegate
            {
                _hankerchief.transform.DOLocalMove(_hankerchiefPos, 0.6f);
                _hankerchief.transform.DOScale(Vector3.zero, 0.6f).OnComplete(delegate
                {
                    _MainModel.skeleton.FindSlot("boy/handkerchief_u").a = 1f;
                });
            });
            // Starts the tool 4 finish coroutine again after a successful mini-game.
            StartCoroutine(enableTool4());
        }
    }

    /// <summary>
    /// 工具4显示
    /// </summary>
    /// <returns></returns>
    IEnumerator enableTool4()
    {
        yield return new WaitForEndOfFrame();
        BaseTool tool4 = _UICanver.getTool("tool4");
        //完成该工具
        tool4.finishTool();
        yield return new WaitForSeconds(0.5f);
        //禁止拖动
        tool4.transform.GetComponent<UGUIDrag>().enabled = false;
        checkTool1_4Finish();
    }

    /// <summary>
    /// 工具5悬浮
    /// </summary>
    /// <param name="tool"></param>
    public void OnTool5Hover(L4DragTool tool)
    {
        // Tool 5 completes on hover: the tie sprite fades in and the finish coroutine starts.
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Level_4/Come on, Audrey");
        //领带星星效果
        _tieSpr.DOFade(1f, 0.2f);
        StartCoroutine(enableTool5());
    }

    /// <summary>
    /// 工具5显示
    /// </summary>
    /// <returns></returns>
    IEnumerator enableTool5()
    {
        // Finishes tool 5, disables its drag after 0.5s, then hides both plates and the menu
        // button.
        yield return new WaitForEndOfFrame();
        BaseTool tool5 = _UICanver.getTool("tool5");
        //完成该工具
        tool5.finishTool();
        yield return new WaitForSeconds(0.5f);
        //禁止拖动
        tool5.transform.GetComponent<UGUIDrag>().enabled = false;
        yield return new WaitForEndOfFrame();
        //工具隐藏
        toolsPlate.hideTools(0.5f);
        secondTools.hideTools(0f);
        //关闭菜单按钮
        UIButtonShow.HideUIButton();
        // Waits 2s after the tools are hidden before the closing dialog starts.
        yield return new WaitForSeconds(2f);
        //开始交流环节
        dialogs();
    }

    /// <summary>
    /// 检测工具1-4是否完成
    /// </summary>
    void checkTool1_4Finish()
    {
        //检测是否完成
        bool isFinish = true;
        // Checks tools named "tool1" to "tool4". Any unfinished tool clears the flag, so with
        // tools 1 to 3 done and tool 4 not, tool 5 stays locked.
        for (int i = 1; i < 5; i++)
        {
            BaseTool tool = _UICanver.getTool("tool" + i);
            if (!tool.toolFinished)
            {
                isFinish = false;
            }
        }
        //如果完成
        if (isFinish)
        {
            //工具5可拖动 爱心领带
            setToolEnable("tool5", true);
        }
    }

    /// <summary>
    /// 开始交流环节
    /// </summary>
    void dialogs()
    {
        // Second dialog, with its own finish, step and stop callbacks.
        DialogPopManager.Show(GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_4_2", dialogFinish1, dialogPlayCallB1, dialogStopCallB1);
    }

    /// <summary>
    /// 播放交流环节回调
    /// </summary>
    /// <param name="step"></param>
    void dialogPlayCallB1(int step)
    {
        // Step n from 2 to 12 plays the one-shot animation "m4_" followed by n+1. For example,
        // step 2 plays m4_3 and step 12 plays m4_13.
        _MainModel.state.ClearTracks();
        switch (step)
        {
            // Step 1 also slides the model to local x 1 over 0.68s, shows the bow-tie slot and
            // fades the tie sprite out.
            case 1:
                _MainModel.state.SetAnimation(0, "m4_2", false);
                _MainModel.transform.DOLocalMoveX(1f, 0.68f);
                //领带显示
                _MainModel.skeleton.FindSlot("boy/bow_tie2").a = 1f;
                _tieSpr.DOFade(0f, 0.1f);
                break;
            case 2:
                _MainModel.state.SetAnimation(0, "m4_3", false);
                // The music changes 1s into step 2. Invoke finds ChangeBgm by its name as a
                // string, so renaming the method stops this call.
                Invoke("ChangeBgm", 1f);
                break;
            case 3:
                _MainModel.state.SetAnimation(0, "m4_4", false);
                break;
            case 4:
                _MainModel.state.SetAnimation(0, "m4_5", false);
                break;
            case 5:
                _MainModel.state.SetAnimation(0, "m4_6", false);
                break;
            case 6:
                _MainModel.state.SetAnimation(0, "m4_7", false);
                break;
            case 7:
                _MainModel.state.SetAnimation(0, "m4_8", false);
                break;
            case 8:
                _MainModel.state.SetAnimation(0, "m4_9", false);
                break;
            case 9:
                _MainModel.state.SetAnimation(0, "m4_10", false);
                break;
            case 10:
                _MainModel.state.SetAnimation(0, "m4_11", false);
                break;
            case 11:
                _MainModel.state.SetAnimation(0, "m4_12", false);
                break;
            case 12:
                _MainModel.state.SetAnimation(0, "m4_13", false);
                break;
        }
    }
    /// <summary>
    /// Called only through the Invoke in dialog step 2.
    /// </summary>
    void ChangeBgm()
    {
        AudioManager.Instance.PlayBgMusic(GameData.Instance.projectPrivateSymbol + "/BGM/lv4_1");
    }
    /// <summary>
    /// 停止交流环节回调
    /// </summary>
    /// <param name="step"></param>
    void dialogStopCallB1(int step)
    {
    }

    /// <summary>
    /// 交流环节完成
    /// </summary>
    void dialogFinish1()
    {
        //关卡完成
        LevelAllFinish();
    }

    /// <summary>
    /// 关卡完成
    /// </summary>
    void LevelAllFinish()
    {
        // The level-end work is delayed in a coroutine.
        StartCoroutine(levelFinish());
    }

    /// <summary>
    /// 关卡完成显示
    /// </summary>
    /// <returns></returns>
    IEnumerator levelFinish()
    {
        // After 1.6s, unloads the "L4Dinner" atlas, which is the same atlas get2ndToolsSprite
        // reads from.
        yield return new WaitForSeconds(1.6f);
        //卸载关卡内的所有图片资源
        AtlasResourceManager.Instance.unloadAtlasResources("L4Dinner");
        //关卡完成粒子效果
        showParticlesLevel(_UICanver.transform.position);
        //角色位置变化
        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);
        //关卡完成回到地图
        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f);
        // The scene change to Map is given 1.9s, and the level-finish sound plays straight away.
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/levelFinish");
    }

    /// <summary>
    /// 关卡完成 粒子效果
    /// </summary>
    /// <param name="pos">粒子挂载的父物体坐标</param>
    protected void showParticlesLevel(Vector3 pos)
    {
        // The finish-particles prefab is parented to the root Canvas with its local transform
        // kept.
        GameObject particles = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_finishlevel"));
        particles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
    }

    /// <summary>
    /// 工具二级菜单按钮精灵
    /// </summary>
    /// <param name="tType"></param>
    /// <returns></returns>
    public List<Sprite> get2ndToolsSprite(string tType)
    {
        // Returns every atlas object whose name starts with tType, in atlas order. For example,
        // "tie" matches "tie1" and "tie_b". A matching object that is not a Sprite is added as
        // null.
        UnityEngine.Object[] spriteList = AtlasResourceManager.Instance.getAtlasResource("L4Dinner");
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < spriteList.Length; i++)
        {
            if (spriteList[i].name.StartsWith(tType))
            {
                list.Add(spriteList[i] as Sprite);
            }
        }
        return list;
    }
}
