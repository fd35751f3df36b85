using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Each drag event over a target raises its SpriteRenderer's alpha by _alphaStep; a target at full
/// alpha turns its collider off. With all targets done the tool finishes, goes back and raises
/// OnAlphaFinishEvent.
/// </summary>
public class AlphaChangeTool : CollisionTriggerTool
{
    public float _alphaStep = 0.1f;
    [SerializeField]
    private UnityEvent m_OnAlphaFinish = new UnityEvent();

    public UnityEvent OnAlphaFinishEvent { get { return m_OnAlphaFinish; } }

    protected override void OnToolHover(Collider2D[] hoverObjs) {
        foreach (Collider2D col in hoverObjs) {
            SpriteRenderer spr = col.GetComponent<SpriteRenderer>();
            if (spr != null) {
                Color c = spr.color;
                c.a = Mathf.Min(1f, c.a + _alphaStep);
                spr.color = c;
                if (c.a < 1f) {
                    continue;
                }
            }
            col.enabled = false;
        }
        foreach (Collider2D col in colliders) {
            if (col.enabled) {
                return;
            }
        }
        finishTool();
        dropTool();
        m_OnAlphaFinish.Invoke();
    }

    /// <summary>
    /// Turns every target's collider back on, so the next tool can use the same targets.
    /// </summary>
    public void resetCollider() {
        foreach (Collider2D col in colliders) {
            col.enabled = true;
        }
    }
}
