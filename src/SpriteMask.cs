using UnityEngine;

/// <summary>
/// The game's own sprite mask (not UnityEngine.SpriteMask): maskSize is the visible rect, which a
/// level narrows step by step.
/// </summary>
public class SpriteMask : MonoBehaviour
{
    public Rect maskSize;
}
