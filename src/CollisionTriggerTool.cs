using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A tool dragged onto targets: the colliders under collidersContainer. On each drag event the
/// enabled colliders under the trigger point go to OnToolHover. A drop sends the tool back unless
/// its hover handling turned its drag off.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    public Transform collidersContainer;
    [SerializeField]
    protected Collider2D[] colliders = new Collider2D[0];
    [SerializeField]
    private UnityEvent m_onHoverCollisionsEvt = new UnityEvent();

    private bool m_isHover;

    public UnityEvent onHoverCollisionsEvt { get { return m_onHoverCollisionsEvt; } }

    protected override void Start() {
        base.Start();
        if (collidersContainer != null) {
            updateContainer();
        }
    }

    public void updateContainer() {
        colliders = collidersContainer != null ? collidersContainer.GetComponentsInChildren<Collider2D>() : new Collider2D[0];
    }

    public void showIndicators() {
        foreach (Collider2D col in colliders) {
            showIndicator(col);
        }
    }

    /// <summary>
    /// By default a hit is a drop: hints go, the tool goes back and onHoverCollisionsEvt is raised.
    /// </summary>
    protected virtual void OnToolHover(Collider2D[] hoverObjs) {
        dropTool();
        m_onHoverCollisionsEvt.Invoke();
    }

    // A drop: hints go, the tool can't be dragged or touched and goes back.
    protected void dropTool() {
        removeIndicators();
        SetDragEnable(false);
        SetTouchEnable(false);
        m_drag.BackPosition();
    }

    protected virtual void OnToolHoverOut() {
    }

    // The enabled colliders, on active objects, that contain the point.
    internal static Collider2D[] hoverColliders(Collider2D[] colliders, Vector2 point) {
        List<Collider2D> hovered = new List<Collider2D>();
        foreach (Collider2D col in colliders) {
            if (col != null && col.enabled && col.gameObject.activeInHierarchy && col.OverlapPoint(point)) {
                hovered.Add(col);
            }
        }
        return hovered.ToArray();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragToolBegin(drag, eventData);
        m_isHover = false;
        showIndicators();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragTool(drag, eventData);
        Collider2D[] hovered = hoverColliders(colliders, drag.triggerPoint);
        if (hovered.Length > 0) {
            m_isHover = true;
            OnToolHover(hovered);
        } else if (m_isHover) {
            m_isHover = false;
            OnToolHoverOut();
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragToolEnd(drag, eventData);
        if (m_isHover) {
            m_isHover = false;
            OnToolHoverOut();
        }
        removeIndicators();
    }
}
