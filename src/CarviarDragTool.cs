/*
 * Lets the tool be dropped on several targets in turn. Each first contact with an enabled collider
 * disables that collider, fades in its "caviar" child sprite, sends the tool back and hides its
 * image for a moment. A counter fires the confirm event once there have been as many placements as
 * colliders.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
public class CarviarDragTool : CollisionTriggerTool {
    Vector3 _cut1Pos;
    Vector3 _cut2Pos;

    int finishnum;

    [Space]
    [Header("CarviarDragTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();
    public UnityEvent OnHoverconfirmEvent {
        get {
            return this.m_OnHoverconfirmEvent;
        }
    }
    protected override void Start() {
        base.Start();
    }
    protected override void OnToolHover(Collider2D[] hoverObjs) {
        foreach (var hoverObj in hoverObjs) {
            if (hoverObj.enabled) {
                hoverObj.enabled = false;
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                m_drag.BackPosition();
                hoverObj.transform.Find("caviar").GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
                tool_default_Image.DOFade(0,0.1f);
                // showDefaultImg fades the image back in 0.55s later.
                Invoke("showDefaultImg",0.55f);
                AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/place", 1f, 0f);
                checkfinish();
            }
            break;
        }
    }

    /// <summary>
    /// With three colliders, the third placement makes finishnum 3 and fires the event, and each
    /// hovered collider is disabled so it can't count twice.
    /// </summary>
    void checkfinish()
    {
        finishnum += 1;
        if (finishnum >= colliders.Length)
        {
            m_OnHoverconfirmEvent.Invoke();
        }
    }
    void showDefaultImg()
    {
        tool_default_Image.DOFade(1,0.1f);
    }
}
