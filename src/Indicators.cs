/*
 * Keeps one scene-wide instance. It spawns tip objects as its own children and removes them,
 * either all at once or the first child that has a given name.
 */
using UnityEngine;

public class Indicators : MonoBehaviour
{
    public ToolTips tipsPrefab;
    public static Indicators Instance;

    // Use this for initialization
	void Awake () {
        Instance = this;
	}
    void OnDestroy() {
        Instance = null;
    }

    /// <summary>
    /// The prefab argument takes priority over tipsPrefab, and with neither set nothing is shown.
    /// FACE_DEFAULT selects the showIndicator overload that takes no direction.
    /// </summary>
    public void showIndicator(Vector3 pos,string name,ToolTips.Direction dire = ToolTips.Direction.FACE_DEFAULT,ToolTips prefab=null)
    {
        ToolTips tipsPre = null;
        if (prefab!=null)
        {
            tipsPre = prefab;
        } else if (tipsPrefab!=null)
        {
            tipsPre = tipsPrefab;
        }
        if (tipsPre==null)
        {
            return;
        }
        ToolTips oneTip = Instantiate(tipsPre);
        oneTip.transform.SetParent(transform, false);
        if (dire==ToolTips.Direction.FACE_DEFAULT)
        {
            oneTip.showIndicator(pos, name);
        } else
        {
            oneTip.showIndicator(pos, dire,name);
        }
        
    }

    public void removeIndicators()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same while the
        // loop walks every child.
        for (var i = 0; i < transform.childCount; i++)
        {
            GameObject tipsObj = transform.GetChild(i).gameObject;
            Destroy(tipsObj);
        }
    }

    public void removeIndicator(string indicatorName)
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            GameObject tipsObj = transform.GetChild(i).gameObject;
            if (tipsObj.name.Equals(indicatorName))
            {
                Destroy(tipsObj);
                break;
            }
        }
    }
}
