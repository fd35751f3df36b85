/*
 * Fires the confirm event at the first enabled contact, then hides the tool image and snaps the
 * tool onto the target. It stays there, with input blocked, until backFinish shows it again, sends
 * it back and finishes the tool.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class BagNoBackTool : CollisionTriggerTool {
    [Space]
    [Header("BagNoBackTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();
    public UnityEvent OnHoverconfirmEvent {
        get {
            return this.m_OnHoverconfirmEvent;
        }
    }
    protected override void OnToolHover(Collider2D[] hoverObjs) {
        foreach (var hoverObj in hoverObjs) {
            if (hoverObj.enabled) {
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                // The event fires before the image starts to fade.
                m_OnHoverconfirmEvent.Invoke();
                onHoverHideSelf(hoverObj);
            }
            break;
        }
    }

    void onHoverHideSelf(Collider2D col) {
        tool_default_Image.DOFade(0,0.10f);
        transform.position = col.transform.position;
    }

    public void backFinish() {

        tool_default_Image.DOFade(1, 0.1f);
        m_drag.BackPosition();
        finishTool();
    }
}
