/*
 * AddBarToScene builds the bar inactive with an empty fill. showProgress activates it and cancels
 * any pending hide, SetPersent scales the fill horizontally, and Update carries out a delayed hide
 * once its time has passed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A progress bar made in code under the scene's Canvas: hidden until showProgress; the fill
/// shows SetPersent's 0 to 100; hideProgress hides it after a delay.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    private Transform m_fill;
    private float m_persent;
    /// <summary>
    /// The time at which Update hides the bar; -1 means no hide is pending.
    /// </summary>
    private float m_hideTime = -1;

    public float persent { get { return m_persent; } }

    public static ProgressBar AddBarToScene() {
        GameObject bar = new GameObject("ProgressBar");
        // Without a root object named Canvas the bar is left unparented.
        GameObject canvas = GameObject.Find("/Canvas");
        if (canvas != null) {
            bar.transform.SetParent(canvas.transform, false);
        }
        bar.transform.localPosition = new Vector3(0, 3f, 0);
        bar.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        GameObject fill = new GameObject("Fill");
        fill.transform.SetParent(bar.transform, false);
        fill.AddComponent<Image>();
        ProgressBar progress = bar.AddComponent<ProgressBar>();
        progress.m_fill = fill.transform;
        progress.SetPersent(0);
        bar.SetActive(false);
        return progress;
    }

    public void showProgress() {
        m_hideTime = -1;
        gameObject.SetActive(true);
    }

    public void SetPersent(float persent) {
        m_persent = Mathf.Clamp(persent, 0, 100);
        // The fill width follows the clamped value: 40 gives a scale of 0.4, and 150 is clamped to
        // 100, giving 1.
        m_fill.localScale = new Vector3(m_persent / 100f, 1, 1);
    }

    public void hideProgress(float delay) {
        if (delay <= 0) {
            gameObject.SetActive(false);
        } else if (gameObject.activeSelf) {
            m_hideTime = Time.time + delay;
        }
    }

    void Update() {
        if (m_hideTime >= 0 && Time.time >= m_hideTime) {
            m_hideTime = -1;
            gameObject.SetActive(false);
        }
    }
}
