using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A touchable sprite: a pointer down raises onClick while the component is enabled.
/// </summary>
public class SpriteTouch : MonoBehaviour, IPointerDownHandler
{
    public UnityEvent onClick = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData) {
        if (isActiveAndEnabled) {
            onClick.Invoke();
        }
    }
}
