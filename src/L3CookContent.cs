/*
 * Drives the level's cooking sequence as a chain of callbacks. beganGame plays an opening dialog
 * that animates the two Spine models, and a white flash then reveals the table. The tools unlock
 * in order: tool1_2 fades in _seaSedge, tool1_1 fades in _rice, then tool1, tool2_1 (which opens
 * CutMiniGame), tool2 (which enables rolling through RollBamContral), tool3 (four cuts that reveal
 * roll pieces), tool4 (dragging each piece to the dishes) and tool5. Finishing tool5 flashes
 * again, moves the dishes aside, plays a closing dialog and returns to the Map scene.
 * setToolEnable is the shared switch that masks or unmasks a tool and its dragging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class L3CookContent : MonoBehaviour {
	public L3CookUI _UICanver;
	public ToolsPlate toolsPlate;
	public SecondTools secondTools;
	FingerTips m_fingerTips;
	private GameObject gameobjd;


	private Transform _PlayPanel;

	public Image _ShineCover;
    public SkeletonAnimation _AdrModel, _RyaModel;
	private DressChangeSlotTexContral _ryaChangeslot;

    public SpriteRenderer _seaSedge,_rice;

	private int tool3CutNum = 0;
	private RolSprDragTool[] _rolSprDrag;
	private SpriteMask _rollBamMask;

	private int DragRollFinish = 0;

	public Transform _board, _dishs,_DishPath;

    // Use this for initialization
    void Start () 
	{
		_PlayPanel = transform.Find ("Play");
		// FullTable is parked at x = -10 and the board shrunk to zero until showFullTable moves
		// FullTable to (0, 0, -10) and restores the board.
		transform.Find ("FullTable").localPosition = new Vector3(-10, 0, 0);
		_board.localScale = Vector3.zero;
		_ryaChangeslot = _RyaModel.GetComponent<DressChangeSlotTexContral> ();
    }

	public void beganGame()
	{
		StartCoroutine (beganShow ());
	}

	IEnumerator beganShow()
	{
		yield return new WaitForSeconds (0.3f);
		beganPlay ();
	}

	void beganPlay()
	{
		// dialogPlayCallB animates the models for each step, and dialogFinish starts the white
		// flash that reveals the table.
		DialogPopManager.Show (GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_3_1", dialogFinish, dialogPlayCallB, dialogStopCallB);
	}

	void dialogPlayCallB(int step)
	{
		switch (step) 
		{
		case 1:
			_RyaModel.state.SetAnimation (0, "lv3-1", false);
			break;
		case 2:
			_RyaModel.state.SetAnimation (0, "standby2", false);
			_AdrModel.state.SetAnimation (0, "m3_1", false);
			// After the 1.5 s delay plus the 0.1 s scale tween to one, _AdrModel switches to the
			// looping m3_1standby animation.
			_AdrModel.transform.DOScale (Vector3.one, 0.1f).SetDelay (1.5f).OnComplete (() => {
				_AdrModel.state.SetAnimation (0, "m3_1standby", true);
			});  
			break;
		case 3:
			_RyaModel.state.SetAnimation (0, "lv3-2", false);
			break;
        case 4:
            _AdrModel.state.SetAnimation(0, "m3_2", false);
            _AdrModel.transform.DOScale(Vector3.one, 0.1f).SetDelay(3.5f).OnComplete(() => {
                _AdrModel.state.SetAnimation(0, "standby2", true); });
            _RyaModel.state.SetAnimation(0, "standby2", true);
            break;
		}
	}

	void dialogStopCallB(int step)
	{
	}

	void dialogFinish()
	{
		_AdrModel.state.SetAnimation (0, "standby2", true);
		shineWhite ();
	}

	/// <summary>
	/// Masks tool2_1, tool3, tool4 and tool5 so that the steps below can unlock them one at a time.
	/// </summary>
	void showUI()
	{
		UIButtonShow.ShowUIButton ();
		toolsPlate.popTools ();
		setToolEnable ("tool2_1", false);
		setToolEnable ("tool3", false);
		setToolEnable ("tool4", false);
		setToolEnable ("tool5", false);
	}

	/// <summary>
	/// The cover fades to opaque over 0.5 s before the table is swapped in; showFullTable then
	/// fades it out after 0.4 s and shows the UI.
	/// </summary>
	void shineWhite()
	{
		_ShineCover.gameObject.SetActive (true);
		_ShineCover.DOFade (1, 0.5f).OnComplete(() => 
		{
			showFullTable ();
		});
	}

	//摆台图
	void showFullTable()
	{
        _board.localScale = Vector3.one;
		transform.Find ("FullTable").localPosition = new Vector3 (0, 0, -10);
		_ShineCover.DOFade (0, 0.4f).SetDelay (0.4f).OnComplete (() => {
			_ShineCover.gameObject.SetActive (false);
			showUI ();
		});
	}

	//1_2
	public void onTool1_2Hover(DragToolAlphTool tooltemp)
	{
        _seaSedge.DOFade(1.0f, 0.2f).OnComplete (() => {
		});
		tooltemp.backFinish ();
		StartCoroutine (enableTool1_2());
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
	}

	/// <summary>
	/// Waits 0.5 s, disables dragging, waits a frame, then shrinks the tool over 0.4 s after a 0.5
	/// s delay; showTool1_1's 0.6 s delay makes the next tool start growing 0.1 s after this one
	/// starts shrinking.
	/// </summary>
	IEnumerator enableTool1_2()
	{
		yield return new WaitForSeconds (0.5f);
		BaseTool tool1_2 = _UICanver.getTool ("tool1_2");
		tool1_2.transform.GetComponent<UGUIDrag> ().enabled = false;
		yield return new WaitForEndOfFrame ();
		tool1_2.transform.DOScale (Vector3.zero, 0.4f).SetDelay (0.5f).SetEase (Ease.InBack);
		showTool1_1 ();
	}

	void showTool1_1()
	{
		BaseTool tool1_1 = _UICanver.getTool ("tool1_1");
		tool1_1.transform.DOScale (Vector3.one, 0.4f).SetDelay (0.6f).SetEase (Ease.OutBack);
	}

	//1_1
	public void onTool1_1Hover(DragToolAlphTool tooltemp)
	{
        _rice.DOFade(1.0f, 0.2f).OnComplete (() => {
			//大米渐显
		});
		tooltemp.backFinish ();
		StartCoroutine (enableTool1_1());
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
	}

	/// <summary>
	/// Same sequence as enableTool1_2, retiring tool1_1 and bringing in tool1.
	/// </summary>
	IEnumerator enableTool1_1()
	{
		yield return new WaitForSeconds (0.5f);
		BaseTool tool1_1 = _UICanver.getTool ("tool1_1");
		tool1_1.transform.GetComponent<UGUIDrag> ().enabled = false;
		yield return new WaitForEndOfFrame ();
		tool1_1.transform.DOScale (Vector3.zero, 0.4f).SetDelay (0.5f).SetEase (Ease.InBack);
		showTool1 ();
	}

	void showTool1()
	{
		BaseTool tool1 = _UICanver.getTool ("tool1");
		tool1.transform.DOScale (Vector3.one, 0.4f).SetDelay (0.6f).SetEase (Ease.OutBack);
	}

	public void onTool1Hover()
	{
		StartCoroutine(enableTool1());
	}

	IEnumerator enableTool1()
	{
		yield return new WaitForSeconds (0.5f);
		BaseTool tool1 = _UICanver.getTool ("tool1");
		tool1.transform.GetComponent<UGUIDrag> ().enabled = false;
		setToolEnable ("tool2_1");
	}

	//切两次蔬菜
	public void onTool2_1Hover()
	{
		//2_1 菜刀
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Level_3/Cut the vegetables");
		GameObject miniGame = CutMiniGame.ShowMiniGame ();
		// CutMiniGame passes true only after all three cuts, so closing it early does nothing
		// here.
		miniGame.GetComponent<CutMiniGame>()._CallBack = onTool2_1Finish;
	}

	void onTool2_1Finish(bool isfinish)
	{
		if (isfinish) {
			StartCoroutine (enableTool2_1());
		}
	}

	IEnumerator enableTool2_1()
	{
		yield return new WaitForEndOfFrame ();
		BaseTool tool2_1 = _UICanver.getTool ("tool2_1");
		tool2_1.transform.GetComponent<UGUIDrag> ().enabled = false;
		yield return new WaitForSeconds (0.35f);
		tool2_1.transform.DOScale (Vector3.zero, 0.4f).SetEase (Ease.InBack);
		showTool2 ();

	}

	void showTool2()
	{
		BaseTool tool2 = _UICanver.getTool ("tool2");
		tool2.transform.DOScale (Vector3.one, 0.4f).SetDelay (0f).SetEase (Ease.OutBack);
	}

	public void onTool2Finish()
	{
		StartCoroutine (enableTool2 ());
	}

	IEnumerator enableTool2()
	{
		yield return new WaitForEndOfFrame ();
		BaseTool tool2 = _UICanver.getTool ("tool2");
		tool2.finishTool ();
		yield return new WaitForSeconds (0.5f);
		tool2.transform.GetComponent<UGUIDrag> ().enabled = false;
		// Rolling is switched on only after tool2 has finished; RollFinish, set as the roll
		// callback, unlocks tool3 and shows its cut line.
		RollBamContral rollbam = transform.GetComponentInChildren<RollBamContral> ();
		rollbam.setRollTouchEnable (true);
		rollbam._CallBack = RollFinish;
	}

	void RollFinish()
	{
		ChangeColHoverTool _tool = setToolEnable ("tool3") as ChangeColHoverTool;
		_tool.ShowCutLine ();
	}

	//切紫菜
	public void onTool3Hover()
	{
		// Each hover is one cut, and the pieces and mask are looked up on the first one. The mask
		// width shrinks by 0.58 per cut. Cuts 1 to 3 reveal pieces 0 to 2, and cut 4 reveals
		// pieces 3 and 4, enables dragging on every piece, hides the mask and finishes tool3, so
		// RollsToDish needs at least five RolSprDragTool children.
		tool3CutNum++;
		if (_rolSprDrag == null || _rolSprDrag.Length <= 0) {
			_rolSprDrag = transform.Find ("FullTable/Panel/RollsToDish").GetComponentsInChildren<RolSprDragTool>();
			_rollBamMask = transform.Find ("FullTable/Panel/rollBam_4").GetComponent<SpriteMask>();
		}
		_rollBamMask.maskSize = new Rect (_rollBamMask.maskSize.x, _rollBamMask.maskSize.y, _rollBamMask.maskSize.width - 0.58f, _rollBamMask.maskSize.height);

		if (tool3CutNum < 4) {
			_rolSprDrag [tool3CutNum - 1].showSelf ();
		} else if(tool3CutNum == 4){
			_rolSprDrag [tool3CutNum - 1].showSelf ();
			_rolSprDrag [tool3CutNum].showSelf ();
			for (int i = 0; i < _rolSprDrag.Length; i++) {
				_rolSprDrag [i].setDragEnable (true);
			}
			_rollBamMask.gameObject.SetActive (false);
			onTool3Finish (true);
		}
		_UICanver.getTool ("tool3").startDragVoicePath = null;
	}

	void onTool3Finish(bool isfinish)
	{
		if (isfinish) {
			StartCoroutine (enableTool3());
		}
	}

	IEnumerator enableTool3()
	{
		yield return new WaitForEndOfFrame ();
		BaseTool tool3 = _UICanver.getTool ("tool3");
		tool3.finishTool ();
		yield return new WaitForSeconds (0.5f);
		tool3.transform.GetComponent<UGUIDrag> ().enabled = false;
		setToolEnable("tool4");
	}

	/// <summary>
	/// Looks a tool up by name. Enabling hides its Mask child, turns on UGUIDrag and sets the click
	/// sound; disabling does the reverse with an empty sound path. Returns the tool, or null when
	/// getTool finds none.
	/// </summary>
	BaseTool setToolEnable(string toolname, bool tActive = true)
	{
		BaseTool tool = _UICanver.getTool (toolname);
		if (tool != null) {
			if (tActive) {
				tool.transform.Find ("Mask").gameObject.SetActive(false);
				tool.transform.GetComponent<UGUIDrag> ().enabled = true;
				tool.clickToolSoundPath = GameData.Instance.projectPrivateSymbol + "/Tools/button36";
			} else {
				tool.transform.Find ("Mask").gameObject.SetActive(true);
				tool.transform.GetComponent<UGUIDrag> ().enabled = false;
				tool.clickToolSoundPath = String.Empty;
			}
			return tool;
		} else {
			return null;
		}
	}

	//摆放紫菜卷
	public void onTool4Hover()
	{
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Level_3/Place the rolls on a plate");
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/place");
		// Shows a finger hint from just right of and below the board to just below the dishes; the
		// first dragged roll destroys it.
		m_fingerTips = FingerTips.Create (null);
        Vector3 from = _board.transform.position + new Vector3(0.34f, -0.34f, 0);
		Vector3 to = _dishs.position + new Vector3(0, -0.34f, 0);
		m_fingerTips.showTips (from, to, 1, -1);
	}

	public void onTool4DragRoll()
	{
		// _rolSprDrag is filled during tool3, so this relies on tool3 having run. When the count
		// reaches the number of pieces (with five pieces, on the fifth drop), the board slides to
		// x = 10, the dishes move to local y = 0, the board is destroyed and tool4 finishes.
		DragRollFinish++;
		if (DragRollFinish >= _rolSprDrag.Length) {
			_board.DOLocalMoveX(10, 0.6f).OnComplete (() => {
				_dishs.DOLocalMoveY(0, 0.4f);
				Destroy(_board.gameObject);
				onTool4Finish(true);
			});
		}
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/place");
		if (m_fingerTips != null) {
			Destroy (m_fingerTips.gameObject);
			m_fingerTips = null;
		}
	}

	void onTool4Finish(bool isfinish)
	{
		if (isfinish) {
			StartCoroutine (enableTool4());
		}
	}

	IEnumerator enableTool4()
	{
		yield return new WaitForEndOfFrame ();
		BaseTool tool4 = _UICanver.getTool ("tool4");
		tool4.finishTool ();
		yield return new WaitForSeconds (0.5f);
        tool4.transform.GetComponent<UGUIDrag>().enabled = false;
		setToolEnable("tool5");
	}

	//5  吃了
	public void onTool5Hover()
	{
		StartCoroutine(enableTool5());
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Level_3/Serve and enjoy");
	}

	IEnumerator enableTool5()
	{
		yield return new WaitForEndOfFrame ();
		BaseTool tool5 = _UICanver.getTool ("tool5");
		tool5.finishTool ();
		yield return new WaitForSeconds (0.5f);
        tool5.transform.GetComponent<UGUIDrag>().enabled = false;
		// The flash, hiding the tool plate and hiding the UI buttons all start together here and
		// lead into the closing dialog.
		shineWhite2 ();
		toolsPlate.hideTools (0.2f);
		UIButtonShow.HideUIButton ();
	}

	//闪烁完毕，开始进入吃饭时刻。
	void shineWhite2()
	{
		_ShineCover.gameObject.SetActive (true);
		_ShineCover.DOFade (1, 0.5f).SetDelay (0.5f).OnComplete (() => {
			disFullTable ();
			});
	}

	//关闭零食组
	void disFullTable()
	{
		// The dishes are moved under _DishPath at its origin and scaled to 0.56 before FullTable
		// is destroyed, so they are kept even if they were inside it.
		_dishs.SetParent (_DishPath);
		_dishs.localPosition = Vector3.zero;
		_dishs.localScale = new Vector3(0.56f, 0.56f,0.56f);
		Destroy(transform.Find ("FullTable").gameObject);

		_ShineCover.DOFade (0, 0.4f).SetDelay (0.4f).OnComplete (() => {
			_ShineCover.gameObject.SetActive (false);
			StartCoroutine (playDialog ());
		});
	}

	IEnumerator playDialog()
	{
		yield return new WaitForSeconds (1.2f);
		DialogPopManager.Show (GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_3_2", dialogFinish1, dialogPlayCallB1, dialogStopCallB1);
	}

	void dialogPlayCallB1(int step)
	{
		switch (step) {
		case 1:
			_AdrModel.state.SetAnimation (0, "m3_3", false);
			_RyaModel.state.SetAnimation (0, "standby2", true);
			break;
		case 2:
			_RyaModel.state.SetAnimation (0, "lv3-3", false);
			_AdrModel.state.SetAnimation (0, "m3_3", false);
			break;
		case 3:
			_AdrModel.state.SetAnimation (0, "m3_4", false);
			break;
		case 4:
			_RyaModel.state.SetAnimation (0, "lv3-4", false);
			break;
		case 5:
			_AdrModel.state.SetAnimation (0, "m3_5", false);
			break;
		}
	}

	void dialogStopCallB1(int step)
	{
	}

	void dialogFinish1 ()
	{
		_AdrModel.state.SetAnimation (0, "standby2", true);
		_RyaModel.state.SetAnimation (0, "standby2", true);
        LevelAllFinish();
	}

	void LevelAllFinish()
	{
        StartCoroutine(levelFinish());
    }

	/// <summary>
	/// The 2.3 s wait counts from the end of the closing dialog; the character position is recorded
	/// for the current level before the scene change to Map.
	/// </summary>
	IEnumerator levelFinish()
	{
		yield return new WaitForSeconds (2.3f);
		showParticlesLevel (transform.position);
		GameData.Instance.setCharacterPosition (GameData.Instance.CurrentLevelId);
		MySceneManager.Instance.replaceSceneNoAds ("Map", true, 1.9f, true);
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/UI/levelFinish");
	}

	//特效
	protected void showParticlesLevel(Vector3 pos)
	{
		// Loads the finish-level particles and parents them to the root Canvas, keeping their
		// local placement.
		GameObject effect = Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_finishlevel"));
		effect.transform.SetParent(GameObject.Find("/Canvas").transform,false);
	}
}
