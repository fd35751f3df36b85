/*
 * Pick-up tool that, on a drop over an enabled collider, disables it, sends the tool back, hides
 * the tool image for half a second, plays a pick sound and fades in the collider's own sprite.
 * Each pick adds one to finishNum, and the confirm event fires once it reaches the number of
 * colliders, e.g. on the third pick of three.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class VegeDragTool : CollisionTriggerTool
{
    [Space][Header("VegeDragTool Tool")]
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
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                tool_default_Image.DOFade(0, .1f);
                Invoke("showToolImg", .5f);
                AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick", 1, 0f, true);
                col.GetComponent<SpriteRenderer>().DOFade(1, .1f);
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
        // Also clears startDragVoicePath, half a second after each pick.
        startDragVoicePath = null;
    }

    void checkfinish()
    {
        if (finishNum >= colliders.Length)
        {
            m_OnHoverconfirmEvent.Invoke();
        }
    }
}
