/*
 * Drives a progress bar from 0 to 100. At 100 it slides the child sprites aside, calls _callBack
 * and destroys its own GameObject. StartUpdate reuses or creates the bar and sets _CanUpdate, and
 * Update then advances one percent per four frames.
 */
using UnityEngine;
using DG.Tweening;

public class EyeMaskUpdate : MonoBehaviour
{
    private ProgressBar _proBar;
    public System.Action _callBack = null;
    private bool _CanUpdate = false;
    private int _progressUnm = 0;
    private int _perUpdate = 0;
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// The first call adds a bar to the scene; later calls show the same bar again.
    /// </summary>
    public void StartUpdate()
    {
        if (_proBar != null)
        {
            _proBar.showProgress();
        }
        else
        {
            _proBar = ProgressBar.AddBarToScene();
            _proBar.showProgress();
        }
        _CanUpdate = true;
    }
    // Update is called once per frame
    void Update()
    {
        if(_CanUpdate)
        {
            _perUpdate++;
            // 100 steps of four frames take 400 frames, about 6.7 seconds at 60 fps.
            if (_perUpdate > 3)
            {
                _perUpdate = 0;
                _progressUnm++;

                if(_progressUnm >= 100)
                {
                    _progressUnm = 100;
                    _proBar.hideProgress(0.1f);
                    _CanUpdate = false;
                    SpriteRenderer[] spTemp = transform.GetComponentsInChildren<SpriteRenderer>();
                    for(int i=0;i< spTemp.Length;i++)
                    {
                        spTemp[i].transform.DOLocalMoveX(5f, 0.6f);
                    }
                    // Destruction at 0.7 s lets the 0.6 s slide finish first. _callBack runs at
                    // once, before both.
                    Invoke("destoryEyeMask", 0.7f);
                    if(_callBack!=null)
                    {
                        _callBack();
                    }
                }
                _proBar.SetPersent(_progressUnm);
            }
        }
    }

    private void destoryEyeMask()
    {
        GameObject.Destroy(gameObject);
    }
}
