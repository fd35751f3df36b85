using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds the second-level menu of the tool last dropped: loadSecondTools puts the menu prefab
/// under it, popTools shows it, hideTools shrinks it away and then destroys the menu.
/// </summary>
public class SecondTools : ToolsPlate
{
    private GameObject m_menu;

    public Transform loadSecondTools(string path) {
        init();
        transform.DOKill();
        OnHidden();
        m_menu = Instantiate(ResourcesLoader.loadResources(path)) as GameObject;
        m_menu.transform.SetParent(transform, false);
        return m_menu.transform;
    }

    // The menu goes once the holder has shrunk away.
    protected override void OnHidden() {
        if (m_menu != null) {
            Destroy(m_menu);
            m_menu = null;
        }
    }
}
