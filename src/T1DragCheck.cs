/*
 * Counts rubbing strokes over a target and shows progress on a ProgressBar. While over an enabled
 * collider, hits are counted at most once per 0.2 second window; when the count exceeds _perRate a
 * stage completes and the once event fires. After _AllNum stages the tool finishes, is disabled
 * and returned, the bar hides and the all-finish event fires.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

public class T1DragCheck : CollisionTriggerTool
{
    private bool _isAddNum;

    private int _num;

    /// <summary>
    /// Counted hits per stage; a stage completes only when _num goes above it, so 20 needs 21
    /// counted hits.
    /// </summary>
    public int _perRate = 20;

    private int _changeNum;

    /// <summary>
    /// 一共要摩擦几次
    /// </summary>
    public int _AllNum = 1;

    public int CurrentChangeNum
    {
        get
        {
            return _changeNum;
        }
    }

    [SerializeField]
    private UnityEvent _onFinishOnceEvent = new UnityEvent();
    [SerializeField]
    private UnityEvent _onAllFinishEvent = new UnityEvent();

    public UnityEvent onFinishOnceEvent {
        get
        {
            return _onFinishOnceEvent;
        }
    }

    public UnityEvent onAllFinishEvent {
        get {
            return _onAllFinishEvent;
        }
    }

    private ProgressBar _proBar;

    /// <summary>
    /// Percent width of one stage, 100 / _AllNum; with _AllNum 4 each stage is 25, and an _AllNum
    /// of zero makes it infinite.
    /// </summary>
    private float _progressStageNum = 50;

    protected override void Start()
    {
        base.Start();
        _proBar = ProgressBar.AddBarToScene();
        _progressStageNum = 100f / _AllNum;
    }
    protected override void OnToolHover(Collider2D[] hoverObjs) {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                // _isAddNum lets only one hit count per 0.2 second delay; checkNum clears it
                // afterwards.
                if (!_isAddNum) {
                    _isAddNum = true;
                    _num += 1;
                    StartCoroutine(checkNumDelay());
                }
                onHoverDragingSound();
            }

            break;
        }
    }

    #region sound
    public bool isPlaySoundOnHoverT;
    public string _DragingSoundT;

    private string _dragingSoundIdT;

    private void onHoverDragingSound()
    {
        // The sound id doubles as a playing flag, so repeated hover calls start the loop once.
        if (isPlaySoundOnHoverT && _dragingSoundIdT == null)
        {
            _dragingSoundIdT = AudioManager.Instance.PlayMusic(_DragingSoundT, 1, true,false,true);
        }
    }

    protected override void OnToolHoverOut()
    {
        if (isPlaySoundOnHoverT && _dragingSoundIdT != null)
        {
            AudioManager.Instance.StopMusicByGUID(_dragingSoundIdT);
            _dragingSoundIdT = null;
        }
    }

    #endregion

    #region 重载的方法
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (_proBar != null)
        {
            _proBar.showProgress();
            // Percent is completed stages times stage width plus hits times stage width over
            // _perRate; with _AllNum 2, _perRate 20, one stage done and 10 hits: 50 + 10 * 2.5 =
            // 75.
            _proBar.SetPersent(_changeNum * _progressStageNum + _num * (_progressStageNum / _perRate));
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        _proBar.hideProgress(0);
    }

    #endregion


    #region 基础方法
    IEnumerator checkNumDelay()
    {
        yield return new WaitForSeconds(0.2f);
        checkNum();
    }
    void checkNum()
    {
        print("=================_num = " + _num);
        if (_proBar != null)
        {
            _proBar.SetPersent(_changeNum * _progressStageNum + _num * (_progressStageNum / _perRate));
        }
        if (_num > _perRate)
        {
            _num = 0;
            _changeNum += 1;
            finishOnce(_changeNum);
            if (_changeNum == _AllNum)
            {
                finishTool();
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                _proBar.hideProgress(0.1f);
                _onAllFinishEvent.Invoke();
            }

        }
        // Cleared on every path so the next hover can count again.
        _isAddNum = false;
    }

    void finishOnce(int changeNum)
    {
        _onFinishOnceEvent.Invoke();
    }

    public override void finishTool()
    {
        base.finishTool();
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }

        // Also stops the hover loop, which OnToolHoverOut does only when isPlaySoundOnHoverT is
        // set.
        OnToolHoverOut();
    }

    #endregion
}
