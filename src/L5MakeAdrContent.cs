/*
 * Runs one level from start to finish. The player taps a ringing desk phone, a scripted dialog
 * plays, and then a half-body model slides in for a tool-based makeover. After that comes a car
 * scene with a second dialog and a return to the map. Tools open up in a fixed order: finishing
 * tool1 enables tool2, the face-mask step after tool2 enables tool3 and tool4, finishing both of
 * those enables tool5, and finishing tool5 runs the end check over tools 1 to 5. Picks made in the
 * second-level panels are saved in DressData under "MakeUp" and "HairSytle". They are applied to
 * the half model at once and read back later to dress the full model behind a fading cover.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using Spine.Unity;
using Bones2D;

public class L5MakeAdrContent : MonoBehaviour {

    public L5MakeAdrUI _UICanver;
    public ToolsPlate toolsPlate;
    public SecondTools secondTools;
    /// <summary>
    /// One highlight object shared by all panel items. It is created on the first pick and moved
    /// under each later picked item, so there is never more than one border.
    /// </summary>
    GameObject selectionBorder;
    /// <summary>
    /// Hint finger used by both the phone step and the face-mask step. It is only created while
    /// null, and the matching touch handler destroys it and sets it back to null, so at most one
    /// exists.
    /// </summary>
    FingerTips m_fingerTips;

    public Armature _AdrMainModel;
    public Armature _HalfAdrMainModel;

    public Transform _deskPhone;
    /// <summary>
    /// Handle returned by PlayMusic for the looping ring, kept so the tap handler can stop exactly
    /// that sound.
    /// </summary>
    string _phoneShakeAudio;
    public SpriteRenderer _shoesLeftSpr;
    public SpriteRenderer _shoesRightSpr;
    Vector3 _skePath;

    /// <summary>
    /// Set on each accepted panel pick and cleared 0.3 s later by resetChanging, so any pick that
    /// arrives inside that window is ignored.
    /// </summary>
    private bool _ischanging = false;

    bool _play2ndtoolvo = false;
    /// <summary>
    /// onToolsHover sets one of these two fields, depending on whether the hovered tool has a
    /// DragHoverTool component. OnSelectPaster reads that field and then clears both.
    /// </summary>
    DragHoverTool _hoverDragtool;
    MakePaintOnTool _hoverMaketool;
    public SpriteTouch _faceMaskSpr;

    public RenderTexturePainter _makeupPaint;
    public RenderTexturePainter _eyeClosePaint;

    /// <summary>
    /// Makes the makeup voice line play only on the first makeup pick of the level.
    /// </summary>
    bool _isplayedtool3;
    public SpriteRenderer _hairBackspr;
    public Material _spritedefaultMat;

    public Image _shineCover;
    public SpriteRenderer _mainMakeupSpr;
    public SpriteRenderer _mainEyeshadowSpr;

    public SpriteRenderer _mainHairBackSpr;

    public SkeletonAnimation _ryaModel;
    public Transform _AdrCarPath;

    public GameObject _carbgspr;
    public GameObject _carspr;

    /// <summary>
    /// Moves the half model's parent 10 units along local x so that pathHalfIn can later tween it
    /// back to x = 0.
    /// </summary>
    void Start ()
    {
        StartCoroutine (preHide ());
        _AdrMainModel.animator.Play ("standby2_hairnoshoes");

        _HalfAdrMainModel.transform.parent.localPosition += new Vector3 (10, 0, 0);
    }

    IEnumerator preHide ()
    {
        // Waits for the end of the first frame before reading the saved shoes index. A stored
        // value of 255 skips the load and leaves the current shoe sprites in place.
        yield return new WaitForEndOfFrame ();

        int shoesIndex = DressData.Instance.getdata ("shoes");
        if (shoesIndex != 255) {
            ResourcesLoader.Instance.loadStreamingAssets<Sprite> (GameData.Instance.projectPrivateSymbol + "/L2Shop/shoes/" + shoesIndex + ".png", (Object obj) => {		
                if (obj != null) {
                    _shoesLeftSpr.sprite = obj as Sprite;
                    _shoesRightSpr.sprite = obj as Sprite;
                }
            });
        }
    }

    /// <summary>
    /// Entry point, called from L5PageManager once the scene lock callback fires; the phone starts
    /// ringing 0.3 s later.
    /// </summary>
    public void beganGame ()
    {
        StartCoroutine (beganShow ());
    }

    IEnumerator beganShow ()
    {
        yield return new WaitForSeconds (0.3f);
        showPhoneShake ();
    }

    /// <summary>
    /// Turns on the phone's touch, its shake animation and a looping ring. The hint finger sits 0.5
    /// units right of and 0.45 units below the phone, at 0.8 scale.
    /// </summary>
    private void showPhoneShake ()
    {
        _deskPhone.GetComponent<SpriteTouch> ().enabled = true;
        _deskPhone.GetComponent<Animator> ().Play ("phoneShake");
        _phoneShakeAudio = AudioManager.Instance.PlayMusic (GameData.Instance.projectPrivateSymbol + "/UI/phoneshake", 1f, true, false, true);

        if (m_fingerTips == null) {
            m_fingerTips = FingerTips.Create ();
            m_fingerTips.showScale (_deskPhone.transform.position + new Vector3 (0.5f, -0.45f, 0) , new Vector3 (0.8f, 0.8f, 0.8f), Vector3.one, 0.5f, -1);
        }
    }

    /// <summary>
    /// Tap handler for the phone. It removes the hint, blocks further taps, stops the ring and the
    /// animator, and slides the phone 0.5 units down and left over 0.8 s. Only when that tween
    /// completes is the phone hidden and the first dialog scheduled.
    /// </summary>
    public void onDeskPhoneTouch ()
    {
        if (m_fingerTips != null) {
            Destroy (m_fingerTips.gameObject);
            m_fingerTips = null;
        }

        _deskPhone.GetComponent<SpriteTouch> ().enabled = false;

        if (m_fingerTips != null) {
            Destroy (m_fingerTips.gameObject);
            m_fingerTips = null;
        }

        if (_phoneShakeAudio != null) {
            AudioManager.Instance.StopMusicByGUID (_phoneShakeAudio);
        }
        // Stops the shake animation before DOTween moves the phone's local position.
        _deskPhone.GetComponent<Animator> ().enabled = false;

        _deskPhone.DOLocalMove (_deskPhone.localPosition - new Vector3 (0.5f, 0.5f, 0), 0.8f).OnComplete (() => {
            _deskPhone.gameObject.SetActive (false);
            _AdrMainModel.animator.Play ("m5_1");
            StartCoroutine (playDialog ());
        });
    }

    private IEnumerator playDialog ()
    {
        yield return new WaitForSeconds (0.5f);
        DialogPopManager.Show (GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_5_1", dialogFinish, dialogPlayCallB, dialogStopCallB);
    }

    /// <summary>
    /// Steps 2, 4 and 5 switch the full model's animation; any other step number leaves the
    /// animation as it is.
    /// </summary>
    private void dialogPlayCallB (int step)
    {
        switch (step) {
        case 1:
            break;
        case 2:
            _AdrMainModel.animator.Play ("m5_2");
            break;
        case 3:
            break;
        case 4:
            _AdrMainModel.animator.Play ("m5_4");
            break;
        case 5:
            _AdrMainModel.animator.Play ("m5_5");
            break;
       
        default:
            break;
        }
    }

    private void dialogStopCallB (int step)
    {
     
    }

    /// <summary>
    /// Returns the full model to its idle pose and starts swapping it for the half model.
    /// </summary>
    private void dialogFinish ()
    {
        _AdrMainModel.animator.Play ("standby2_hairnoshoes");
        pathshowHalf ();
    }

    /// <summary>
    /// After a 0.45 s delay the full model's parent tweens to local x 10 over 0.5 s. Only then does
    /// pathHalfIn bring the half model's parent to x 0 with the same delay and duration, so the two
    /// models swap one after the other over about 1.9 s.
    /// </summary>
    private void pathshowHalf ()
    {
        _skePath = _AdrMainModel.transform.parent.localPosition;
        _AdrMainModel.transform.parent.DOLocalMoveX (10, 0.5f).SetDelay (0.45f).OnComplete (() => {
            pathHalfIn ();
        });
    }

    private void pathHalfIn ()
    {
        _HalfAdrMainModel.transform.parent.DOLocalMoveX (0, 0.5f).SetDelay (0.45f).OnComplete (showPlayUI);
    }

    /// <summary>
    /// Opens the tool plate with only tool1 usable. Tools 2 to 5 start masked, with drag and click
    /// sound turned off, until earlier steps enable them.
    /// </summary>
    private void showPlayUI ()
    {
        UIButtonShow.ShowUIButton ();
        toolsPlate.popTools ();
        _HalfAdrMainModel.animator.Play ("m7_M5游戏standby");
        setToolEnable ("tool2", false);
        setToolEnable ("tool3", false);
        setToolEnable ("tool4", false);
        setToolEnable ("tool5", false);
       
    }


    IEnumerator reset2ndToolVo ()
    {
        yield return new WaitForSeconds (3.6f);
        _play2ndtoolvo = false;
    }

    IEnumerator resetChanging ()
    {
        yield return new WaitForSeconds (0.3f);
        _ischanging = false;
    }

    /// <summary>
    /// Hides the main plate and builds the second-level panel for the hovered tool. The prefab path
    /// and icon prefix come from the drag or paint tool's own fields. The n-th CollisionClickTool
    /// child gets the n-th atlas sprite whose name starts with that prefix, plus the hovered tool's
    /// collider container.
    /// </summary>
    public void onToolsHover (BaseTool toolbase)
    {
        toolsPlate.hideTools (0f);
        // A tool with a DragHoverTool component counts as a drag tool; any other tool is cast to
        // MakePaintOnTool.
        if (toolbase.GetComponent<DragHoverTool> () != null) {
            _hoverDragtool = toolbase as DragHoverTool;
       
        } else {
            _hoverMaketool = toolbase as MakePaintOnTool;
        }

     
        Transform secondToolsTransform;
        if(_hoverDragtool!=null)
            secondToolsTransform = secondTools.loadSecondTools (GameData.Instance.projectPrivateSymbol + _hoverDragtool.get2ndProfab);
        else
            secondToolsTransform = secondTools.loadSecondTools (GameData.Instance.projectPrivateSymbol + _hoverMaketool._2ndProfabname);

        ToolsImageLoader toolsImageLoader = secondToolsTransform.GetComponent<ToolsImageLoader> ();
        // The panel's OnSelectItem event goes to OnSelectPaster, which closes the panel and
        // finishes the tool.
        toolsImageLoader.OnSelectItem += OnSelectPaster;

        string iconName;
        if (_hoverDragtool)
            iconName = _hoverDragtool.get2ndIconName;
        else
            iconName = _hoverMaketool._2ndtoolname;

        List<Sprite> sprites = get2ndToolsSprite (iconName);

        CollisionClickTool[] collisionClickTools = secondToolsTransform.GetComponentsInChildren<CollisionClickTool> ();
        for (int i = 0; i < collisionClickTools.Length; i++) {
            CollisionClickTool tool_ = collisionClickTools [i];
            // Sprites and children are paired by position, so the prefix must match at least as
            // many atlas sprites as there are children, in the wanted order.
            tool_.tool_default_Image.sprite = sprites [i];

            tool_.name = iconName + i;
            if (_hoverDragtool) {
                tool_.collidersContainer = _hoverDragtool.collidersContainer;
            } else {
                tool_.collidersContainer = _hoverMaketool.colliders;
            }

        
            tool_.updateContainer ();
            // toolIndex is 1-based and becomes the PNG number when a makeup or hair item is
            // picked: the first child (i = 0) loads "1.png".
            tool_.toolIndex = i + 1;

            tool_.OnPastered += onToolsPastered;

            // Odd positions (i = 1, 3, 5, that is items 2, 4, 6) are passed to lockTool. For
            // prefix "makeup", the item at i = 1 is named "makeup1" and gets id
            // "level5_2nd_makeup1". It is only locked if UnlockManager reports it as locked.
            if (i % 2 == 1) {
                string lockId = _UICanver.get2ndToolLockId (tool_);
                _UICanver.lockTool (tool_, lockId, StoreManager.MiniStoreType.DECORATION);
            }
        }
        secondTools.popTools ();
    }

    /// <summary>
    /// Runs when a panel item is applied. It places the border 15 units below the picked item and
    /// shows the panel's select control. It then stores and applies makeup or hairstyle by the
    /// item's toolIndex, chosen by the toolName prefix; any other prefix only moves the border.
    /// </summary>
    public void onToolsPastered (CollisionClickTool tool, Collider2D col)
    {
        if (!_ischanging) {
            _ischanging = true;
            if (selectionBorder) {
                selectionBorder.transform.SetParent (tool.transform);
                selectionBorder.transform.localScale = new Vector3 (1, 1, 1);
                selectionBorder.transform.localPosition = new Vector3 (0, -15, 0);
            } else {
                // On the first pick, loads the border sprite from Resources and creates the border
                // as a UI Image.
                Sprite image = Resources.Load (GameData.Instance.projectPrivateSymbol + "/border_", typeof(Sprite)) as Sprite;
                selectionBorder = new GameObject ("border_");
                selectionBorder.AddComponent<Image> ().sprite = image;
                selectionBorder.transform.SetParent (tool.transform);
                selectionBorder.transform.localScale = new Vector3 (1, 1, 1);
                selectionBorder.transform.localPosition = new Vector3 (0, -15, 0);
            }
       
            ToolsImageLoader toolsImageLoader = secondTools.GetComponentInChildren<ToolsImageLoader> ();
            if(toolsImageLoader!=null)   
                toolsImageLoader.showSelectBtn ();
          
            string tName = tool.toolName;
            if (tName.StartsWith ("makeup")) {
                updataMakeUp (tool.toolIndex);

            } else if (tName.StartsWith ("hairstyle")) {
                updatakHairStyle (tool.toolIndex);
            } 
            StartCoroutine (resetChanging ());
        }
    }

    /// <summary>
    /// Closes the panel and reopens the main plate. A drag tool gets every collider in its
    /// container re-enabled, and a paint tool has its checkers reset. The tool name is read before
    /// both hover fields are cleared, because the finish happens 1.1 s later and has to look the
    /// tool up by that name.
    /// </summary>
    void OnSelectPaster ()
    {
        secondTools.hideTools (0f);

        string toolName;
        if (_hoverDragtool) {
            Collider2D[] cols = _hoverDragtool.collidersContainer.GetComponentsInChildren<Collider2D> ();
            foreach (Collider2D col in cols) {
                col.enabled = true;
            }
            toolName = _hoverDragtool.toolName;

        } else {
            _hoverMaketool._checkers.Reset ();
            toolName = _hoverMaketool.toolName;
        }
        toolsPlate.popTools ();
        StartCoroutine (delayFinish (toolName, 1.1f));


        _hoverDragtool = null;
        _hoverMaketool = null;
    }

    /// <summary>
    /// Finishes the tool found by name after the delay. One frame later it checks whether tool3 and
    /// tool4 are both done, so whichever of them closes second enables tool5.
    /// </summary>
    private IEnumerator delayFinish (string toolName, float delay)
    {
        yield return new WaitForSeconds (delay);
        BaseTool tool = _UICanver.getTool (toolName);
        if (tool != null) {
            tool.finishTool ();
        }
        yield return new WaitForEndOfFrame ();
        checkTool3_4Finish ();
    }

    /// <summary>
    /// Spawns the star particle prefab under the root Canvas at the given world position and plays
    /// the shine sound.
    /// </summary>
    protected void showToolParticles (Vector3 pos)
    {      
        GameObject go = (GameObject) Instantiate (Resources.Load (GameData.Instance.projectPrivateSymbol + "/1toolstar"));
        go.transform.SetParent (GameObject.Find ("/Canvas").transform, false);
        go.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/UI/shiny", 1f, 0f, true);
    }

    /// <summary>
    /// Enabling hides the tool's "Mask" child, turns on its UGUIDrag and sets its click sound;
    /// disabling shows the mask, turns drag off and blanks the sound. A name that getTool does not
    /// find is ignored.
    /// </summary>
    void setToolEnable (string toolname, bool tActive = true)
    {
        BaseTool tool = _UICanver.getTool (toolname);
        if (tool != null) {
            if (tActive) {
                tool.transform.Find ("Mask").gameObject.SetActive (false);
                tool.transform.GetComponent<UGUIDrag> ().enabled = true;
                tool.clickToolSoundPath= GameData.Instance.projectPrivateSymbol + "/Tools/button36";

            } else {
                tool.transform.Find ("Mask").gameObject.SetActive (true);
                tool.transform.GetComponent<UGUIDrag> ().enabled = false;
                tool.clickToolSoundPath = string.Empty;
            }
        }
       
    }

    #region tool1code

    /// <summary>
    /// Both began and end keep the half model in the eye-closed standby; only ontool1AllFinish
    /// brings back the normal standby.
    /// </summary>
    public void ontool1Began ()
    {
        _HalfAdrMainModel.animator.Play ("m7_M5游戏standbyEyeC");
    }

    public void ontool1End ()
    {
        _HalfAdrMainModel.animator.Play ("m7_M5游戏standbyEyeC");
    }

    public void ontool1AllFinish ()
    {
        _HalfAdrMainModel.animator.Play ("m7_M5游戏standby");
        StartCoroutine (enableTool1 ());
    }

    /// <summary>
    /// Turns off tool1's drag after 0.5 s, then waits one more frame before enabling tool2.
    /// </summary>
    IEnumerator enableTool1 ()
    {
        yield return new WaitForSeconds (0.5f);

        BaseTool tool1 = _UICanver.getTool ("tool1");
        tool1.transform.GetComponent<UGUIDrag> ().enabled = false;

        yield return new WaitForEndOfFrame ();
        setToolEnable ("tool2", true);
    }

    #endregion
    #region tool2code

    /// <summary>
    /// Starts the MaskUpdate found on a child and hides the plate after 0.5 s. After a further 7.5
    /// s (8 s from the hover) the face mask becomes touchable and a hint finger appears next to it.
    /// </summary>
    public void onTool2Hover ()
    {
        GetComponentInChildren<MaskUpdate> ().StartUpdate();
        StartCoroutine (starDely5Sec ());
    }

    IEnumerator starDely5Sec ()
    {
        yield return new WaitForSeconds (0.5f);
        toolsPlate.hideTools (0.1f);

        yield return new WaitForSeconds (7.5f);

        _faceMaskSpr.enabled = true;

        if (m_fingerTips == null) {
            m_fingerTips = FingerTips.Create ();
            m_fingerTips.showScale (_faceMaskSpr.transform.position + new Vector3 (0.5f, -0.45f, 0) , new Vector3 (0.8f, 0.8f, 0.8f), Vector3.one, 0.5f, -1);
        }
    }

    /// <summary>
    /// Slides the tapped mask to local x 10 over 0.6 s. When the slide completes, the plate
    /// reopens, particles appear at the world origin and tool2 is finished.
    /// </summary>
    public void onMaskTouch ()
    {
        if (m_fingerTips != null) {
            Destroy (m_fingerTips.gameObject);
            m_fingerTips = null;
        }
        _faceMaskSpr.enabled = false;
        _faceMaskSpr.transform.DOLocalMoveX (10, 0.6f).OnComplete (() => {
            toolsPlate.popTools ();
            showToolParticles (Vector3.zero);
            StartCoroutine (enableTool2 ());
        });
    }

    /// <summary>
    /// Destroys the mask one frame later and finishes tool2. After 0.5 s tool2's drag is turned
    /// off, and tool3 and tool4 become usable together.
    /// </summary>
    IEnumerator enableTool2 ()
    {
        yield return new WaitForEndOfFrame ();
        Destroy (_faceMaskSpr.gameObject);
        BaseTool tool2 = _UICanver.getTool ("tool2");
        tool2.finishTool ();
        yield return new WaitForSeconds (0.5f);
        tool2.transform.GetComponent<UGUIDrag> ().enabled = false;
        setToolEnable ("tool3", true);
        setToolEnable ("tool4", true);
    }

    #endregion
    #region tool3-4code

    /// <summary>
    /// Loops over i = 3 and 4 only. tool5 is enabled just when both of those report toolFinished.
    /// </summary>
    private void checkTool3_4Finish ()
    {
        bool isFinish = true;
        for (int i = 3; i < 5; i++) {
            BaseTool tool = _UICanver.getTool ("tool" + i);
            if (!tool.toolFinished) {
                isFinish = false;
            }
        }
        if (isFinish) {
            setToolEnable ("tool5", true);
        }
    }

    /// <summary>
    /// Saves the index under "MakeUp" and loads the half-size makeup and closed-eye textures with
    /// that number into the two painters, each shown fully drawn. The loads finish in callbacks,
    /// and a null result leaves the painter's previous texture.
    /// </summary>
    private void updataMakeUp (int indextemp)
    {
        DressData.Instance.setData ("MakeUp", indextemp);
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D> (GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/makeupHalf/" + indextemp + ".png", (Object obj) => {		
            if (obj != null) {
                _makeupPaint.sourceTexture = obj as Texture2D;
                _makeupPaint.ShowScribbleComplete();
            }
        });
        ResourcesLoader.Instance.loadStreamingAssets<Texture2D> (GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/close_eyeHalf/" + indextemp + ".png", (Object obj) => {		
            if (obj != null) {
                _eyeClosePaint.sourceTexture = obj as Texture2D;
                _eyeClosePaint.ShowScribbleComplete();
            }
        });
        if (!_isplayedtool3) {
            _isplayedtool3 = true;
            AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Level_5/love bright pops of color", 1f, 0f, true);
        }
       
    }

    /// <summary>
    /// Saves the index under "HairSytle", the same key setMainModelHair reads. The "_2" PNG becomes
    /// the back-hair sprite, and the "_1" PNG replaces the half model's "hair0_1" mesh texture.
    /// </summary>
    private void updatakHairStyle (int indext)
    {
        DressData.Instance.setData ("HairSytle", indext);

        ResourcesLoader.Instance.loadStreamingAssets<Sprite> (GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/hairstyleHalf/hair" + indext + "_2.png", (Object obj) => {		
            if (obj != null) {
                _hairBackspr.sprite = obj as Sprite;
            }
        });

        ResourcesLoader.Instance.loadStreamingAssets<Texture2D> (GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/hairstyleHalf/hair" + indext + "_1.png", (Object obj) => {		
            if (obj != null) {
                _HalfAdrMainModel.ChangeSpriteMesh ("hair0_1", obj as Texture2D, _spritedefaultMat, true);
            }
        });
    }

    #endregion

    #region tool5code

    /// <summary>
    /// Plays the voice line and finishes tool5 one frame later. After 0.8 s its drag is turned off
    /// and the end-of-level check runs.
    /// </summary>
    public void onTool5Hover ()
    {
        AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Level_5/gonna be crazy", 1f, 0f, true);
        StartCoroutine (tool5FinishEnable ());
    }

    IEnumerator tool5FinishEnable ()
    {
        yield return new WaitForEndOfFrame ();
        BaseTool tool5 = _UICanver.getTool ("tool5");
        tool5.finishTool ();
        yield return new WaitForSeconds (0.8f);
        tool5.transform.GetComponent<UGUIDrag> ().enabled = false;
        checkToolFinish ();
    }


    #endregion

    #region LevelFinishCode

    /// <summary>
    /// Requires tools 1 to 5 to all report toolFinished. Then it hides both plates and the UI
    /// buttons and starts the shine transition.
    /// </summary>
    void checkToolFinish ()
    {
        bool isFinish = true;
        for (int i = 1; i < 6; i++) {
            BaseTool tool = _UICanver.getTool ("tool" + i);
            if (!tool.toolFinished) {
                isFinish = false;
            }
        }
        if (isFinish) {
            toolsPlate.hideTools (0.3f);
            secondTools.hideTools (0f);
            UIButtonShow.HideUIButton ();
            StartCoroutine (shineCover ());
        }
    }

    /// <summary>
    /// The cover starts fading in after 1.5 s, over 0.6 s. While it fades, the full model is
    /// dressed from DressData: makeup at 0.1 s and hair one frame after that. mainModelIn runs only
    /// once the fade completes, so the model swap happens behind the fully faded-in cover.
    /// </summary>
    IEnumerator shineCover ()
    {
        yield return new WaitForSeconds (1.5f);
        _shineCover.gameObject.SetActive (true);
        _shineCover.DOFade (1f, 0.6f).OnComplete (() => {
            mainModelIn ();
        });

        yield return new WaitForSeconds (0.1f);
        setMainModelMake ();

        yield return new WaitForEndOfFrame();
        setMainModelHair ();
    }

    /// <summary>
    /// The same stored index picks the full-size makeup and closed-eye sprites; a value of 255
    /// skips both loads.
    /// </summary>
    private void setMainModelMake ()
    {
        int indext = DressData.Instance.getdata ("MakeUp");
        if (indext != 255) {
            ResourcesLoader.Instance.loadStreamingAssets<Sprite> (GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/makeup/" + indext + ".png", (Object obj) => {		
                if (obj != null) {
                    _mainMakeupSpr.sprite = obj as Sprite;
                }
            });
            ResourcesLoader.Instance.loadStreamingAssets<Sprite> (GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/close_eye/" + indext + ".png", (Object obj) => {		
                if (obj != null) {
                    _mainEyeshadowSpr.sprite = obj as Sprite;
                }
            });
        }
    }

    /// <summary>
    /// The full model's "_2" hair PNG goes to the back-hair sprite and the "_1" PNG goes to its
    /// "hair_up_1" mesh; a value of 255 skips both.
    /// </summary>
    private void setMainModelHair ()
    {
        int indext = DressData.Instance.getdata ("HairSytle");
        if (indext != 255) {
            ResourcesLoader.Instance.loadStreamingAssets<Sprite> (GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/hairstyle/hair" + indext + "_2.png", (Object obj) => {		
                if (obj != null) {
                    _mainHairBackSpr.sprite = obj as Sprite;
                }
            });
            ResourcesLoader.Instance.loadStreamingAssets<Texture2D> (GameData.Instance.projectPrivateSymbol + "/L5MakeAdr/hairstyle/hair" + indext + "_1.png", (Object obj) => {		
                if (obj != null) {
                    _AdrMainModel.ChangeSpriteMesh ("hair_up_1", obj as Texture2D, _spritedefaultMat, true);
                }
            });
        }
    }

    /// <summary>
    /// Destroys the half model, moves _ryaModel's parent to x 0 and places the full model at the
    /// origin of the car path. The cover fades out after a 0.6 s delay, over 0.4 s, and only after
    /// that does the car dialog start.
    /// </summary>
    void mainModelIn ()
    {
        Destroy (_HalfAdrMainModel.gameObject);
        _ryaModel.transform.parent.DOLocalMoveX(0,0.1f);
        _AdrMainModel.transform.SetParent (_AdrCarPath);
        _AdrMainModel.transform.localPosition = Vector3.zero;
        _shineCover.DOFade (0f, 0.4f).SetDelay (0.6f).OnComplete (() => {
            _shineCover.gameObject.SetActive (false);
            startCarDialog ();
        });
        _ryaModel.state.SetAnimation (0, "standby", true);
        changeCarBg ();
    }

    void changeCarBg ()
    {
        _carbgspr.SetActive (true);
        _carspr.SetActive (true);
    }

    void startCarDialog ()
    {
        DialogPopManager.Show (GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_5_2", dialogFinish1, dialogPlayCallB1, dialogStopCallB1);
    }

    /// <summary>
    /// Step 1 clears the Spine tracks and plays "lv5-1" once, without looping; step 2 switches the
    /// full model's animation.
    /// </summary>
    private void dialogPlayCallB1 (int step)
    {
        switch (step) {
        case 1:
                _ryaModel.state.ClearTracks ();
                _ryaModel.state.SetAnimation (0, "lv5-1", false);
            break;
        case 2:
            _AdrMainModel.animator.Play ("m5_5");
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Plays the horn sound when step 4 stops; other steps do nothing here.
    /// </summary>
    private void dialogStopCallB1 (int step)
    {
        switch (step) {
        case 4:
                AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/UI/honk", 1f, 0f, true);
            break;
            
        default:
            break;
        }
    }

    private void dialogFinish1 ()
    {
        _AdrMainModel.animator.Play ("standby2_hairnoshoes");
        LevelAllFinish ();
    }

    void LevelAllFinish ()
    {
        StartCoroutine (levelFinish ());
    }

    /// <summary>
    /// Waits 1.6 s after the car dialog, then unloads the "L5MakeAdr" atlas, records the character
    /// position for the current level and asks for the Map scene. Because the atlas is gone,
    /// get2ndToolsSprite cannot build panels after this point.
    /// </summary>
    private IEnumerator levelFinish ()
    {
        yield return new WaitForSeconds (1.6f);

        AtlasResourceManager.Instance.unloadAtlasResources("L5MakeAdr");
        GameData.Instance.setCharacterPosition (GameData.Instance.CurrentLevelId);    
        MySceneManager.Instance.replaceSceneNoAds ("Map", true, 1.9f);

        showParticlesLevel (_UICanver.transform.position);

        AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/UI/levelFinish", 1f, 0f, true);

    }

    /// <summary>
    /// The prefab is parented to the root Canvas with worldPositionStays false, so it keeps its
    /// prefab-local placement.
    /// </summary>
    protected void showParticlesLevel (Vector3 pos)
    {      
        GameObject go = (GameObject) Instantiate (Resources.Load (GameData.Instance.projectPrivateSymbol + "/particles_finishlevel"));
        go.transform.SetParent (GameObject.Find ("/Canvas").transform, false);
    }

    #endregion

    /// <summary>
    /// Returns the "L5MakeAdr" atlas objects whose names start with tType, in atlas order. For
    /// example, "makeup" matches both "makeup0" and "makeup_a". Matches that are not Sprites become
    /// null entries because of the as cast.
    /// </summary>
    public List<Sprite> get2ndToolsSprite (string tType)
    {

        Object[] allSprites = AtlasResourceManager.Instance.getAtlasResource("L5MakeAdr");
        List<Sprite> spriteList = new List<Sprite> ();
        for (int i = 0; i < allSprites.Length; i++) {
            if (allSprites [i].name.StartsWith (tType)) {
                spriteList.Add (allSprites [i] as Sprite);
            }
        }
        return spriteList;
    }

   
}
