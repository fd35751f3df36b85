/*
 * Pop-up mini-game in which each press on a touch button fades one shoe image out and the next in.
 * Once the last image is visible, it closes and reports success through _CallBack. Awake runs the
 * opening fade and scale, and Start finds the images and arms the button after 0.85s. Close
 * animates out, destroys the pop-up and passes _finishConfirm, which stays false if the close
 * button is used first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 导入系鞋带的小游戏
/// </summary>
public class ShoesMiniGame : MonoBehaviour
{
    //游戏设置面板
    protected Transform CloseBtn;
    protected Transform PopUp;
    protected Image Mask;
    Transform _frontMask;
    public Action<bool> _CallBack;

    Transform _Panel;
    /// <summary>
    /// Images under Panel in hierarchy order. The last image having alpha above 0.5 means the shoes
    /// are tied.
    /// </summary>
    Image[] _shoes;
    UIButtonDown _Touchp;
    FingerTips m_fingerTips;
    int touchNum;
    bool _finishConfirm;
    /// <summary>
    /// Blocks presses for 0.5s after each step.
    /// </summary>
    bool _iscantouch = true;
    public static GameObject ShowMiniGame()
    {
        var obj = ResourcesLoader.loadResources(GameData.Instance.projectPrivateSymbol + "/prefab/ShoesMiniGame");

        var pop = Instantiate(obj) as GameObject;
        //重置相机
        pop.transform.GetComponent<Canvas>().worldCamera = Camera.main;
        return pop;
    }

    //初始化
    protected void Awake()
    {
        //获取组件
        CloseBtn = transform.Find("PopUp/Close");
        Mask = transform.Find("Mask").GetComponent<Image>();

        PopUp = transform.Find("PopUp");
        // The pop-up starts at scale zero and grows with OutBack after 0.2s, while the Mask fades
        // from 0 to 0.6.
        if (PopUp)
            PopUp.localScale = Vector3.zero;



        // 透明
        Color color = Mask.color;
        color.a = 0;
        Mask.color = color;

        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_open");
        Mask.DOFade(0.6f, 0.25f);
        if (PopUp)
            PopUp.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }

    protected virtual void OnEnable()
    {
        // The close listener follows the object's enabled state.
        CloseBtn.GetComponent<UIButtonDown>().AddListener(Close);
    }

    protected virtual void OnDisable()
    {
        CloseBtn.GetComponent<UIButtonDown>().RemoveListener(Close);
    }
    void Start()
    {
        _frontMask = transform.Find("frontMask");

        _Panel = transform.Find("PopUp/maskModel/Panel");
        _shoes = _Panel.GetComponentsInChildren<Image>();

        _Touchp = PopUp.Find("maskModel/ToolPanel/Touchp").GetComponent<UIButtonDown>();
        //设置触碰音效
        _Touchp.SetTouchSound = GameData.Instance.projectPrivateSymbol + "/Tools/eyebrow_use";

        // Touch input and the finger hint are armed 0.85s after Start.
        Invoke("SetTouchBegan", 0.85f);
    }

    /// <summary>
    /// 单个完成 粒子效果
    /// </summary>
    /// <param name="pos"></param>
    protected void showToolParticles(Vector3 pos)
    {
        GameObject particles = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/1toolstarUI"));
        particles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        particles.transform.position = pos;
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
    }

    public void onFinishOnce(T1DragCheck tool)
    {
        int index = tool.CurrentChangeNum;
        // A CurrentChangeNum of n fades image n-1 out and image n in.
        _shoes[index - 1].DOFade(0, 0.2f);
        _shoes[index].DOFade(1, 0.2f);
    }
    public void onAllFinish()
    {
        showToolParticles(Vector3.zero);
        _frontMask.gameObject.SetActive(true);
        _finishConfirm = true;
        Invoke("Close", 1.2f);
    }
    #region 按住触碰块
    /// <summary>
    /// 设置触碰块触发
    /// </summary>
    private void SetTouchBegan()
    {        
        _Touchp.AddListener(onTouchDown);   //确定绑带子
        m_fingerTips = FingerTips.Create(transform);
        // Hint pulses beside the touch button until the first press.
        m_fingerTips.showScale(_Touchp.transform.position + new Vector3(0.5f, -0.45f, 0f), new Vector3(0.8f, 0.8f, 0.8f), Vector3.one, 0.5f, -1);
    }
    /// <summary>
    /// 碰撞方法
    /// </summary>
    private void onTouchDown()
    {
        // The first press removes the hint.
        if (m_fingerTips != null)
        {
            Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }
        if (_iscantouch)
        {
            _iscantouch = false;

            // With three images, the first press shows image 1 and the second shows image 2.
            // resetCanTouch then runs 0.5s later, after the 0.4s fade, sees the last alpha above
            // 0.5 and finishes.
            if (_shoes[(_shoes.Length - 1)].color.a < 0.5f)
            {
                touchNum++;
                _shoes[touchNum - 1].DOFade(0, 0.36f);
                _shoes[touchNum].DOFade(1, 0.4f);
                Invoke("resetCanTouch", 0.5f);
            }
            else
            {
                _iscantouch = false;
                _Touchp.RemoveAllListener();
                showToolParticles(Vector3.zero);
                _frontMask.gameObject.SetActive(true);
                _finishConfirm = true;
                // Closes after 1.2s, with _finishConfirm already true.
                Invoke("Close", 1.2f);
            }
        }
    }
    private void resetCanTouch()
    {
        _iscantouch = true;
        if (_shoes[(_shoes.Length - 1)].color.a > 0.5f)
        {
            _iscantouch = false;
            _Touchp.RemoveAllListener();
            showToolParticles(Vector3.zero);
            _frontMask.gameObject.SetActive(true);
            _finishConfirm = true;
            Invoke("Close", 1.2f);
        }
    }
    #endregion
    //关闭页面
    protected virtual void Close()
    {
        //播放关闭音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_close");
        //先执行缩放动画 再执行类中方法
        PopUp.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f).OnComplete(delegate()
        {
            // Destroy takes effect at the end of the frame, so the callback still runs after it is
            // called.
            Mask.DOFade(0, 0.3f).OnComplete(delegate()
            {
                Destroy(gameObject);
                if (_CallBack != null)
                {
                    _CallBack(_finishConfirm);
                }
            });
        });
    }
}
