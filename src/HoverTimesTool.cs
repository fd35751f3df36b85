/*
 * Turns the time the tool is held over an enabled target into rounds. Each hover call adds to
 * _hoverNum, and each time it passes _Speed a round ends and m_OnHoverOverOnce fires. After _Times
 * rounds the tool finishes, locks input, goes back, hides and drops its progress bar and fires
 * m_OnHoverFinishAll. A looping sound plays during hovering and stops on hover out, on drag end or
 * at finish.
 */
using UnityEngine;
using UnityEngine.Events;

public class HoverTimesTool : CollisionTriggerTool {

    private int _hoverNum;

    private int _finishTimes;

    [Space]
    [Header("HoverTimesTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverOverOnce = new UnityEvent();
    [SerializeField]
    private UnityEvent m_OnHoverFinishAll = new UnityEvent();
    public int _Times = 5;
    public int _Speed = 15;
    private ProgressBar _proBar;
    /// <summary>
    /// Percent per round, set by integer division in Start: a _Times of 5 gives 20, and a _Times of
    /// 3 gives 33.
    /// </summary>
    private int pertimes = 0; //不同工具的单次执行所占进度条的比例
    public UnityEvent OnHoverOverOnceEvent {
        get {
            return this.m_OnHoverOverOnce;
        }
    }
    public UnityEvent OnHoverFinishAllEvent {
        get {
            return this.m_OnHoverFinishAll;
        }
    }

    public bool isPlaySoundOnHoverT;//是否播放拖拽出现的sound

    public string _DragingSoundT;

    private string _dragingSoundIdT;

    protected override void OnToolHover(Collider2D[] hoverObjs) {
        foreach (var hoverObj in hoverObjs) {
            if (hoverObj.enabled) {
                ++_hoverNum;
                onHoverDragingSound();
                // The test is strict, so a round needs _Speed + 1 hover calls.
                if (_hoverNum > _Speed) {
                    _hoverNum = 0;
                    ++_finishTimes;
                    m_OnHoverOverOnce.Invoke();
                    if (_finishTimes >= _Times) {                        
                        finishTool();                        
                        hoverObj.enabled = false;                        
                        removeIndicators();
                        SetDragEnable(false);
                        SetTouchEnable(false);
                        m_drag.BackPosition();
                        _proBar.hideProgress(0.2f);
                        // Cleared so that later hovers and drags no longer touch the bar.
                        _proBar = null;
                        m_OnHoverFinishAll.Invoke();
                    }
                }
                if (_proBar != null) {
                    _proBar.showProgress();
                    // With _Times 5 and _Speed 15, after 2 rounds and 9 hovers this is 2*20 +
                    // 20*9/15 = 40 + 12 = 52 percent, using integer math.
                    _proBar.SetPersent(_finishTimes * pertimes + (pertimes * _hoverNum / _Speed));
                }
            }
            break;
        }
    }

    public override void finishTool() {
        base.finishTool();
        if (!string.IsNullOrEmpty(m_dragingToolSoundId)) {//工具结束的时候设置停止播放（需要清空当前的播放id）
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
        // This calls the override below, which only stops the hover sound this class started.
        OnToolHoverOut();//工具结束的时候（避免卡在黑屏里停止失败的情况）
    }

    protected override void Start() {
        pertimes = 100 / _Times;
        base.Start();
        _proBar = ProgressBar.AddBarToScene();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnDragToolBegin(drag, eventData);
        if (_proBar != null) {

            _proBar.showProgress();
            _proBar.SetPersent(_finishTimes * pertimes + (pertimes * _hoverNum / _Speed));

        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragToolEnd(drag, eventData);
        if (_proBar != null) {
            _proBar.hideProgress(0);
        }
        OnToolHoverOut();
    }

    private void onHoverDragingSound() {
        // The id check keeps a single loop running however many hover calls arrive.
        if (this.isPlaySoundOnHoverT && this._dragingSoundIdT == null) {
            _dragingSoundIdT = AudioManager.Instance.PlayMusic(this._DragingSoundT, 1.0f, true, false, true);
        }
    }

    protected override void OnToolHoverOut() {
        if (this.isPlaySoundOnHoverT && this._dragingSoundIdT != null) {
            AudioManager.Instance.StopMusicByGUID(this._dragingSoundIdT);
            _dragingSoundIdT = null;
        }
    }
}
