/*
 * Confirms a drop on an enabled collider: disables it, records it as HoverCollider, sends the tool
 * back and fires the confirm event.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class L6DishDragTool : CollisionTriggerTool
{
    [Space][Header("DragTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();

    public UnityEvent OnHoverconfirmEvent { get { return m_OnHoverconfirmEvent; } }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                col.enabled = false;
                // Recorded before the event fires, so listeners reading HoverCollider get the
                // collider just hit; it stays null until the first hit.
                _hoverCol = col;
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                m_OnHoverconfirmEvent.Invoke();
            }

            break;
        }
    }

    private Collider2D _hoverCol;

    public Collider2D HoverCollider
    {
        get
        {
            return _hoverCol;
        }
    }
}
