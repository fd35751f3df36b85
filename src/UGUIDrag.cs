using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Moves dragTarget with the pointer, keeping its z and the offset at which it was grabbed, and
/// reports the drag to the BaseTool on the same object. Nothing happens while it is disabled or
/// while the tool is locked or its touch is off.
/// </summary>
public class UGUIDrag : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform dragTarget;
    // The point that must touch a target; dragTarget when not set.
    public Transform triggerPos;

    private BaseTool m_tool;
    private Vector3 m_homePos;
    private bool m_homeSet;
    private Vector3 m_offset;
    private bool m_dragging;
    private bool m_dragged;
    private Tween m_backTween;

    // True once a drag began since the last pointer down.
    public bool isDragged { get { return m_dragged; } }
    public Vector3 triggerPoint { get { init(); return (triggerPos != null ? triggerPos : dragTarget).position; } }

    void Awake() {
        init();
    }

    void Start() {
        init();
        if (!m_homeSet) {
            m_homeSet = true;
            m_homePos = dragTarget.localPosition;
        }
    }

    void init() {
        if (dragTarget == null) {
            dragTarget = transform;
        }
        if (m_tool == null) {
            m_tool = GetComponent<BaseTool>();
        }
    }

    bool canDrag() {
        init();
        return isActiveAndEnabled && (m_tool == null || m_tool.canTouch);
    }

    Vector3 pointerWorld(PointerEventData eventData) {
        return Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));
    }

    void follow(PointerEventData eventData) {
        Vector3 p = pointerWorld(eventData) + m_offset;
        dragTarget.position = new Vector3(p.x, p.y, dragTarget.position.z);
    }

    public void OnPointerDown(PointerEventData eventData) {
        m_dragged = false;
        if (canDrag() && m_tool != null) {
            m_tool.touchTool();
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (!canDrag()) {
            return;
        }
        // Grabbed on its way back: it still belongs where the last drag began.
        if (m_backTween != null) {
            m_backTween.Kill();
            m_backTween = null;
        } else {
            m_homePos = dragTarget.localPosition;
        }
        m_homeSet = true;
        m_dragging = true;
        m_dragged = true;
        m_offset = dragTarget.position - pointerWorld(eventData);
        if (m_tool != null) {
            m_tool.dragBegin(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (!m_dragging || !canDrag()) {
            return;
        }
        follow(eventData);
        if (m_tool != null) {
            m_tool.dragMove(this, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (!m_dragging || !canDrag()) {
            return;
        }
        follow(eventData);
        m_dragging = false;
        if (m_tool != null) {
            m_tool.dragEnd(this, eventData);
        }
    }

    /// <summary>
    /// Ends the drag and tweens dragTarget back to where the drag began; an unfinished tool can
    /// then be dragged and touched again.
    /// </summary>
    public void BackPosition() {
        init();
        m_dragging = false;
        if (!m_homeSet) {
            m_homeSet = true;
            m_homePos = dragTarget.localPosition;
        }
        if (m_tool != null) {
            m_tool.dragStopped();
        }
        if (m_backTween != null) {
            m_backTween.Kill();
        }
        m_backTween = dragTarget.DOLocalMove(m_homePos, 0.3f).OnComplete(() => {
            m_backTween = null;
            if (m_tool != null) {
                m_tool.backHome();
            }
        });
    }
}
