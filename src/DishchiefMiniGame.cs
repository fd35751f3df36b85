/*
 * Runs a popup mini-game that steps through the panel's Image children, one swipe per step. A
 * DishChiefDrag child reports each press and release pair to onDragCallBack, which checks the
 * swipe against the _dragcheckdata entry for the current step. A match fades the current image
 * out, fades the next one in and advances touchNum. _iscantouch blocks further input until
 * resetCanTouch reopens it and either moves the finger hint to the next image or, once the last
 * image is visible, plays particles and closes. _finishConfirm is the value that Close reports
 * through _CallBack.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DishchiefMiniGame : MonoBehaviour
{
	/// <summary>
	/// Swipe rule for one step, indexed by touchNum: the minimum length in screen pixels, the
	/// direction to follow, and the largest allowed angle in degrees from that direction.
	/// </summary>
	private struct DragChackData
	{
		public int distance;

		public Vector2 axle;

		public int angle;

		public DragChackData(int distancetemp, Vector2 axletemp, int angletemp)
		{
			distance = distancetemp;
			axle = axletemp;
			angle = angletemp;
		}
	}

	protected Transform CloseBtn;

	protected Transform PopUp;

	protected Image Mask;

	private Transform _frontMask;

	public Action<bool> _CallBack;

	private Transform _Panel;

	private UIButtonDown _Touchp;

	private Image[] _chiefs;

	private DragChackData[] _dragcheckdata = new DragChackData[7]
	{
		new DragChackData(50, new Vector2(0f, 1f), 30),
		new DragChackData(50, new Vector2(1f, 0f), 30),
		new DragChackData(50, new Vector2(-1f, -1f), 30),
		new DragChackData(50, new Vector2(0f, -1f), 30),
		new DragChackData(50, new Vector2(1f, 0f), 30),
		new DragChackData(50, new Vector2(-1f, 0f), 30),
		new DragChackData(50, new Vector2(1f, -1f), 30)
	};

	private FingerTips m_fingerTips;

	private int handdire = 1;

	private int touchNum;

	private bool _iscantouch = true;

	private bool _finishConfirm;

	/// <summary>
	/// Only 1 or -1 is accepted; -1 mirrors the panel horizontally, and onDragCallBack mirrors the
	/// swipe's x by the same factor so the table's directions still match.
	/// </summary>
	public int handDirection
	{
		get
		{
			return handdire;
		}
		set
		{
			if (value == 1 || value == -1)
			{
				handdire = value;
				if (_Panel == null)
				{
					_Panel = transform.Find("PopUp/maskModel/Panel");
				}
				_Panel.localScale = new Vector3(handdire, 1f, 1f);
			}
		}
	}

	public static GameObject ShowMiniGame()
	{
		UnityEngine.Object prefab = ResourcesLoader.loadResources(GameData.Instance.projectPrivateSymbol + "/prefab/DishchiefMiniGame");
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
		_frontMask = transform.Find("frontMask");
		_Panel = transform.Find("PopUp/maskModel/Panel");
		_chiefs = _Panel.GetComponentsInChildren<Image>();
		// The first hint appears 0.85 seconds in, after the popup has scaled in. Invoke finds
		// methods by name, so renaming SetTouchBegan, resetCanTouch or Close breaks these calls
		// without a compile error.
		Invoke("SetTouchBegan", 0.85f);
		transform.GetComponentInChildren<DishChiefDrag>()._dragcallback = onDragCallBack;
	}

	protected void showToolParticles(Vector3 pos)
	{
		GameObject particles = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/1toolstarUI"));
		particles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
		particles.transform.position = pos;
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
	}

	private void SetTouchBegan()
	{
		m_fingerTips = FingerTips.Create(transform);
		m_fingerTips.showTips(_chiefs[0].transform.Find("tipPos_1").position + new Vector3(0.5f, -0.45f, 0f), _chiefs[0].transform.Find("tipPos_2").position + new Vector3(0.5f, -0.45f, 0f), 0.6f, -1);
	}

	private void onTouchDown()
	{
		if (m_fingerTips != null)
		{
			UnityEngine.Object.Destroy(m_fingerTips.gameObject);
			m_fingerTips = null;
		}
		if (_iscantouch)
		{
			_iscantouch = false;
			// The last image's alpha serves as the finished flag: below 0.5 there are steps left.
			if (_chiefs[_chiefs.Length - 1].color.a < 0.5f)
			{
				touchNum++;
				_chiefs[touchNum - 1].DOFade(0f, 0.36f);
				_chiefs[touchNum].DOFade(1f, 0.4f);
				Invoke("resetCanTouch", 0.5f);
				AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/eyebrow_use");
				return;
			}
			_iscantouch = false;
			showToolParticles(Vector3.zero);
			_frontMask.gameObject.SetActive(true);
			_finishConfirm = true;
			Invoke("Close", 1.2f);
		}
	}

	private void resetCanTouch()
	{
		_iscantouch = true;
		// Runs after the fade-in has ended, so the alpha read here is settled. If the last image
		// is now shown the game completes; otherwise the hint moves to the new current image.
		if (_chiefs[_chiefs.Length - 1].color.a > 0.5f)
		{
			_iscantouch = false;
			showToolParticles(Vector3.zero);
			_frontMask.gameObject.SetActive(true);
			_finishConfirm = true;
			Invoke("Close", 1.2f);
		}
		else
		{
			if (m_fingerTips == null)
			{
				m_fingerTips = FingerTips.Create(transform);
			}
			m_fingerTips.showTips(_chiefs[touchNum].transform.Find("tipPos_1").position + new Vector3(0.5f, -0.45f, 0f), _chiefs[touchNum].transform.Find("tipPos_2").position + new Vector3(0.5f, -0.45f, 0f), 0.6f, -1);
		}
	}

	/// <summary>
	/// With handdire -1 at step 0, a swipe of (10, 80) is about 80.6 long, which is over 50.
	/// Mirrored it becomes (-10, 80), about 7 degrees from (0, 1) and under 30, so the step passes.
	/// A short or off-axis swipe only reopens input.
	/// </summary>
	private void onDragCallBack(Vector2 beganpos, Vector2 endpos)
	{
		if (_iscantouch)
		{
			_iscantouch = false;
			if (_chiefs[_chiefs.Length - 1].color.a < 0.5f)
			{
				float distance = Vector2.Distance(endpos, beganpos);
				if (distance > _dragcheckdata[touchNum].distance)
				{
					Vector2 swipe = endpos - beganpos;
					float angle = Vector2.Angle(new Vector2(swipe.x * handdire, swipe.y), _dragcheckdata[touchNum].axle);
					if (angle < _dragcheckdata[touchNum].angle)
					{
						touchNum++;
						// When touchNum reaches 3, image 2 moves, scales and rotates for 0.35
						// seconds before the 0.4 second crossfade, which ends at 0.75 seconds;
						// resetCanTouch therefore waits 0.8 instead of 0.5 to read the final
						// alpha.
						if (touchNum == 3)
						{
							_chiefs[touchNum - 1].transform.DOLocalMoveY(-160f, 0.35f);
							_chiefs[touchNum - 1].transform.DOScale(new Vector3(1.65f, 1.65f, 1.65f), 0.35f);
							_chiefs[touchNum - 1].transform.DOLocalRotate(new Vector3(0f, 0f, 45f), 0.35f, RotateMode.Fast).OnComplete(delegate
							{
								_chiefs[touchNum - 1].DOFade(0f, 0.36f);
								_chiefs[touchNum].DOFade(1f, 0.4f);
							});
							Invoke("resetCanTouch", 0.8f);
						}
						else
						{
							_chiefs[touchNum - 1].DOFade(0f, 0.36f);
							_chiefs[touchNum].DOFade(1f, 0.4f);
							Invoke("resetCanTouch", 0.5f);
						}
						if (m_fingerTips != null)
						{
							UnityEngine.Object.Destroy(m_fingerTips.gameObject);
							m_fingerTips = null;
						}
						AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/Tools/eyebrow_use");
					}
					else
					{
						_iscantouch = true;
					}
				}
				else
				{
					_iscantouch = true;
				}
			}
			else
			{
				_iscantouch = false;
				showToolParticles(Vector3.zero);
				_frontMask.gameObject.SetActive(true);
				_finishConfirm = true;
				Invoke("Close", 1.2f);
			}
		}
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
						_CallBack(_finishConfirm);
					}
				});
			});
	}
}
