/*
 * Shrinks nothing itself: it collects every Image on this object and its children, sets their
 * scale to one a second after Start, and on request slides one to local X zero before hiding it
 * and running an optional callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class CutFlyFoodContral : MonoBehaviour
{
    Image[] _Foods;

    void Start()
    {
        _Foods = this.transform.GetComponentsInChildren<Image>();
        Invoke("showFoods",1f);
    }

    void showFoods()
    {
        for (int i = 0; i < _Foods.Length; i++)
        {
            _Foods[i].transform.localScale =Vector3.one;
        }
    }


    public void SetFlyIn(int num,Action _callBack = null)
    {
        // num is 1-based: num 1 moves _Foods[0] over 0.6 s.
        _Foods[num - 1].transform.DOLocalMoveX(0, 0.6f).OnComplete(() =>
        {
            _Foods[num - 1].gameObject.SetActive(false);
            if(_callBack != null)
            {
                _callBack();
            }
        });
    }


}
