/*
 * Shows the small cut pieces of one cutting round: the child Images fade in on hovers, slide out
 * to local x -500, and are then hidden and reset to the origin, ready for the next sprite.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CutsSmallContral : MonoBehaviour
{
	private Image[] _cuts;
	public Sprite[] _spritess;
	private Color _AlphaZero = new Color (1, 1, 1, 0);

	private void Start ()
	{
		_cuts = transform.GetComponentsInChildren<Image> ();
	}

	/// <summary>
	/// A first call fades in image 0; once it has any alpha, the next call fades in images 1 and 2.
	/// </summary>
	public void setShowSmall ()
	{
		if (_cuts [0].color.a > 0) {
			_cuts [1].DOFade (1, 0.1f);
			_cuts [2].DOFade (1, 0.1f);
		} else {
			_cuts [0].DOFade (1, 0.1f);
		}
	}

	/// <summary>
	/// The callback runs after every piece is hidden but before the position is reset.
	/// </summary>
	public void setMoveOut (Action _callback = null)
	{
		transform.DOLocalMoveX (-500, 0.6f).SetDelay (1).OnComplete (() => {
			for (int i = 0; i < _cuts.Length; i++) {
				_cuts [i].color = _AlphaZero;
			}

			if (_callback != null) {
				_callback ();
			}

			transform.localPosition = Vector3.zero;
		});
	}

	public void setSprite (int num)
	{
		for (int i = 0; i < _cuts.Length; i++) {
			_cuts [i].sprite = _spritess [num - 1];
		}
	}
}
