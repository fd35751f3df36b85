using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen layer on top of everything that takes the touches while it is shown.
/// </summary>
public class BlockLayer : MonoBehaviour
{
	private static BlockLayer m_current;

	public static void Show()
	{
		if (m_current != null)
		{
			m_current.CancelInvoke();
			return;
		}
		GameObject go = new GameObject("[BlockLayer]");
		DontDestroyOnLoad(go);
		go.AddComponent<Canvas>().sortingOrder = 1000;
		go.AddComponent<Image>().color = new Color(0, 0, 0, 0);
		m_current = go.AddComponent<BlockLayer>();
	}

	public static void Remove(float delay)
	{
		if (m_current != null)
			m_current.Invoke("Close", delay);
	}

	void Close()
	{
		m_current = null;
		Destroy(gameObject);
	}
}
