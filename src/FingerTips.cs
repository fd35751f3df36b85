using DG.Tweening;
using UnityEngine;

/// <summary>
/// A pointing-finger hint made in code: showScale pulses it at a spot, showTips moves it along a
/// path. A new call replaces the running one; loops -1 repeats until the hint is destroyed.
/// </summary>
public class FingerTips : MonoBehaviour
{
    public static FingerTips Create(Transform parent = null) {
        GameObject go = new GameObject("FingerTips");
        if (parent != null) {
            go.transform.SetParent(parent, false);
        }
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<FingerTips>();
    }

    public void showScale(Vector3 pos, Vector3 fromScale, Vector3 toScale, float duration, int loops = -1) {
        transform.DOKill();
        transform.position = pos;
        transform.localScale = fromScale;
        transform.DOScale(toScale, duration).SetLoops(loops);
    }

    public void showTips(Vector3 from, Vector3 to, float duration, int loops) {
        transform.DOKill();
        transform.position = from;
        transform.DOMove(to, duration).SetLoops(loops);
    }
}
