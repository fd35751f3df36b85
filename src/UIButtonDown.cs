using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button that fires on pointer down while enabled: it plays its touch sound, then calls its
/// listeners (those that take the GameObject get this button's object).
/// </summary>
public class UIButtonDown : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private string m_touchSound = SoundConifgs.Sound_Button;
    private Action m_onDown;
    private Action<GameObject> m_onDownObj;

    // A button made in code: an Image to touch and this component, at pos under the parent.
    public static UIButtonDown Create(Transform parent, string name, Vector3 pos) {
        GameObject button = new GameObject(name);
        button.transform.SetParent(parent, false);
        button.transform.localPosition = pos;
        button.AddComponent<UnityEngine.UI.Image>();
        return button.AddComponent<UIButtonDown>();
    }

    // An empty path makes the button silent.
    public string SetTouchSound { set { m_touchSound = value; } }

    public void AddListener(Action listener) {
        m_onDown += listener;
    }

    public void AddListener(Action<GameObject> listener) {
        m_onDownObj += listener;
    }

    public void RemoveListener(Action listener) {
        m_onDown -= listener;
    }

    public void RemoveListener(Action<GameObject> listener) {
        m_onDownObj -= listener;
    }

    public void RemoveAllListener() {
        m_onDown = null;
        m_onDownObj = null;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (!isActiveAndEnabled) {
            return;
        }
        if (!string.IsNullOrEmpty(m_touchSound)) {
            AudioManager.Instance.PlaySoundEffect(m_touchSound);
        }
        Action onDown = m_onDown;
        Action<GameObject> onDownObj = m_onDownObj;
        if (onDown != null) {
            onDown();
        }
        if (onDownObj != null) {
            onDownObj(gameObject);
        }
    }
}
