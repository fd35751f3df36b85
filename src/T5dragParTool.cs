/*
 * Spray tool: a drop on an enabled collider disables it, glides the tool to an offset from the
 * target and, half a second later, plays the particle system and spray sound. After another half
 * second the tool returns and the confirm event fires; if every collider is then disabled, the
 * tool finishes and the finish event fires.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections;

public class T5dragParTool : CollisionTriggerTool
{
    [Space]
    [Header("T5dragParTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();

    [SerializeField]
    private UnityEvent m_OnfinishEvent = new UnityEvent();

    public UnityEvent OnHoverconfirmEvent { get { return m_OnHoverconfirmEvent; } }
    public UnityEvent OnFinishEvent { get { return m_OnfinishEvent; } }

    public ParticleSystem _particleSystem;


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
                StartCoroutine(playParticle());
                // The tool stops 2 units left of and 0.9 below the target; the 0.45 second move
                // ends just before the particles start at 0.5.
                transform.DOMove(col.transform.position - new Vector3(2.0f, 0.9f, 0),0.45f);
            }

            break;
        }
    }

    IEnumerator playParticle() {
        yield return new WaitForSeconds(.5f);
        _particleSystem.Play();
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/spary", 1, 0f, true);
        yield return new WaitForSeconds(.5f);
        m_drag.BackPosition();
        m_OnHoverconfirmEvent.Invoke();
        checkfinish();
    }

    void checkfinish() {

        bool _isfinish = true;

        // Completion is read from the enabled flags, so a collider re-enabled elsewhere holds back
        // the finish.
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].enabled) {
                _isfinish = false;
                break;
            }
        }

        if (_isfinish)
        {
            finishTool();
            m_OnfinishEvent.Invoke();
        }
    }
}
