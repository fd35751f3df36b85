/*
 * On its first contact with an enabled target, clears indicators, blocks further drag and touch,
 * sends the tool back and fires the confirm event.
 */
using UnityEngine;
using UnityEngine.Events;

public class L5DragTool : CollisionTriggerTool {

    [Space]
    [Header("DragTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();
    public UnityEvent OnHoverconfirmEvent
    {
        get
        {
            return this.m_OnHoverconfirmEvent;
        }
    }
    protected override void OnToolHover(Collider2D[] hoverObjs) {

        // Only the first collider is checked.
        foreach (var hoverObj in hoverObjs) {

            if (hoverObj.enabled) {
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                m_OnHoverconfirmEvent.Invoke();
            }
            break;
        }
    }
}
