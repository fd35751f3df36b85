using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The root of a second-level menu. After an item is pasted showSelectBtn shows the select
/// button; a tap on it hides the button and raises OnSelectItem (the level closes the menu).
/// </summary>
public class ToolsImageLoader : MonoBehaviour
{
    public event Action OnSelectItem;
    // Made in code as a "btn_select" child.
    public UIButtonDown selectBtn;

    private bool m_shown;

    void Awake() {
        init();
    }

    void init() {
        if (selectBtn != null) {
            return;
        }
        GameObject btn = new GameObject("btn_select");
        btn.transform.SetParent(transform, false);
        btn.transform.localPosition = new Vector3(0, -1.5f, 0);
        btn.AddComponent<Image>();
        selectBtn = btn.AddComponent<UIButtonDown>();
        selectBtn.transform.localScale = Vector3.zero;
        selectBtn.enabled = false;
    }

    public void showSelectBtn() {
        init();
        if (m_shown) {
            return;
        }
        m_shown = true;
        selectBtn.enabled = true;
        selectBtn.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        selectBtn.AddListener(onSelect);
    }

    void onSelect() {
        m_shown = false;
        selectBtn.RemoveListener(onSelect);
        selectBtn.enabled = false;
        selectBtn.transform.DOScale(Vector3.zero, 0.2f);
        if (OnSelectItem != null) {
            OnSelectItem();
        }
    }
}
