/*
 * Runs a pop-up vegetable-cutting mini game. ShowMiniGame instantiates the prefab, Awake fades the
 * backdrop mask to 0.6 alpha and scales the pop-up in, and Start subscribes onKnifeHover to the
 * knife tool's hover event. On the second knife hover of a round, CutsSmallContral slides the cut
 * pieces away and then calls CutFinishOne. For the first two rounds CutFinishOne flies new food in
 * and swaps sprites. The third completed round sets the finish flag and closes the pop-up, and
 * Close hands that flag to _CallBack once the close animation has run.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Plugins.Options;

public class CutMiniGame : MonoBehaviour
{
	protected Transform CloseBtn;
	protected Transform PopUp;
	protected Image Mask;
	private Transform _frontMask;
	public Action<bool> _CallBack;
	private Transform _Panel;
	private CutsSmallContral _CutsContral;
	private CutFlyFoodContral _FlyInContral;
	private int knifeHover = 0;
	private int FinishNum = 0;
	public Image _cut1;
	public Image _cut2;
	public Sprite[] food1ss;
	public Sprite[] food2ss;

	private bool _finishConfirm = false;

	private int handdire = 1;


	/// <summary>
	/// Accepts only 1 or -1 and ignores any other value, mirroring the panel horizontally through
	/// its x scale; the panel is looked up here if Start has not yet done so.
	/// </summary>
	public int handDirection {
		get { return handdire; }
		set {
			if (value == 1 || value == -1) {
				handdire = value;
				if (_Panel == null) {
					_Panel = transform.Find ("PopUp/maskModel/Panel");
				}
				_Panel.localScale = new Vector3 (handdire, 1, 1);
			}
		}
	}

	public static GameObject ShowMiniGame ()
	{
		UnityEngine.Object prefab = ResourcesLoader.loadResources (GameData.Instance.projectPrivateSymbol + "/prefab/CutMiniGame");
		GameObject instance = Instantiate (prefab) as GameObject;
		instance.transform.GetComponent<Canvas> ().worldCamera = Camera.main;
		return instance;
	}

	protected void Awake ()
	{
		CloseBtn = transform.Find ("PopUp/Close");
		Mask = transform.Find ("Mask").GetComponent<Image> ();

		PopUp = transform.Find ("PopUp");
		if (PopUp)
			PopUp.localScale = Vector3.zero;

		Color color = Mask.color;
		color.a = 0.0f;
		Mask.color = color;

		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/UI/pop_up_open");
		Mask.DOFade (0.6f, 0.25f);
		if (PopUp)
			PopUp.DOScale (Vector3.one, 0.3f).SetDelay (0.2f).SetEase (Ease.OutBack);
	}

	protected virtual void OnEnable ()
	{
		CloseBtn.GetComponent<UIButtonDown> ().AddListener (Close);
	}

	protected virtual void OnDisable ()
	{
		CloseBtn.GetComponent<UIButtonDown> ().RemoveListener (Close);
	}

	private void Start ()
	{
		_frontMask = transform.Find ("frontMask");
		_Panel = transform.Find ("PopUp/maskModel/Panel");
		_CutsContral = transform.GetComponentInChildren<CutsSmallContral> ();
		_FlyInContral = transform.GetComponentInChildren<CutFlyFoodContral> ();
		transform.GetComponentInChildren<PopKnifeTool> ().OnHoverconfirmEvent.AddListener (onKnifeHover);
	}

	protected void showToolParticles (Vector3 pos)
	{
		GameObject effect = Instantiate (Resources.Load<GameObject> (GameData.Instance.projectPrivateSymbol + "/1toolstarUI"));
		effect.transform.SetParent (GameObject.Find ("/Canvas").transform, false);
		effect.transform.position = pos;

		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/UI/shiny");
	}

	public void onKnifeHover ()
	{
		knifeHover++;
		_CutsContral.setShowSmall ();
		if (knifeHover == 2) {
			_CutsContral.setMoveOut (CutFinishOne);
			showToolParticles (Vector3.zero);
		}
	}

	void CutFinishOne ()
	{
		// With FinishNum 1 or 2 the next food flies in and the sprites switch; with 3 the game is
		// marked finished and closes 0.4 s later; resetting knifeHover makes each round need two
		// hovers again.
		FinishNum++;
		knifeHover = 0;
		if (FinishNum <= 2) {
			_FlyInContral.SetFlyIn (FinishNum, FlyFinish);
			_CutsContral.setSprite (FinishNum);
		} else {
			_frontMask.gameObject.SetActive (true);
			_finishConfirm = true;
			Invoke ("Close", 0.4f);
		}
	}

	/// <summary>
	/// Runs when the fly-in ends; index FinishNum - 1 means round 1 uses element 0 and round 2
	/// element 1, so food1ss and food2ss need at least two entries.
	/// </summary>
	void FlyFinish ()
	{
		_cut1.color = new Color (1, 1, 1, 1);
		_cut1.sprite = food1ss [FinishNum - 1];
		_cut2.sprite = food2ss [FinishNum - 1];
	}

	protected virtual void Close ()
	{
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/UI/pop_up_close");
		// The pop-up shrinks, then the mask fades, then the object is destroyed and _CallBack gets
		// _finishConfirm, which is still false if the close button was used before the third
		// round.
		PopUp.DOScale (Vector3.zero, 0.3f).SetDelay (0.2f).SetEase (Ease.InBack).OnComplete (() => {
			Mask.DOFade (0, 0.3f).OnComplete (() => {
				Destroy (this.gameObject);
				if (_CallBack != null) {
					_CallBack (_finishConfirm);
				}
			});
		});
	}
}
