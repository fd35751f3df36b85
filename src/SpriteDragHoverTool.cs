/*
 * Drives a sprite drag tool that vanishes on its first contact with an enabled target. When it is
 * released outside a rectangle set by two control points under the parent's curtain, it slides
 * back. It sends messages on drag start and plays sounds on pick, drag start and drag end. The
 * static calls broadcast enable or disable messages that every enabled instance applies to its own
 * drag.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 拖拽
/// </summary>
public class SpriteDragHoverTool : SpriteCollisionTriggerTool {
    public string clickToolSoundPath = "DUG1002/Tools/button36";
    public string endDragSoundPath = "DUG1002/Tools/hd_fx_sys_popup";
    private Vector3 contralPos1;
    private Vector3 contralPos2;
    // Use this for initialization
    protected override void Start() {
        base.Start();
        // ContralPos_1 acts as the top-left corner and ContralPos_2 as the bottom-right, since
        // checkOutBorder compares x from 1 to 2 and y from 2 to 1.
        contralPos1 = transform.parent.Find("curtain/ContralPos_1").position;
        contralPos2 = transform.parent.Find("curtain/ContralPos_2").position;
    }

    bool isHover = false;

    protected override void OnToolHover(Collider2D[] hoverObjs) {
        foreach (var hoverObj in hoverObjs)
        {
            if (hoverObj.enabled)
            {
                if (!isHover)
                {
                    // Guards against a second contact before the deferred Destroy takes effect.
                    // Border checks are turned off so that the drag end won't move the tool back.
                    isHover = true;
                    Destroy(gameObject);
                    AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/shampoo_pick", 1f, 0f);
                    _canCheckBorder = false;
                }
            }
            break;
        }
    }
    public void setDragEnable(bool isdrag) {
        m_drag.enabled = isdrag;
    }
    public static void setStarDragDisable() {
        Messenger.DispatchEvent("DragDisableEvent");
    }
    public static void setStarDragAble() {
        Messenger.DispatchEvent("DragAbleEvent");
    }

    private bool _canCheckBorder = true;

    protected override void OnDragToolBegin(SpriteDrag drag) {
        base.OnDragToolBegin(drag);
        Messenger.DispatchEvent("shake_trash_can");
        Messenger.DispatchEvent("remove_trashFingertip");
        AudioManager.Instance.PlaySoundEffect(this.clickToolSoundPath, 1, 0);
    }

    protected override void OnDragToolEnd(SpriteDrag drag) {
        checkOutBorder();
        base.OnDragToolEnd(drag);
        m_drag.SetDefaultScale();
        AudioManager.Instance.PlaySoundEffect(this.endDragSoundPath, 1, 0);
    }

    private void checkOutBorder() {
        if (_canCheckBorder) {
            // With ContralPos_1 at (-3, 2) and ContralPos_2 at (3, -2), a release at (4, 0) is
            // outside on x and triggers the return.
            if (transform.position.x < contralPos1.x || transform.position.x > contralPos2.x || transform.position.y < contralPos2.y || transform.position.y > contralPos1.y) {
                transform.position -= new Vector3(0, 0, 10f);
                transform.DOLocalMove(new Vector3(0, 1, 0), 0.5f);
            }
        }

    }

    #region 添加事件监听

    /// <summary>
    /// Listeners exist only while the object is enabled, so disabled or destroyed instances ignore
    /// the broadcasts.
    /// </summary>
    void OnEnable() {
        Messenger.AddListener("DragDisableEvent", onDragDisable);
        Messenger.AddListener("DragAbleEvent", onDragAble);
    }

    void OnDisable() {
        Messenger.RemoveListener("DragDisableEvent", onDragDisable);
        Messenger.RemoveListener("DragAbleEvent", onDragAble);
    }

    private void onDragDisable() {
        m_drag.enabled = false;
    }

    private void onDragAble() {
        m_drag.enabled = true;
    }

    #endregion
}
