using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An item of a second-level menu. A tap on it, or a drag onto one of its targets, pastes it:
/// OnPastered gets the item and the target (on a tap, the first collider of its container).
/// </summary>
public class CollisionClickTool : CollisionTriggerTool, IPointerClickHandler
{
    public int toolIndex;
    public event Action<CollisionClickTool, Collider2D> OnPastered;

    public void OnPointerClick(PointerEventData eventData) {
        if (!isActiveAndEnabled || !canTouch || (m_drag != null && m_drag.isDragged)) {
            return;
        }
        pasted(colliders.Length > 0 ? colliders[0] : null);
    }

    protected override void OnToolHover(Collider2D[] hoverObjs) {
        dropTool();
        pasted(hoverObjs[0]);
    }

    void pasted(Collider2D col) {
        if (OnPastered != null) {
            OnPastered(this, col);
        }
    }
}
