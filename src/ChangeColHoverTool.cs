/*
 * Runs a cutting step over a series of target groups. Dropping the tool on the enabled cut line
 * disables that line, stops its blinking and plays a move-and-chop animation. When the animation
 * ends, the confirm event fires, the colliders container switches to the next entry of
 * _changeTargets, and the new first collider's sprite starts blinking after 0.34s.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class ChangeColHoverTool : CollisionTriggerTool {
    [Space]
    [Header("DragHover Tool")]
    [SerializeField]
    UnityEvent m_OnHoverconfirmEvent = new UnityEvent();
    public UnityEvent OnHoverconfirmEvent {
        get {
            return this.m_OnHoverconfirmEvent;
        }
    }

    public Transform[] _changeTargets;
    /// <summary>
    /// Index of the next _changeTargets entry. It grows on every cut, even past the end, and from
    /// there on the targets no longer change.
    /// </summary>
    private int targetIndex=0;
    private Sequence _seqCutShine;

    protected override void OnToolHover(Collider2D[] hoverObjs) {
        foreach (var hoverObj in hoverObjs) {
            if (hoverObj.enabled) {
                hoverObj.enabled = false;
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                playCutAnim(hoverObj);
                killSeqCutShine(hoverObj);
            }
            break;
        }
    }

    void playCutAnim(Collider2D col) {
        // The move takes 0.7s, the chop down 0.3s and the return up 0.6s, so the event fires 1.6s
        // after contact.
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMove(col.transform.position, 0.7f));
        seq.Append(tool_default_Image.transform.DOLocalMoveY(-50,0.3f));
        seq.Append(tool_default_Image.transform.DOLocalMoveY(0,0.6f));
        seq.OnComplete(()=> {
            m_OnHoverconfirmEvent.Invoke();
            hoverChangeTarget();
            m_drag.BackPosition();
        });

        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/Cut food", 1, 0.9f);
    }

    void hoverChangeTarget() {
        if (targetIndex < _changeTargets.Length) {
            setTarget(_changeTargets[targetIndex]);
        }
        targetIndex++;
    }

    void setTarget(Transform target) {
        collidersContainer = target;
        updateContainer();
        Invoke("showCutLineShine",0.34f);
    }

    public void ShowCutLine() {
        showCutLineShine();
    }

    void showCutLineShine() {
        _seqCutShine = DOTween.Sequence();
        _seqCutShine.Append(colliders[0].GetComponent<SpriteRenderer>().DOFade(1,0.35f));
        _seqCutShine.Append(colliders[0].GetComponent<SpriteRenderer>().DOFade(0, 0.35f));
        // A value of -1 loops forever, and killSeqCutShine stops the loop when the line is cut.
        _seqCutShine.SetLoops(-1);
    }
    void killSeqCutShine(Collider2D col) {
        _seqCutShine.Kill();
        col.GetComponent<SpriteRenderer>().DOFade(0,0.15f);
    }
}
