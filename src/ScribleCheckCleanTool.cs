/*
 * Adds a completion check to a scribble-clean tool. Pen positions during a drag also go to a
 * PaintCompleteChecker, whose Progress drives the bar. Once Progress reaches 0.97, the drag end
 * finishes the tool, locks input, sends it back and fires onAllFinishEvent, while an earlier
 * release just hides the bar. An indicator marks the first painter canvas's collider while
 * dragging.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScribleCheckCleanTool : ScribbleCleanTool{

    public PaintCompleteChecker _checkers;
    private ProgressBar _proBar;
    private bool finishflag = false;

    [SerializeField]
    private UnityEvent _onAllFinishEvent = new UnityEvent();
    public UnityEvent onAllFinishEvent {
        get {
            return _onAllFinishEvent;
        }
    }

    protected override void Start() {
        base.Start();

        _proBar = ProgressBar.AddBarToScene();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnDragToolBegin(drag, eventData);
        if (_proBar != null) {
            _proBar.showProgress();
        }
        // Only painterCanvas[0] gets an indicator, whatever the length of the array.
        Collider2D targetCollider = painterCanvas[0].GetComponent<Collider2D>();
        if (targetCollider) {
            showIndicator(targetCollider);
        }
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragTool(drag, eventData);
        Transform pos = drag.triggerPos == null ? drag.dragTarget : drag.triggerPos;
        _checkers.Drawing(Camera.main.WorldToScreenPoint(pos.position));
        if (!finishflag) {
            if (_checkers.Progress >= 0.97f) {

                print("-=============" + _checkers.Progress);
                finishflag = true;
            }
        }
        if (_proBar != null) {
            // A Progress of 0.5 shows as 50 percent.
            _proBar.SetPersent(_checkers.Progress * 100f);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragToolEnd(drag, eventData);

        _checkers.EndDraw();
        removeIndicators();
        if (!finishflag) {
            if (_proBar != null) {
                _proBar.hideProgress(0);
            }
        }
        // If Progress is 0.98 at release, the bar fades out over 0.5s here, and if it is 0.9, it
        // was already hidden at once above.
        if (finishflag) {
            finishTool();
            SetDragEnable(false);
            SetTouchEnable(false);
            m_drag.BackPosition();
            _onAllFinishEvent.Invoke();
            if (_proBar != null) {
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
