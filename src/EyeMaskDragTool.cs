/*
 * Lets a drag tool be dropped onto several targets one at a time: each enabled collider it touches
 * is disabled, the tool returns, the target's own sprite fades in and the tool image reappears
 * after half a second. The finish event fires once the number of handled targets reaches the
 * number of colliders.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class EyeMaskDragTool : CollisionTriggerTool
{
    [Space][Header("DragTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverFinishEvent = new UnityEvent();

    public UnityEvent OnHoverFinishEvent { get { return m_OnHoverFinishEvent; } }

    int finishNum;
    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                col.enabled = false;
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                ShowHoverTh(col);
                Checkfinish();
            }

            break;
        }
    }

    void ShowHoverTh(Collider2D col)
    {
        col.GetComponent<SpriteRenderer>().DOFade(1, .15f);
        // Alpha is zeroed at once rather than tweened, so the delayed fade always starts from
        // transparent.
        tool_default_Image.color = new Color(1,1,1,0);
        tool_default_Image.DOFade(1, .05f).SetDelay(.5f);
        onHoverCollisionsEvt.Invoke();
    }

    void Checkfinish()
    {
        finishNum += 1;
        if (finishNum >= colliders.Length)
        {
            m_OnHoverFinishEvent.Invoke();
        }
    }
}
