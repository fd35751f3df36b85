/*
 * Confirms a drop on an enabled collider by firing the confirm event, then fades the tool image
 * out and moves the tool onto the collider's position, leaving the collider enabled. The tool
 * stays there until backFinish fades the image back in after half a second, returns the tool and
 * finishes it.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class DragToolAlphTool : CollisionTriggerTool
{
    [Space][Header("BagNoBackTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();

    public UnityEvent OnHoverconfirmEvent { get { return m_OnHoverconfirmEvent; } }


    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                // The event fires before the tool moves, so listeners still see it at the dropped
                // position.
                m_OnHoverconfirmEvent.Invoke();
                onHoverHideSelf(col);
            }

            break;
        }
    }
    void onHoverHideSelf(Collider2D col)
    {
        tool_default_Image.DOFade(0, .1f);
        transform.position = col.transform.position;
    }

    public void backFinish()
    {
        tool_default_Image.DOFade(1, .05f).SetDelay(.5f);
        m_drag.BackPosition();
        finishTool();
    }

}
