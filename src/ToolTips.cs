using DG.Tweening;
using UnityEngine;

/// <summary>
/// A hint pointing at a target. It takes the name it is given, so Indicators can remove it by
/// that name; the direction turns it.
/// </summary>
public class ToolTips : MonoBehaviour
{
    public enum Direction { FACE_DEFAULT, FACE_LEFT, FACE_RIGHT, FACE_UP, FACE_DOWN }

    public void showIndicator(Vector3 pos, string name) {
        showIndicator(pos, Direction.FACE_DEFAULT, name);
    }

    public void showIndicator(Vector3 pos, Direction dire, string name) {
        gameObject.name = name;
        transform.position = pos;
        transform.localEulerAngles = new Vector3(0, 0, angle(dire));
        Vector3 scale = transform.localScale;
        transform.DOKill();
        transform.DOScale(scale * 1.2f, 0.4f).SetLoops(-1);
    }

    static float angle(Direction dire) {
        switch (dire) {
            case Direction.FACE_LEFT: return 90;
            case Direction.FACE_RIGHT: return -90;
            case Direction.FACE_UP: return 180;
            default: return 0;
        }
    }
}
