/*
 * Drives a ProgressBar from 0 to 100 percent, creating the bar on first use, then hides it.
 */
using UnityEngine;

public class MaskUpdate : MonoBehaviour
{
	private ProgressBar _proBar;

	private bool _CanUpdate;

	private int _progressUnm;

	private int _perUpdate;

	private void Start()
	{
	}

	public void StartUpdate()
	{
		if (_proBar != null)
		{
			_proBar.showProgress();
		}
		else
		{
			_proBar = ProgressBar.AddBarToScene();
			_proBar.showProgress();
		}
		_progressUnm = 0;
		_CanUpdate = true;
	}

	private void Update()
	{
		if (_CanUpdate)
		{
			_perUpdate++;
			// Advances one percent every third frame, so a full bar takes about 300 frames.
			if (_perUpdate > 2)
			{
				_perUpdate = 0;
				_progressUnm++;
				if (_progressUnm >= 100)
				{
					_progressUnm = 100;
					_proBar.hideProgress(0.1f);
					_CanUpdate = false;
				}
				_proBar.SetPersent(_progressUnm);
			}
		}
	}
}
