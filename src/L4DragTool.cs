/*
 * Fires a confirm event when the tool is dropped on an enabled collider, storing that collider's
 * name in colname for listeners to read, and sends the tool back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class L4DragTool : CollisionTriggerTool
{
    [Space][Header("DragTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();

    public UnityEvent OnHoverconfirmEvent { get { return m_OnHoverconfirmEvent; } }

    /// <summary>
    /// When set, each target is disabled on its first hit; when clear, the same target can confirm
    /// again once dragging is re-enabled.
    /// </summary>
    public bool _isEnableCol;

    public string colname;

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                colname = col.name;
                if (_isEnableCol)
                {
                    col.enabled = false;
                }
                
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
