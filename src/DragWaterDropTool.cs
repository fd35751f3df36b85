/*
 * Drives a watering tool: a drop on an enabled collider disables that collider and walks the tool
 * through the _movePosTrans points in order. At each point it tilts the image 80 degrees, plays
 * waterDrop on the child named water and schedules the next step 1.5 seconds later. After the last
 * point, WaterDropFinish resets the animator, rotates back, finishes the tool, returns it and
 * fires the confirm event.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class DragWaterDropTool : CollisionTriggerTool
{
    [Space][Header("BagNoBackTool Tool")]
    [SerializeField]
    private UnityEvent m_OnHoverconfirmEvent = new UnityEvent();

    public UnityEvent OnHoverconfirmEvent { get { return m_OnHoverconfirmEvent; } }


    /// <summary>
    /// Stops are visited in array order; with an empty array the tool goes to WaterDropFinish after
    /// 0.5 seconds.
    /// </summary>
    public Transform[] _movePosTrans;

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
                MovePos();
            }

            break;
        }

    }

    private Animator _waterDrop;

    void playWaterDrop(Collider2D col) {
        transform.DOMove(col.transform.position + new Vector3(0.56f, 0), 0.34f).OnComplete(()=> {
            transform.Find("water").GetComponent<Animator>().Play("waterDrop");
            tool_default_Image.transform.DOLocalRotate(new Vector3(0f, 0f, 80f), .3f).OnComplete(()=> {
                transform.Find("water").GetComponent<Animator>().Play("waterDrop");
                Invoke("WaterDropFinish",1.5f);
            });
        });
    }

    private void WaterDropFinish() {
        transform.Find("water").GetComponent<Animator>().CrossFade("New State", 0.1f);
        tool_default_Image.transform.DOLocalRotate(Vector3.zero, .3f).OnComplete(()=> {
            finishTool();
            m_drag.BackPosition();
            m_OnHoverconfirmEvent.Invoke();
        });
    }

    /// <summary>
    /// Index of the next stop, advanced only after the tilt completes; with three stops MovePos
    /// runs four times, the fourth taking the finish branch.
    /// </summary>
    private int posIndex = 0;

    private void MovePos() {
        if (posIndex < _movePosTrans.Length)
        {
            transform.DOMove(_movePosTrans[posIndex].position, 0.5f).OnComplete(()=> {
                if (_waterDrop == null)
                {
                    _waterDrop = transform.Find("water").GetComponent<Animator>();
                }
                tool_default_Image.transform.DOLocalRotate(new Vector3(0f, 0f, 80f), .3f).OnComplete(() => {
                    transform.Find("water").GetComponent<Animator>().Play("waterDrop");
                    // Invoke looks the method up by name, so renaming MovePos or WaterDropFinish
                    // breaks the chain without a compile error.
                    Invoke("MovePos", 1.5f);
                    posIndex += 1;
                });
            });
        }
        else
        {
            Invoke("WaterDropFinish",0.5f);
        }
    }
}
