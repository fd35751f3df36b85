/*
 * Wraps a scribble tool with a coverage check. Each drag update also draws the pen's screen point
 * into a PaintCompleteChecker, and the bar follows its Progress as a percentage. At 97% coverage a
 * flag is set. When the drag ends with that flag set, the tool finishes, locks drag and touch,
 * goes back and fires onPaintFinishEvt. _isShowProgress decides whether the bar is shown and
 * hidden.
 */
using UnityEngine;
using UnityEngine.Events;

public class PaintOnCheckTool : ScribbleTool {
    public PaintCompleteChecker _checkers;
    private bool finishflag = false;
    private ProgressBar _proBar;

    public bool _isShowProgress = true;

    [SerializeField]
    private UnityEvent _paintFinish = new UnityEvent();

    public UnityEvent onPaintFinishEvt {
        get {
            return _paintFinish;
        }
    }

    protected override void Start() {
        base.Start();

        _proBar = ProgressBar.AddBarToScene();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnDragToolBegin(drag, eventData);
        // The indicator marks the centre of the canvas's own collider, if it has one.
        Collider2D targetCollider = painterCanvas.GetComponent<Collider2D>();
        if (targetCollider) {
            showIndicator(targetCollider);
        }
        if (_proBar != null && _isShowProgress) {
            _proBar.showProgress();
        }
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnDragTool(drag, eventData);

        Transform pos = drag.triggerPos == null ? drag.dragTarget : drag.triggerPos;
        _checkers.Drawing(Camera.main.WorldToScreenPoint(pos.position));
        if (!finishflag) {
            // The flag latches, so once it is set, later updates in the same drag don't log again.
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
        // An early release hides the bar at once, and the indicators cleared above come back on
        // the next drag start.
        if (!finishflag) {
            if (_proBar != null && _isShowProgress) {
                _proBar.hideProgress(0);
            }
        }
        if (finishflag) {
            finishTool();
            SetDragEnable(false);
            SetTouchEnable(false);
            m_drag.BackPosition();
            _paintFinish.Invoke();
            if (_proBar != null && _isShowProgress)
            {
                _proBar.hideProgress(0.5f);
            }
        }
    }

    public void showIndicator(Collider2D col) {
        if (col.enabled && (col.gameObject.activeSelf)) {
            Indicators.Instance.showIndicator(col.bounds.center, col.gameObject.name);
        }

    }

    public void removeIndicators() {
        Indicators.Instance.removeIndicators();
    }
}
