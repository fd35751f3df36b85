using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A plate tool that opens a second-level menu: dropped on a target it turns that target's
/// collider off, keeps it as HoverCol, goes back and raises OnToolsHoverEvent (the level's
/// onToolsHover).
/// </summary>
public class DragHoverTool : CollisionTriggerTool
{
    // Menu prefab path after the project symbol, e.g. "/prefab/2ndCurtain".
    [SerializeField]
    private string _2ndProfab = null;
    // Name prefix of the menu's icons in the level atlas.
    [SerializeField]
    private string _2ndIconName = null;
    [SerializeField]
    private UnityEvent<DragHoverTool> m_OnToolsHover = new UnityEvent<DragHoverTool>();

    private Collider2D m_hoverCol;

    public string get2ndProfab { get { return _2ndProfab; } }
    public string get2ndIconName { get { return _2ndIconName; } }
    public Collider2D HoverCol { get { return m_hoverCol; } }
    public UnityEvent<DragHoverTool> OnToolsHoverEvent { get { return m_OnToolsHover; } }

    protected override void OnToolHover(Collider2D[] hoverObjs) {
        m_hoverCol = hoverObjs[0];
        m_hoverCol.enabled = false;
        dropTool();
        m_OnToolsHover.Invoke(this);
    }
}
