/*
 * Handles a drag tool that, when dropped over an enabled target collider, disables it, sends the
 * tool back, hides the tool image for half a second and fades in the sprite on the collider's
 * parent. Each handled target adds one to finishNum, and the confirm event fires once the count
 * reaches the number of colliders.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class DishDragTool : CollisionTriggerTool
{
    [Space][Header("DishDragTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();

    public UnityEvent OnHoverconfirmEvent { get { return m_OnHoverconfirmEvent; } }


    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        // Only the first hovered collider is examined; the loop breaks after it whether or not it
        // was enabled.
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                col.enabled = false;
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                tool_default_Image.DOFade(0, .1f);
                Invoke("showToolImg", .5f);
                col.transform.parent.GetComponent<SpriteRenderer>().DOFade(1,.1f);
                finishNum++;
                checkfinish();
            }
            
            break;
        }
    }

    int finishNum;
    void showToolImg()
    {
        tool_default_Image.DOFade(1, .1f);
    }

    void checkfinish()
    {
        if (finishNum >= colliders.Length)
        {
            m_OnHoverconfirmEvent.Invoke();
        }
    }
}
