/*
 * Show builds the pop-up as its own canvas with a dimmed backdrop, the prompt text and two buttons
 * wired to Rate and Close. Rate sets GameData's touchedRateUs flag, opens the store page for this
 * app's identifier and then destroys the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rate-us pop-up: Rate opens the store page and remembers it; Close just closes.
/// </summary>
public class RateUsManager : MonoBehaviour
{
	const string Words = "Do you like this game? Please rate us!";

	public static RateUsManager Show()
	{
		GameObject go = new GameObject("RateUs");
		// With sorting order 20 it draws above canvases that have a lower order.
		go.AddComponent<Canvas>().sortingOrder = 20;
		go.AddComponent<Image>().color = new Color(0, 0, 0, 0.6f);
		RateUsManager rate = go.AddComponent<RateUsManager>();
		GameObject text = new GameObject("Text");
		text.transform.SetParent(go.transform, false);
		text.AddComponent<Text>().text = Words;
		UIButtonDown.Create(go.transform, "RateButton", new Vector3(-120, -100, 0)).AddListener(rate.Rate);
		UIButtonDown.Create(go.transform, "CloseButton", new Vector3(120, -100, 0)).AddListener(rate.Close);
		return rate;
	}

	public void Rate()
	{
		GameData.Instance.touchedRateUs = true;
		Application.OpenURL("market://details?id=" + Application.identifier);
		Close();
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
