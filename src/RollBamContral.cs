/*
 * Moves a roll-and-board sequence forward one stage per call to onRollTouch. Stages one to three
 * swap the visible sprites and raise this object by 0.9 units. Stage four slides the piece and
 * lowers the object by 1, and stage five sends the piece off, hides this object and invokes
 * _CallBack. Touch starts disabled; setRollTouchEnable(true) turns on the SpriteTouch and creates
 * the finger hint, which every stage moves to follow the object.
 */
using UnityEngine;
using DG.Tweening;
using System;


public class RollBamContral : MonoBehaviour
{
	public Transform _bam_1;
	public Transform _bam_1_Vege;
	public Transform _bam_4;
	public SpriteRenderer _bam_2;
	public SpriteRenderer _bam_3;
	public Transform _boardin;

	private SpriteTouch _spritetouch;
	private FingerTips m_fingerTips;

	/// <summary>
	/// touchnum counts calls to onRollTouch and picks the stage; after five calls, no case matches.
	/// </summary>
	private int touchnum=0;
	public Action _CallBack;
	void Start()
	{
		_spritetouch = transform.GetComponent<SpriteTouch>();
		setRollTouchEnable(false);

	}

	public void onRollTouch()
	{
		touchnum++;

		switch (touchnum)
		{
		case 1:
			_bam_1.gameObject.SetActive (false);
			_bam_1_Vege.gameObject.SetActive (false);
			_bam_2.DOFade (1, 0.1f);
			// Cases 1 to 4 use m_fingerTips directly, so setRollTouchEnable(true) must have run
			// before the first call.
			this.transform.localPosition +=new  Vector3(0,0.9f,0);
				m_fingerTips.showScale (transform.position + new Vector3 (0.5f, -0.45f, 0), new Vector3 (0.8f, 0.8f, 0.8f), Vector3.one, 0.5f);

			AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
			break;
		case 2:
		_bam_2.DOFade(0,0.1f).OnComplete (()=>{Destroy(_bam_2.gameObject);});
			_bam_3.DOFade (1, 0.1f);
			this.transform.localPosition +=new  Vector3(0,0.9f,0);
				m_fingerTips.showScale (transform.position + new Vector3 (0.5f, -0.45f, 0), new Vector3 (0.8f, 0.8f, 0.8f), Vector3.one, 0.5f);
				AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
			break;
		case 3:
			_bam_3.DOFade (0, 0.1f).OnComplete (() => {
				Destroy (_bam_3.gameObject);
			});
		_bam_4.gameObject.SetActive (true);
		// Touch stays off until the board has slid to x 0.7, then comes back on; the hint already
		// exists, so re-enabling does not create another.
		_boardin.DOLocalMoveX (0.7f, 0.6f).OnComplete (() => {this.setRollTouchEnable(true);});
			this.setRollTouchEnable(false);
			this.transform.localPosition +=new  Vector3(0,0.9f,0);
				m_fingerTips.showScale (transform.position + new Vector3 (0.5f, -0.45f, 0), new Vector3 (0.8f, 0.8f, 0.8f), Vector3.one, 0.5f);
				AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
			break;
		case 4:

			_bam_4.DOLocalMoveY (0.5f, 0.5f);
		_bam_4.DOScale (Vector3.one, 0.5f);
		
		// After three raises of 0.9 and this drop of 1, the object sits 1.7 units above its start.
		this.transform.localPosition-=new  Vector3(0,1,0);
				m_fingerTips.showScale (transform.position + new Vector3 (0.5f, -0.45f, 0), new Vector3 (0.8f, 0.8f, 0.8f), Vector3.one, 0.5f);
				
				AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/place",1,0.45f);
			break;
		case 5:
			_bam_4.Find ("bam").DOLocalMoveX (10, 0.5f).OnComplete (() => {Destroy (_bam_4.Find ("bam").gameObject);});
			this.setRollTouchEnable(false);
			gameObject.SetActive (false);
			if(m_fingerTips != null)
			{
				Destroy(m_fingerTips.gameObject);
				m_fingerTips = null;
			}
				AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/Tools/bathflower_pick");
				if(_CallBack!=null)
				{
					_CallBack();
				}
			
			break;
		}

	}

	public void setRollTouchEnable(bool touch)
	{
		_spritetouch.enabled = touch;
		if(touch)
		{
			// The hint is created once and kept until stage five destroys it.
			if(m_fingerTips == null)
			{
				m_fingerTips = FingerTips.Create(null);
			m_fingerTips.showScale (transform.position + new Vector3 (0.5f, -0.45f, 0), new Vector3 (0.8f, 0.8f, 0.8f), Vector3.one, 0.5f);
		
			}
		}
	}

}
