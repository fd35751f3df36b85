/*
 * Confirms a drop on an enabled collider by sending the tool back, firing the confirm event and
 * fading in the sprite on the collider itself, while the tool image fades out and returns after
 * half a second. The collider is left enabled and can be matched by a later drop.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class MaskDragTool : CollisionTriggerTool
{
    [Space]
    [Header("DragTool Tool")]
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
                m_drag.BackPosition();
                m_OnHoverconfirmEvent.Invoke();
                setMaskshow(col);
            }

            break;
        }
    }

    void setMaskshow(Collider2D col)
    {
        col.GetComponent<SpriteRenderer>().DOFade(1, .15f);
        tool_default_Image.DOFade(0, .15f);
        Invoke("ShowTooldefault", .5f);

      }

    void ShowTooldefault() {
        tool_default_Image.DOFade(1, .25f);
    } 
 
}
