/*
 * Moves a marker along the LineContralPos points under the same parent, stepping through every
 * point between the current control id and a target id. The current id is static, so it survives
 * scene reloads, and Start puts the marker back on the last point reached.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class HeadContral : MonoBehaviour
{
    /// <summary>
    /// 0 means no move has happened yet in this run. Start then sets it to 1 and leaves the marker
    /// where the scene placed it.
    /// </summary>
    protected static int onContralId = 0;
    public LineContralPos[] linePoint;

    Vector3 deltaPos = new Vector3(0, 0.81f, -1); //平台的偏移量

    void Start()
    {
        linePoint = transform.parent.GetComponentsInChildren<LineContralPos>();
        if (onContralId == 0) //默认最开始的机关
        {
            onContralId = 1;
        }
        else
        {
            for (int i = 0; i < linePoint.Length; i++)
            {
                if (linePoint[i].contralId == onContralId)
                {
                    transform.localPosition = linePoint[i].transform.localPosition + deltaPos;
                    break;
                }
            }
        }
    }

    public void moveToLevel(int contralid, Action callbackTemp)
    {
        // For the same id there is no tween; the callback runs right away.
        if (onContralId == contralid) //表示选择和开启的机关相同
        {
            if (callbackTemp != null)
            {
                callbackTemp();
            }
            return;
        }
        Sequence tSequenc = DOTween.Sequence();
        // Going from 2 to 4 appends the points with ids 3 and 4 in array order, each as a 0.4 s
        // move.
        if (contralid > onContralId) //由第n号开启机关移动到m号
        {
            for (int i = 0; i < linePoint.Length; i++)
            {
                if (linePoint[i].contralId > onContralId && linePoint[i].contralId <= contralid)
                {
                    tSequenc.Append(transform.DOLocalMove(linePoint[i].transform.localPosition + deltaPos, 0.4f));
                }
            }
        }
        else //由第n号开启机关移动到m号
        {
            // The array is walked backwards here, so going from 4 to 2 appends id 3 and then id 2.
            for (int i = linePoint.Length - 1; i >= 0; i--)
            {
                if (linePoint[i].contralId < onContralId && linePoint[i].contralId >= contralid)
                {
                    tSequenc.Append(transform.DOLocalMove(linePoint[i].transform.localPosition + deltaPos, 0.4f).SetEase(Ease.InOutSine));
                }
            }
        }
        tSequenc.OnComplete(() =>
        {
            // onContralId changes only when the whole sequence ends, so a call made during a move
            // still starts from the old id.
            onContralId = contralid;
            if (callbackTemp != null)
            {
                callbackTemp();
            }
        });
        tSequenc.Play();
    }
}
