/*
 * Plays the opening story. It starts music and clears ShowAdsInMH, then after about 2 s opens the
 * story dialog and slides the first panel in. Dialog callbacks slide more _storys panels to the
 * origin: page 1 starting brings panel 1 in after 2.56 s, and pages 2–4 hiding bring panels 2–4 in
 * after 0.3 s. When the dialog closes, gotoMap loads "Map"; m_changeScene lets that happen only
 * once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class StoryUIController : MonoBehaviour
{
	public AudioClip bgMusic;
	private bool m_changeScene;
	public Transform[] _storys;
	// Use this for initialization
	void Start()
	{
	    AudioManager.Instance.PlayBgMusic(bgMusic, true);
		StartCoroutine(playDialog());
        GameData.Instance.ShowAdsInMH = false;
    }
	void OnPlayEnd()
	{
		gotoMap();
	}
	void gotoMap()
	{
		if(m_changeScene)
		{
			return;
		}
		m_changeScene = true;
		MySceneManager.Instance.replaceSceneNoAds("Map", true);
	}
	IEnumerator playDialog()
	{
	    yield return new WaitForSeconds(2f);
		Debug.Log("stuck");
		yield return new WaitForEndOfFrame();
		// _storys needs at least five entries for the panels the callbacks move.
		DialogPopManager.Show(GameData.Instance.projectPrivateSymbol +"/DialogConfigLevel_story1", dialogFinish, dialogPlayCallB, dialogStopCallB);
		_storys[0].DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutCubic);
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_close");
	}
	/// <summary>
	/// step is the page number passed by the dialog's _playcb.
	/// </summary>
	void dialogPlayCallB(int step)
	{
		switch(step)
		{
			case 1:
					_storys[1].DOLocalMove(Vector3.zero, 0.4f).SetDelay(2.56f).SetEase(Ease.OutCubic);
					AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_close",1,2.5f);
				break;
			case 2:
				break;
			case 3:
				break;
			case 4:
				break;
			case 5:
				break;
			case 6:
				break;
		}
	}
	/// <summary>
	/// Called through _stopcb, which fires only when a page hides via hideDialog.
	/// </summary>
	void dialogStopCallB(int step)
	{
		switch(step)
		{
			case 1:
				break;
			case 2:
					_storys[2].DOLocalMove(Vector3.zero, 0.4f).SetDelay(0.3f).SetEase(Ease.OutCubic);
					AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_close",1,0.3f);
				break;
			case 3:
					_storys[3].DOLocalMove(Vector3.zero, 0.4f).SetDelay(0.3f).SetEase(Ease.OutCubic);
					AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_close",1,0.3f);
				break;
			case 4:
					_storys[4].DOLocalMove(Vector3.zero, 0.4f).SetDelay(0.3f).SetEase(Ease.OutCubic);
					AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_close",1,0.3f);
				break;
			case 5:
				break;
			case 6:
				break;
		}
	}
	void dialogFinish()
	{
		gotoMap();
	}
}
