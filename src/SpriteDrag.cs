/*
 * Moves a sprite with the pointer and forwards the drag to a SpriteCollisionTriggerTool on the
 * same object. OnBeginDrag records the home position and grab offset and enlarges it by 10%.
 * OnDrag and OnEndDrag follow the pointer. BackPosition tweens the sprite back to the last drag
 * start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a sprite object with the pointer (keeping its z and grab offset), a little enlarged, and
/// reports the drag to the SpriteCollisionTriggerTool on the same object. A sprite stays where it
/// is dropped.
/// </summary>
public class SpriteDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform triggerPos;

    private SpriteCollisionTriggerTool m_tool;
    private Vector3 m_homePos;
    private Vector3 m_defaultScale;
    private Vector3 m_offset;
    private bool m_init;
    private bool m_dragging;

    public Vector3 triggerPoint { get { return (triggerPos != null ? triggerPos : transform).position; } }

    void Awake() {
        init();
    }

    void init() {
        // Runs once, from Awake or the first public call, so m_defaultScale is the scale before
        // any enlarging.
        if (!m_init) {
            m_init = true;
            m_tool = GetComponent<SpriteCollisionTriggerTool>();
            m_defaultScale = transform.localScale;
            m_homePos = transform.localPosition;
        }
    }

    Vector3 pointerWorld(PointerEventData eventData) {
        return Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));
    }

    void follow(PointerEventData eventData) {
        Vector3 p = pointerWorld(eventData) + m_offset;
        transform.position = new Vector3(p.x, p.y, transform.position.z);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        init();
        if (!isActiveAndEnabled) {
            return;
        }
        transform.DOKill();
        m_homePos = transform.localPosition;
        // Keeps the grab point under the pointer: an object at (2,1) grabbed at (1.5,1) gets
        // offset (0.5,0), so it moves without jumping.
        m_offset = transform.position - pointerWorld(eventData);
        m_dragging = true;
        transform.localScale = m_defaultScale * 1.1f;
        if (m_tool != null) {
            m_tool.dragBegin(this);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        // A drag that began while disabled never set m_dragging, so its moves and end are ignored.
        if (!m_dragging || !isActiveAndEnabled) {
            return;
        }
        follow(eventData);
        if (m_tool != null) {
            m_tool.dragMove(this);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (!m_dragging || !isActiveAndEnabled) {
            return;
        }
        follow(eventData);
        m_dragging = false;
        if (m_tool != null) {
            m_tool.dragEnd(this);
        }
    }

    public void SetDefaultScale() {
        init();
        transform.localScale = m_defaultScale;
    }

    public void BackPosition() {
        init();
        m_dragging = false;
        SetDefaultScale();
        transform.DOLocalMove(m_homePos, 0.3f);
    }
}
