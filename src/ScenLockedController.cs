using UnityEngine;
using System;

/// <summary>
/// Level-lock pop-up (SceneLocked prefab): offers the Levels pack. Bought, it calls removed and
/// closes; closed unpaid, it goes back to the Map.
/// </summary>
public class ScenLockedController : MonoBehaviour
{
	public int unlockId;
	public Action removed;

	private bool m_busy;

	void Start()
	{
		foreach (UIButtonDown button in GetComponentsInChildren<UIButtonDown>())
			button.AddListener(OnButton);
	}

	void OnButton(GameObject button)
	{
		if (button.name.StartsWith("Buy"))
			OnBuy();
		else
			OnClose();
	}

	public void OnBuy()
	{
		if (m_busy)
			return;
		m_busy = true;
		UnlockManager.instance.Purchase(AppConfigs.Iapid_Levels, (bool ok) =>
		{
			m_busy = false;
			if (!ok || this == null)
				return;
			m_busy = true;
			Destroy(gameObject);
			if (removed != null)
				removed();
		});
	}

	public void OnClose()
	{
		if (m_busy)
			return;
		m_busy = true;
		MySceneManager.Instance.replaceSceneNoAds(MySceneManager.MapScene);
		Destroy(gameObject);
	}
}
