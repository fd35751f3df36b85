/*
 * Tracks which 2D colliders lie under a SpriteDrag's trigger point while that object is dragged.
 * SpriteDrag calls dragBegin, dragMove and dragEnd in that order. The start shows indicators on
 * enabled, active colliders. Each move passes the hovered colliders to OnToolHover, and leaving is
 * reported once through OnToolHoverOut. The end clears indicators. Subclasses override the hover
 * hooks.
 */
using UnityEngine;

/// <summary>
/// The sprite counterpart of CollisionTriggerTool, driven by its SpriteDrag: on each drag event
/// the enabled colliders under the trigger point go to OnToolHover.
/// </summary>
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Transform collidersContainer;
    public ToolTips toolTipsPrefab;
    [SerializeField]
    protected Collider2D[] colliders = new Collider2D[0];

    protected SpriteDrag m_drag;
    /// <summary>
    /// Set once a move finds a hover, so OnToolHoverOut fires once per leave, or at drag end if the
    /// drag is still hovering.
    /// </summary>
    private bool m_isHover;

    protected virtual void Awake() {
        m_drag = GetComponent<SpriteDrag>();
    }

    protected virtual void Start() {
        if (m_drag == null) {
            m_drag = GetComponent<SpriteDrag>();
        }
        // The list is rebuilt from the container only when one is set; otherwise the serialized
        // colliders stay.
        if (collidersContainer != null) {
            updateContainer();
        }
    }

    public void updateContainer() {
        // GetComponentsInChildren includes the container itself and, by default, skips inactive
        // objects.
        colliders = collidersContainer != null ? collidersContainer.GetComponentsInChildren<Collider2D>() : new Collider2D[0];
    }

    public void showIndicators() {
        foreach (Collider2D col in colliders) {
            showIndicator(col);
        }
    }

    public virtual void showIndicator(Collider2D col) {
        if (Indicators.Instance != null && col != null && col.enabled && col.gameObject.activeInHierarchy) {
            Indicators.Instance.showIndicator(col.bounds.center, col.gameObject.name, ToolTips.Direction.FACE_DEFAULT, toolTipsPrefab);
        }
    }

    public virtual void removeIndicators() {
        if (Indicators.Instance != null) {
            Indicators.Instance.removeIndicators();
        }
    }

    public virtual void removeIndicator(string indicatorName) {
        if (Indicators.Instance != null) {
            Indicators.Instance.removeIndicator(indicatorName);
        }
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs) {
    }

    protected virtual void OnToolHoverOut() {
    }

    protected virtual void OnDragToolBegin(SpriteDrag drag) {
        m_isHover = false;
        showIndicators();
    }

    protected virtual void OnDragTool(SpriteDrag drag) {
        Collider2D[] hovered = CollisionTriggerTool.hoverColliders(colliders, drag.triggerPoint);
        if (hovered.Length > 0) {
            m_isHover = true;
            OnToolHover(hovered);
        } else if (m_isHover) {
            m_isHover = false;
            OnToolHoverOut();
        }
    }

    protected virtual void OnDragToolEnd(SpriteDrag drag) {
        if (m_isHover) {
            m_isHover = false;
            OnToolHoverOut();
        }
        removeIndicators();
    }

    internal void dragBegin(SpriteDrag drag) {
        OnDragToolBegin(drag);
    }

    internal void dragMove(SpriteDrag drag) {
        OnDragTool(drag);
    }

    internal void dragEnd(SpriteDrag drag) {
        OnDragToolEnd(drag);
    }
}
