using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The page buttons (back to the map, back home); each asks first through the choice dialog.
/// </summary>
public class UIButtonShow : MonoBehaviour
{
	private static UIButtonShow m_current;
	private DialogChooseContral m_dialog;

	public static void ShowUIButton()
	{
		if (m_current == null)
		{
			GameObject go = new GameObject("[UIButtonShow]");
			go.AddComponent<Canvas>().sortingOrder = 10;
			m_current = go.AddComponent<UIButtonShow>();
			// The map button is left out on the Map itself.
			if (SceneManager.GetActiveScene().name != MySceneManager.MapScene)
				UIButtonDown.Create(go.transform, "MapButton", new Vector3(-450, 330, 0)).AddListener(m_current.OnMapButton);
			UIButtonDown.Create(go.transform, "HomeButton", new Vector3(-350, 330, 0)).AddListener(m_current.OnHomeButton);
		}
		m_current.gameObject.SetActive(true);
	}

	public static void HideUIButton()
	{
		if (m_current != null)
			m_current.gameObject.SetActive(false);
	}

	public void OnMapButton()
	{
		Ask(AppConfigs.GoMap_tips, MySceneManager.MapScene);
	}

	public void OnHomeButton()
	{
		Ask(AppConfigs.GoHome_tips, MySceneManager.HomeScene);
	}

	void Ask(string tips, string scene)
	{
		if (m_dialog != null)
			return;
		m_dialog = DialogChooseContral.ShowDialogChoose();
		if (m_dialog == null)
			return;
		m_dialog.setWords(tips, string.Empty);
		m_dialog._Callback = (bool yes) =>
		{
			if (yes)
				MySceneManager.Instance.replaceSceneNoAds(scene);
		};
	}
}
