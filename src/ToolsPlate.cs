using DG.Tweening;
using UnityEngine;

/// <summary>
/// The plate holding a level's tools: popTools grows it to its scene scale, hideTools shrinks it
/// away. Tool locks and gating stay with the tools.
/// </summary>
public class ToolsPlate : MonoBehaviour
{
    private Vector3 m_scale;
    private bool m_init;

    protected void init() {
        if (!m_init) {
            m_init = true;
            m_scale = transform.localScale;
        }
    }

    public void popTools() {
        init();
        transform.DOKill();
        transform.DOScale(m_scale, 0.4f).SetEase(Ease.OutBack);
    }

    public void hideTools(float delay = 0) {
        init();
        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.3f).SetDelay(delay).SetEase(Ease.InBack).OnComplete(OnHidden);
    }

    protected virtual void OnHidden() {
    }
}
