/*
 * Drives a drag tool that, on its first contact with an enabled target, clears indicators and
 * blocks drag and touch. It then glides onto the target while shrinking to nothing, fires its
 * confirm event and destroys itself. The tool image fades in while it is dragged and fades out on
 * release.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class AdrClothTool : CollisionTriggerTool{
    [Space]
    [Header("AdrClothTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();
    public UnityEvent OnHoverconfirmEvent {
        get {
            return this.m_OnHoverconfirmEvent;
        }
    }
    /// <summary>
    /// Only the first entry of hoverObjs is examined, because the break runs whether or not that
    /// collider was enabled.
    /// </summary>
    protected override void OnToolHover(Collider2D[] hoverObjs) {
        foreach (var hoverObj in hoverObjs) {
            if (hoverObj.enabled) {
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                onHoverHideSelf(hoverObj);
            }
            break;
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnDragToolBegin(drag, eventData);
        tool_default_Image.DOFade(1,0.1f);
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnDragToolEnd(drag, eventData);
        tool_default_Image.DOFade(0, 0.1f);
    }

    /// <summary>
    /// Unlike SetDragEnable, this switches the drag component directly.
    /// </summary>
    public void setDragEnable(bool isab) {
        m_drag.enabled = isab;
    }

    void onHoverHideSelf(Collider2D col) {
        // The 0.2s move and the 0.3s shrink run side by side, so the event fires after the shrink,
        // once the tool already sits on the target.
        transform.DOMove(col.transform.position, 0.2f);

        transform.DOScale(Vector3.zero, 0.3f).OnComplete(()=> {
            m_OnHoverconfirmEvent.Invoke();
            Destroy(this.gameObject);
        });
    }
}
