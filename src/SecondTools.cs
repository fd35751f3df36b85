using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds the second-level menu of the tool last dropped: loadSecondTools puts the menu prefab
/// under it, popTools shows it, hideTools shrinks it away and then destroys the menu.
/// </summary>
public class SecondTools : MonoBehaviour
{
    private Vector3 m_scale;
    private bool m_init;
    private GameObject m_menu;

    void init() {
        if (!m_init) {
            m_init = true;
            m_scale = transform.localScale;
        }
    }

    public Transform loadSecondTools(string path) {
        init();
        transform.DOKill();
        removeMenu();
        m_menu = Instantiate(ResourcesLoader.loadResources(path)) as GameObject;
        m_menu.transform.SetParent(transform, false);
        return m_menu.transform;
    }

    public void popTools() {
        init();
        transform.DOKill();
        transform.DOScale(m_scale, 0.4f).SetEase(Ease.OutBack);
    }

    public void hideTools(float delay = 0) {
        init();
        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.3f).SetDelay(delay).SetEase(Ease.InBack).OnComplete(removeMenu);
    }

    void removeMenu() {
        if (m_menu != null) {
            Destroy(m_menu);
            m_menu = null;
        }
    }
}
