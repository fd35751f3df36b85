/*
 * Adds completion checking to a makeup paint tool. While dragging, the pen position also goes to a
 * PaintCompleteChecker, and the progress bar shows its coverage. Reaching 97% only sets
 * finishflag, and the drag end acts on that flag. It then locks input, sends the tool back, fires
 * the once-finished event and, if _isShouldFinish is set, finishes the tool. An indicator marks
 * the first canvas's collider during each drag.
 */
using UnityEngine;
using UnityEngine.Events;

public class MakePaintOnTool : MakeupTool1 {

    public PaintCompleteChecker _checkers;
    private ProgressBar _proBar;
    private bool finishflag = false;
    public bool _isShouldFinish = true;

    [SerializeField]
    private UnityEvent _paintOnceFinish = new UnityEvent();
    public UnityEvent onPaintOnceFinishEvt
    {
        get
        {
            return this._paintOnceFinish;
        }
    }

    public Transform colliders;
    public string _2ndtoolname;
    public string _2ndProfabname;
    protected override void Start() {
        base.Start();
        _proBar = ProgressBar.AddBarToScene();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragToolBegin(drag, eventData);
        Collider2D targetCollider = painterCanvas[0].GetComponent<Collider2D>();
        if (targetCollider) {
            showIndicator(targetCollider);
        }
        if (_proBar != null) {
            _proBar.showProgress();
        }

    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragTool(drag, eventData);
        Transform pos = drag.triggerPos == null ? drag.dragTarget : drag.triggerPos;
        _checkers.Drawing(Camera.main.WorldToScreenPoint(pos.position));
        if (!finishflag) {
            // The flag latches, so the log and the flag happen once per drag: a Progress of 0.975
            // sets it, and 0.96 does not.
            if (_checkers.Progress >= 0.97f) {

                print("-=============" + _checkers.Progress);
                finishflag = true;
            }
        }
        if (_proBar != null) {
            _proBar.SetPersent(_checkers.Progress * 100f);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragToolEnd(drag, eventData);
        _checkers.EndDraw();
        removeIndicators();
        // An unfinished drag hides the bar at once, while a finished one fades it out over 0.5s
        // below.
        if (!finishflag) {
            if (_proBar != null) {
                _proBar.hideProgress(0);
            }
        }
        if (finishflag) {
            // Cleared here so that a later drag, if input is enabled again, checks the checker
            // anew.
            finishflag = false;
            if (_isShouldFinish) {
                finishTool();
            }
            SetDragEnable(false);
            SetTouchEnable(false);
            m_drag.BackPosition();
            this._paintOnceFinish.Invoke();
            if (_proBar != null) {
                _proBar.hideProgress(0.5f);
            }
        }
    }

    public void showIndicator(Collider2D col) {
        // Skips colliders that are disabled or whose own object is inactive.
        if (col.enabled && (col.gameObject.activeSelf)) {
            Indicators.Instance.showIndicator(col.bounds.center, col.gameObject.name);
        }

    }

    public void removeIndicators() {
        Indicators.Instance.removeIndicators();
    }
}
