/*
 * Drives a two-cut knife: each drop on an enabled collider slides the knife to the current cut box
 * and moves it 160 units down, then returns it, fires the confirm event and switches target.
 * Targets alternate Cut_1, Cut_2, Cut_1, with the active box faded in and the collider container
 * pointed at it through setTarget.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class PopKnifeTool : CollisionTriggerTool
{
    [Space][Header("PopKnifeTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();

    public UnityEvent OnHoverconfirmEvent { get { return m_OnHoverconfirmEvent; } }

    private enum KnifeProgress { Non, Cut_1, Cut_2}

    public Image _Cut1Box;
    public Image _Cut2Box;

    private KnifeProgress _nowProgress;

    private Vector3 _cut1Pos;
    private Vector3 _cut2Pos;

    protected override void Start()
    {
        base.Start();
        _nowProgress = KnifeProgress.Cut_1;
        // Cut positions are sampled once, 0.6 seconds after Start, each offset half a unit on x
        // and y; later moves of the boxes are not picked up.
        Invoke("initCutsPos", .6f);
    }

    private void initCutsPos() {
        _cut1Pos = _Cut1Box.transform.position + new Vector3(.5f, .5f, 0);
        _cut2Pos = _Cut2Box.transform.position + new Vector3(.5f, .5f, 0);
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                removeIndicators();
                SetDragEnable(false);
                SetTouchEnable(false);
                hoverPlayCut();
            }

            break;
        }

    }

    private void hoverPlayCut()
    {
        Sequence seq = DOTween.Sequence();
        if (_nowProgress == KnifeProgress.Cut_1)
        {
            seq.Append(transform.DOMove(_cut1Pos, 0.3f));
        }
        else 
        {
            seq.Append(transform.DOMove(_cut2Pos, 0.3f));
        }
        // The end height is computed when the sequence is built, before the slide, so the stroke
        // ends 160 units below the knife's local y at the moment it was dropped.
        seq.Append(transform.DOLocalMoveY(transform.localPosition.y - 160.0f, 0.4f));


        seq.OnComplete(() =>
        {
            m_drag.BackPosition();
            m_OnHoverconfirmEvent.Invoke();
            setToNext();
        });

        // The sound starts as the sequence is built, together with the slide, not when the cut
        // lands.
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/Knife 1", 1, 0.4f, true);
    }

    public void resetKnifeT() {
        _nowProgress = KnifeProgress.Cut_1;
        setTarget(_Cut1Box.transform);

    }

    /// <summary>
    /// Runs after each cut; from Cut_2 it swaps the boxes back and calls resetKnifeT, so the cycle
    /// repeats.
    /// </summary>
    private void setToNext() {
        if (_nowProgress == KnifeProgress.Cut_1)
        {
            _Cut1Box.DOFade(0, 0.1f);
            _Cut2Box.DOFade(1, 0.1f);
            _nowProgress = KnifeProgress.Cut_2;
            setTarget(_Cut2Box.transform);
        }
        else {
            _Cut2Box.DOFade(0, 0.1f);
            _Cut1Box.DOFade(1, 0.1f);
            resetKnifeT();
        }
    }

    private void setTarget(Transform target) {
        collidersContainer = target;
        updateContainer();
    }

}
