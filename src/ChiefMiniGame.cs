/*
 * Runs a tap-through pop-up. It fades a backing mask in and scales the pop-up open, then after a
 * delay each tap on a touch button cross-fades to the next image under the panel. When the last
 * image has become visible, it plays particles, shows a front mask and closes itself. Close
 * shrinks the pop-up, fades the mask, destroys the object and passes _CallBack whether the
 * sequence was finished, which is false if the close button ended it early.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class ChiefMiniGame : MonoBehaviour
{
	protected Transform CloseBtn;
	protected Transform PopUp;
	
	protected UnityEngine.UI.Image Mask;
	private Transform _frontMask;
	private FingerTips m_fingerTips;

	private Transform _Panel;
	private UIButtonDown  _Touchp;
	private UnityEngine.UI.Image[] _chiefs;
	/// <summary>
	/// touchNum indexes the image now shown in _chiefs; handdire is the horizontal mirror sign,
	/// either 1 or -1.
	/// </summary>
	private int touchNum=0,handdire=1;
	/// <summary>
	/// _iscantouch blocks taps while a cross-fade runs; _finishConfirm becomes true only when the
	/// last image has been reached.
	/// </summary>
	private bool _iscantouch=true,_finishConfirm;

	public Action<bool> _CallBack;

	public int handDirection
	{
	get{return handdire;}
		set
		{
			// Other values are ignored, so the panel's x scale stays 1 or -1. The panel is looked
			// up here because the setter may run before Start assigns it.
			if(value==1||value==-1)
			{
				handdire=	value;
				if(_Panel==null)
				{
					_Panel=transform.Find ("PopUp/maskModel/Panel");
				}
			_Panel.localScale=new Vector3(handdire,1,1);
			}
		}
	}
	public static GameObject ShowMiniGame()
	{
		var prefab = ResourcesLoader.loadResources (GameData.Instance.projectPrivateSymbol+"/prefab/ChiefMiniGame");
		GameObject instance = Instantiate(prefab) as GameObject;
		instance.transform.GetComponent<Canvas>().worldCamera = Camera.main;
		return instance;
	}

	protected void Awake()
	{
		CloseBtn = transform.Find ("PopUp/Close");
		Mask = transform.Find ("Mask").GetComponent<UnityEngine.UI.Image> ();
		PopUp = transform.Find ("PopUp");
		if(PopUp)
		{
			PopUp.localScale = Vector3.zero;
		}
		Color color = Mask.color;
		color.a = 0;
		Mask.color = color;
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol+"/UI/pop_up_open");
		// The mask fades to 0.6 alpha while the pop-up grows from zero after 0.2 s with an
		// overshooting ease.
		Mask.DOFade (0.6f, 0.25f);
		if(PopUp)
		{
			PopUp.DOScale (Vector3.one, 0.3f).SetDelay(0.2f).SetEase (Ease.OutBack);
		}
	}
	protected virtual void OnEnable()
	{
		CloseBtn.GetComponent<UIButtonDown>().AddListener (Close);
		
	}
	protected virtual void OnDisable()
	{
		CloseBtn.GetComponent<UIButtonDown>().RemoveListener(Close);
		
	}
	void Start()
	{
		_frontMask=transform.Find ("frontMask");
		_Panel=transform.Find ("PopUp/maskModel/Panel");
		_Touchp=PopUp.Find ("GtoolPanel/Touchp").GetComponent<UIButtonDown>();
		_Touchp.SetTouchSound=GameData.Instance.projectPrivateSymbol+"/Tools/eyebrow_use";
		_chiefs=	_Panel.GetComponentsInChildren<UnityEngine.UI.Image>();
		// Taps are wired up only after 0.85 s, once the opening animation has played.
		this.Invoke ("SetTouchBegan", 0.85f);
	}
	protected void showToolParticles(Vector3 pos)
	{
		
		GameObject particles = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol+"/1toolstarUI"));
		particles.transform.SetParent(GameObject.Find("/Canvas").transform, false);
		particles.transform.position = pos;
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol+"/UI/shiny");
	}
	private void SetTouchBegan()
	{
		_Touchp.AddListener (onTouchDown);
		m_fingerTips =FingerTips.Create(transform);
		m_fingerTips.showScale (_Touchp.transform.position + new Vector3 (0.5f, -0.45f, 0), new Vector3 (0.8f, 0.8f, 0.8f), Vector3.one, 0.5f);
		
	}
	private void onTouchDown()
	{

		if(m_fingerTips != null)
		{
			Destroy(m_fingerTips.gameObject);
			m_fingerTips = null;
		}

		if(_iscantouch)
		{
			_iscantouch=false;
			
			// If the last image's alpha is still below 0.5, another image remains to show. With
			// three images, the first tap sets touchNum to 1, fades image 0 out and fades image 1
			// in; the second tap sets it to 2 and fades in image 2.
			if(_chiefs[_chiefs.Length-1].color.a  < 0.5f)
			{
				touchNum++;
				_chiefs[touchNum-1].DOFade(0, 0.36f);
				_chiefs[touchNum].DOFade(1, 0.4f);
				// Re-enabling waits 0.5 s, just past the 0.4 s fade-in, so resetCanTouch reads the
				// settled alpha.
				Invoke("resetCanTouch",0.5f);
				

			}
			else
			{

				// Reached only when the last image was already visible at the time of the tap.
				_iscantouch=false;
				_Touchp.RemoveAllListener ();
				showToolParticles(Vector3.zero);
				_frontMask.gameObject.SetActive(true);
				_finishConfirm=true;
				this.Invoke ("Close", 1.2f);

			}
		}
		
	}

	private void resetCanTouch()
	{
		_iscantouch=true;
		// Once the last image has faded in, the sequence finishes here without another tap; in the
		// three-image example, this fires 0.5 s after the second tap.
		if(_chiefs[_chiefs.Length-1].color.a  > 0.5f )
		{
			_iscantouch=false;
			_Touchp.RemoveAllListener ();
			
			showToolParticles(Vector3.zero);
			_frontMask.gameObject.SetActive(true);
			_finishConfirm=true;
			this.Invoke ("Close", 1.2f);

		}

	}
protected virtual void Close()
	{
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol+"/UI/pop_up_close");
		// Each step waits for the one before it: the pop-up shrinks, then the mask fades, then the
		// object is destroyed and the callback gets _finishConfirm.
		PopUp.DOScale (Vector3.zero, 0.3f).SetDelay(0.2f).SetEase (Ease.OutBack).OnComplete (()=>
		                                                                                      {Mask.DOFade (0, 0.3f).OnComplete (()=>
		                                                                                                                         {Destroy (gameObject);
			if(_CallBack!=null)
			{
			_CallBack(_finishConfirm);}
		});});

	}
}
