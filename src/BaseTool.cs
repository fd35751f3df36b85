/*
 * Keeps a tool's lock, touch and finished flags and turns UGUIDrag's internal calls into sounds,
 * drag particles, virtual hooks and UnityEvents. A drag runs as dragBegin, then any number of
 * dragMove calls, then dragEnd, and subclasses act only by overriding the three OnDragTool hooks.
 * Locking also turns the UGUIDrag component off. backHome turns drag and touch back on only for a
 * tool that is neither finished nor locked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A plate tool. Its UGUIDrag reports pointer and drag events here; a locked tool or one whose
/// touch is off gets none. Released, it goes back to where the drag began.
/// </summary>
public class BaseTool : MonoBehaviour
{
    public bool toolFinished;
    public string clickToolSoundPath;
    public string startDragVoicePath;
    public Image tool_default_Image;
    [SerializeField]
    protected ParticleSystem dragingParticle;
    [SerializeField]
    protected UnityEvent m_OnToolStart = new UnityEvent();
    [SerializeField]
    private UnityEvent m_OnDragBegan = new UnityEvent();
    [SerializeField]
    private UnityEvent m_OnDragEnd = new UnityEvent();

    /// <summary>
    /// Found lazily by findDrag; it stays null on an object without a UGUIDrag, and SetDragEnable
    /// then does nothing.
    /// </summary>
    protected UGUIDrag m_drag;
    protected string m_dragingToolSoundId;
    private bool m_locked;
    /// <summary>
    /// Starts true and only SetTouchEnable changes it; locking and unlocking leave it as it is.
    /// </summary>
    private bool m_touchEnable = true;

    // A tool is named after its object (menu items are renamed).
    public string toolName { get { return name; } }
    public bool isLocked { get { return m_locked; } }
    public UnityEvent OnDragBeganEvent { get { return m_OnDragBegan; } }
    public UnityEvent OnDragEndEvent { get { return m_OnDragEnd; } }

    /// <summary>
    /// Looked up in both Awake and Start; findDrag only searches while m_drag is still null, so the
    /// second lookup costs nothing once the first found it.
    /// </summary>
    protected virtual void Awake() {
        findDrag();
    }

    protected virtual void Start() {
        findDrag();
    }

    UGUIDrag findDrag() {
        if (m_drag == null) {
            m_drag = GetComponent<UGUIDrag>();
        }
        return m_drag;
    }

    public virtual void finishTool() {
        toolFinished = true;
    }

    public void SetDragEnable(bool isEnable) {
        if (findDrag() != null) {
            m_drag.enabled = isEnable;
        }
    }

    public void SetTouchEnable(bool isEnable) {
        m_touchEnable = isEnable;
    }

    /// <summary>
    /// Locking turns the drag component off but leaves the touch flag alone. SetUnlocked turns only
    /// the drag back on, so a tool whose touch was turned off stays untouchable.
    /// </summary>
    public void SetLocked() {
        m_locked = true;
        SetDragEnable(false);
    }

    public void SetUnlocked() {
        m_locked = false;
        SetDragEnable(true);
    }

    #region indicators
    public virtual void showIndicator(Collider2D col) {
        // Shows a hint only for a collider that exists, is enabled and sits on an active object;
        // the object's name goes along, the same kind of name removeIndicator takes.
        if (Indicators.Instance != null && col != null && col.enabled && col.gameObject.activeInHierarchy) {
            Indicators.Instance.showIndicator(col.bounds.center, col.gameObject.name);
        }
    }

    public virtual void removeIndicators() {
        if (Indicators.Instance != null) {
            Indicators.Instance.removeIndicators();
        }
    }

    public virtual void removeIndicator(string indicatorName) {
        if (Indicators.Instance != null) {
            Indicators.Instance.removeIndicator(indicatorName);
        }
    }
    #endregion

    #region drag, called by UGUIDrag
    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData) {
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData) {
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData) {
    }

    /// <summary>
    /// Both flags are needed: a locked tool can't be touched even with touch on, and
    /// SetTouchEnable(false) blocks an unlocked one.
    /// </summary>
    internal bool canTouch { get { return !m_locked && m_touchEnable; } }

    /// <summary>
    /// An empty or null path plays nothing.
    /// </summary>
    internal void touchTool() {
        if (!string.IsNullOrEmpty(clickToolSoundPath)) {
            AudioManager.Instance.PlaySoundEffect(clickToolSoundPath);
        }
    }

    /// <summary>
    /// Sound and particles come first, then the subclass hook, then the OnDragBeganEvent listeners,
    /// so the listeners see whatever state the hook set.
    /// </summary>
    internal void dragBegin(UGUIDrag drag, PointerEventData eventData) {
        if (!string.IsNullOrEmpty(startDragVoicePath)) {
            AudioManager.Instance.PlaySoundEffect(startDragVoicePath);
        }
        if (dragingParticle) {
            dragingParticle.Play();
        }
        OnDragToolBegin(drag, eventData);
        m_OnDragBegan.Invoke();
    }

    internal void dragMove(UGUIDrag drag, PointerEventData eventData) {
        OnDragTool(drag, eventData);
    }

    // A released tool goes back unless its own handling turned its drag off.
    internal void dragEnd(UGUIDrag drag, PointerEventData eventData) {
        dragStopped();
        // The hook runs before the isActiveAndEnabled check below, so a drop inside it that turns
        // the drag off decides whether the tool goes back.
        OnDragToolEnd(drag, eventData);
        if (drag.isActiveAndEnabled) {
            drag.BackPosition();
        }
        m_OnDragEnd.Invoke();
    }

    // The drag is over (dropped or sent back): the drag particles stop.
    internal void dragStopped() {
        if (dragingParticle) {
            dragingParticle.Stop();
        }
    }

    // Back at its place an unfinished tool can be dragged again.
    internal void backHome() {
        if (!toolFinished && !m_locked) {
            SetDragEnable(true);
            SetTouchEnable(true);
        }
    }
    #endregion
}
