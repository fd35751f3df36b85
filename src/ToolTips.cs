using DG.Tweening;
using UnityEngine;

/// <summary>
/// A hint pointing at a target. It takes the name it is given, so Indicators can remove it by
/// that name.
/// </summary>
public class ToolTips : MonoBehaviour
{
    public enum Direction { FACE_DEFAULT }

    public void showIndicator(Vector3 pos, string name) {
        gameObject.name = name;
        transform.position = pos;
        Vector3 scale = transform.localScale;
        transform.DOKill();
        transform.DOScale(scale * 1.2f, 0.4f).SetLoops(-1);
    }

    public void showIndicator(Vector3 pos, Direction dire, string name) {
        showIndicator(pos, name);
    }
}
