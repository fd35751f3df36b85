/*
 * Runs a popup mini-game in which every L5DragTool child is first pulled into a small stack and,
 * once its hover confirmation fires, flies back to where it started. Start records each tool's
 * starting local position and hooks its confirmation. A coroutine then loads the dish sprite,
 * stacks the tools and lifts the front mask. Each returned tool raises a shared counter, and at
 * six the game marks itself finished and closes. Close shrinks the popup, fades the mask, destroys
 * the object and reports the finished flag through _CallBack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DishMiniGame : MonoBehaviour
{
	protected Transform CloseBtn;

	protected Transform PopUp;

	protected Image Mask;

	private L5DragTool[] _dragtools;

	public Action<bool> _CallBack;

	/// <summary>
	/// Starting local position of each tool, captured in Start before backToolStation moves them;
	/// onToolHoverd uses it as the return target.
	/// </summary>
	private Dictionary<L5DragTool, Vector3> _toolsPos = new Dictionary<L5DragTool, Vector3>();

	private bool isfinishAll;

	private int finishnum;

	private int dishplacein = 1;

	/// <summary>
	/// Picks the dish image file number; set it before the end of the first frame, which is when
	/// loadDishPlace reads it.
	/// </summary>
	public int setDishplace
	{
		set
		{
			dishplacein = value;
		}
	}

	public static GameObject ShowMiniGame()
	{
		UnityEngine.Object prefab = ResourcesLoader.loadResources(GameData.Instance.projectPrivateSymbol + "/prefab/DishMiniGame");
		GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
		instance.transform.GetComponent<Canvas>().worldCamera = Camera.main;
		return instance;
	}

	protected void Awake()
	{
		CloseBtn = transform.Find("PopUp/Close");
		Mask = transform.Find("Mask").GetComponent<Image>();
		PopUp = transform.Find("PopUp");
		if (PopUp)
		{
			PopUp.localScale = Vector3.zero;
		}
		Color color = Mask.color;
		color.a = 0f;
		Mask.color = color;
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_open");
		Mask.DOFade(0.6f, 0.25f);
		if (PopUp)
		{
			PopUp.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
		}
	}

	protected virtual void OnEnable()
	{
		CloseBtn.GetComponent<UIButtonDown>().AddListener(Close);
	}

	protected virtual void OnDisable()
	{
		CloseBtn.GetComponent<UIButtonDown>().RemoveListener(Close);
	}

	private void Start()
	{
		_dragtools = transform.GetComponentsInChildren<L5DragTool>();
		for (int i = 0; i < _dragtools.Length; i++)
		{
			_toolsPos.Add(_dragtools[i], _dragtools[i].transform.localPosition);
			L5DragTool tool = _dragtools[i];
			// A fresh local on each pass, so each listener closes over its own tool rather than
			// the shared loop index.
			tool.OnHoverconfirmEvent.AddListener(delegate { onToolHoverd(tool); });
		}
		StartCoroutine(startDropTool());
	}

	/// <summary>
	/// Waits for the end of the first frame so a caller can set setDishplace after ShowMiniGame,
	/// then loads the sprite and stacks the tools; frontMask is hidden about 1.7 seconds after
	/// that.
	/// </summary>
	private IEnumerator startDropTool()
	{
		yield return new WaitForEndOfFrame();
		loadDishPlace();
		yield return new WaitForSeconds(0.2f);
		backToolStation();
		yield return new WaitForSeconds(1.5f);
		transform.Find("frontMask").gameObject.SetActive(false);
	}

	private void loadDishPlace()
	{
		ResourcesLoader.Instance.loadStreamingAssets<Sprite>(GameData.Instance.projectPrivateSymbol + "/L6Table/dishplaceFull/" + dishplacein + ".png", delegate(UnityEngine.Object obj)
		{
			if (obj != null)
			{
				Image circle = PopUp.Find("GlassPanel/circle").GetComponent<Image>();
				circle.sprite = (obj as Sprite);
				circle.DOFade(1f, 0.6f);
			}
		});
	}

	private void backToolStation()
	{
		for (int i = 0; i < _dragtools.Length; i++)
		{
			_dragtools[i].transform.DOLocalMove(Vector3.zero, 0.05f);
			_dragtools[i].transform.DOScale(Vector3.one / 2f, 0.05f);
		}
	}

	public void onTooldragBegan(L5DragTool tool)
	{
	}

	public void onToolHoverd(L5DragTool tool)
	{
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_open");
		// Once the 0.6 second return tween ends, the tool's UGUIDrag is disabled so it can no
		// longer be dragged, and the counter is raised.
		tool.transform.DOLocalMove(_toolsPos[tool], 0.6f).OnComplete(delegate
		{
			tool.finishTool();
			showToolParticles(Vector3.zero);
			tool.GetComponent<UGUIDrag>().enabled = false;
			finishnum++;
			StartCoroutine(checkGalssFadeFinish());
		});
		tool.transform.DOScale(new Vector3(1f, 1f, 1f), 0.6f);
		tool.transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 0.6f, RotateMode.FastBeyond360);
	}

	protected void showToolParticles(Vector3 pos)
	{
		GameObject particles = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/1toolstarUI"));
		particles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
		particles.transform.position = pos;
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
	}

	public void onTooldragEnd(L5DragTool tool)
	{
	}

	protected virtual void Close()
	{
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/pop_up_close");
		PopUp.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f)
			.OnComplete(delegate
			{
				Mask.DOFade(0f, 0.3f).OnComplete(delegate
				{
					UnityEngine.Object.Destroy(gameObject);
					if (_CallBack != null)
					{
						_CallBack(isfinishAll);
					}
				});
			});
	}

	private IEnumerator checkGalssFadeFinish()
	{
		yield return new WaitForSeconds(0.1f);
		bool isfinish = true;
		// Six finished tools are needed; the sixth return sets isfinishAll and closes the popup
		// about 1.1 seconds later, while fewer leave it open until Close is pressed.
		if (finishnum >= 6)
		{
			isfinish = true;
		}
		else
		{
			isfinish = false;
		}
		isfinishAll = isfinish;
		if (isfinish)
		{
			yield return new WaitForSeconds(1f);
			Close();
		}
	}
}
