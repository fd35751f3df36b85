/*
 * Shows a run of dialog pages, read from a delimited text resource, one speech bubble at a time.
 * Show instantiates the prefab and stores the resource path and callbacks, and Start parses the
 * rows into pages keyed by page number. A page with a voice clip scales the bubble in, auto-hides
 * after the clip, then advances. A page without a clip only waits, then advances. Every path ends
 * by incrementing _talkDataIndex and calling setDialogData again, which closes and destroys the
 * popup once the index passes the page count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// Dialog pop manager.
/// </summary>
public class DialogPopManager : UIManager
{
	protected string _csvPath;
	protected System.Action _endcb;
	/// <summary>
	/// _playcb gets the page number when a page starts showing, and _stopcb gets it when a shown
	/// page starts hiding.
	/// </summary>
	protected System.Action<int> _playcb;
	protected System.Action<int> _stopcb;

	private Transform _pushOut;
	private Transform _skip;
	private Transform _textBg;
	private Transform _arrowPath;
	private Transform _talkText;
	/// <summary>
	/// One-based page key into _talkData; pages must run 1..N without gaps, because setDialogData
	/// looks the index up directly and treats index &gt; Count as the end.
	/// </summary>
	private int _talkDataIndex = 1;
	/// <summary>
	/// Becomes true only when the bubble's scale-in finishes, and is set false each time a page is
	/// set up, so taps during transitions are ignored.
	/// </summary>
	private bool _isBtnNextCan = true;

	private Dictionary<int ,DataDialog> _talkData;
	
	/// <summary>
	/// How long a page stays up, in seconds: clip length + 0.5, or the row's voTime + 0.5 when no
	/// clip loads.
	/// </summary>
	private float _delayTime;

	/// <summary>
	/// Bubble positions 300 units below centre; each goes with the pivot below on the matching
	/// edge.
	/// </summary>
	private Vector3 _pushOutR = new Vector3(170, -300, 0);
	private Vector3 _pushOutL = new Vector3( - 170, -300, 0);
	private Vector3 _pushOutM = new Vector3(0, -300, 0);

	private Vector2 _pushPivotR = new Vector2(1, 0.5f);
	private Vector2 _pushPivotL = new Vector2(0, 0.5f);
	private Vector2 _pushPivotM = new Vector2(0.5f, 0.5f);

	/// <summary>
	/// Kept so a tap or stopDialogDestory can cancel the pending auto-hide and the pending advance.
	/// </summary>
	private Coroutine m_hideCoroutine;
	private Coroutine m_againCoroutine;
	/// <summary>
	/// Instantiate runs Awake and OnEnable at once, but Start waits, so initListData stores the
	/// path before loadCsvData reads it.
	/// </summary>
	public static DialogPopManager Show (string csvPath, System.Action endcb = null, System.Action<int> playcb = null, System.Action<int> stopcb = null)
	{
        Object prefab = ResourcesLoader.loadResources(GameData.Instance.projectPrivateSymbol + "/DialogPop");
        GameObject go = Instantiate(prefab) as GameObject;
		(go.transform.GetComponent<Canvas> ()).worldCamera = Camera.main;
		var popup = go.GetComponent<DialogPopManager> ();
		popup.initListData(csvPath, endcb, playcb, stopcb);
		return popup;
	}

	public void setOrderInLayer(int unm)
	{
		transform.GetComponent<Canvas>().sortingOrder = unm;
	}
	/**
		* 处理玩家后续跳转界面的事物
		*/
	public void setNextBtnEnable(bool enable)
	{
		// Disabling only hides the button; the listener stays registered.
		_skip.gameObject.SetActive(enable);
		if (enable)
		{
			// The one added in OnEnable is removed first, so a tap calls btnTouchListener once.
			_pushOut.GetComponentInChildren<UIButtonDown>().RemoveListener(btnTouchListener);
			_pushOut.GetComponentInChildren<UIButtonDown>().AddListener(btnTouchListener);
		}
	}

	/// <summary>
	/// Must be started as a coroutine; it silences audio and cancels pending steps before Close
	/// tweens out and destroys.
	/// </summary>
	public IEnumerator stopDialogDestory ()
	{
		yield return new WaitForEndOfFrame ();
		AudioManager.Instance.StopAll (false);
		if (m_hideCoroutine != null)
			StopCoroutine (m_hideCoroutine);
		m_hideCoroutine = null;
		if (m_againCoroutine != null)
			StopCoroutine (m_againCoroutine);
		m_againCoroutine = null;
		this.Close ();
	}

	public void initListData(string csvPath, System.Action endscb, System.Action<int> playcb, System.Action<int> stopcb)
	{
		_csvPath = csvPath;
		_endcb = endscb;
		_playcb = playcb;
		_stopcb = stopcb;
	}

	protected override void Awake()
	{
		base.Awake();

		// The bubble starts at zero scale, so it stays invisible until showDialog scales it to 1.
		_pushOut = _transform.Find("pushOut");
		_pushOut.localScale = new Vector3(0, 0, 1);
		_textBg = _pushOut.Find("TextBg");
		_arrowPath = _textBg.Find("arrowPath");
		_talkText = _pushOut.Find("TalkText");
	}

	protected override void Start()
	{
		base.Start();
		_talkData = new Dictionary<int, DataDialog>();
		loadCsvData();
		StartCoroutine(StartShow());
	}

	protected override void OnEnable()
	{
		// OnEnable runs after Awake, so _pushOut is already found here.
		_skip = _pushOut.GetComponentInChildren<UIButtonDown>().transform;
		_pushOut.GetComponentInChildren<UIButtonDown>().AddListener(btnTouchListener);
	}

	protected override void OnDisable()
	{
		UIButtonDown skipButton = _pushOut.GetComponentInChildren<UIButtonDown>();
		if (skipButton != null)
		{
			skipButton.RemoveListener(btnTouchListener);
		}
	}

	/// <summary>
	/// Cancelling both coroutines before hideDialog stops the old timer from hiding again and the
	/// old againShow from advancing a second time; hideDialog then schedules a single fresh
	/// advance.
	/// </summary>
	void btnTouchListener(GameObject obj)
	{
		if(_isBtnNextCan)
		{
			AudioManager.Instance.StopAll(false);
			if (m_hideCoroutine != null)
				StopCoroutine (m_hideCoroutine);
			m_hideCoroutine = null;
			if (m_againCoroutine != null)
				StopCoroutine (m_againCoroutine);
			m_againCoroutine = null;
			hideDialog();
			AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol +"/Tools/button36");
		}
	}

	//延迟执行初始化动作
	IEnumerator StartShow()
	{
		yield return new WaitForSeconds(0.3f);
		setDialogData();
	}

	/// <summary>
	/// With 3 pages, indices 1, 2 and 3 are shown; at 4, which is &gt; Count 3, the popup closes.
	/// </summary>
	void setDialogData()
	{
		if(_talkDataIndex <= _talkData.Count)
		{
			DataDialog data = _talkData[_talkDataIndex];
			_talkText.GetComponent<Text>().text = data.talkWords;
			AudioClip _AudioClip = Resources.Load<AudioClip>(GameData.Instance.projectPrivateSymbol + "/" + (data.musicpath));
			if(_AudioClip!=null)
			{
				AudioManager.Instance.PlaySoundEffect(_AudioClip,1,0.5f);
				// A 3.2 s clip gives a 3.7 s hold.
				_delayTime = _AudioClip.length + 0.5f;
			}else
			{
				_delayTime = data.time + 0.5f;
			}
            RectTransform pushrect = _pushOut.GetComponent<RectTransform>();
            //开启蒙版
            if (data.ableMask == 1)
            {
				// With the mask on, the arrow is hidden and the bubble centred. Otherwise, sScale
				// 1 places it right and any other value places it left. The arrow's x-scale is set
				// to sScale, so -1 mirrors it and a missing value (0) hides it.
				_arrowPath.localScale = Vector3.zero;
                pushrect.pivot = _pushPivotM;
                _pushOut.localPosition = _pushOutM;
            }
			else{
				if(data.sScale == 1)
				{
                    pushrect.pivot = _pushPivotR;
                    _pushOut.localPosition = _pushOutR;
				}
				else{
					pushrect.pivot = _pushPivotL;
					_pushOut.localPosition = _pushOutL;
				}
				_arrowPath.localScale = new Vector3(data.sScale, 1, 1);
			}

			// Without a clip the bubble is not scaled in here; delayAgainShow alone times the page
			// and advances.
			if(_AudioClip!=null)
			{
				showDialog();
			}else
			{
				StartCoroutine(delayAgainShow());
			}
			_isBtnNextCan = false;
		}else
		{
			Close();
		}

	}

	public void showDialog()
	{
		// A 0.5 s scale-in; only on completion are taps allowed, the auto-hide timer started and
		// _playcb told.
		_pushOut.DOScale(new Vector3(1, 1, 1), 0.5f).OnComplete(()=>
			{
				_isBtnNextCan = true;
				m_hideCoroutine = StartCoroutine(delayHideDialog());
				if(_playcb != null)
					_playcb(_talkDataIndex);
			}
		);
	}

	IEnumerator delayHideDialog()
	{
		yield return new WaitForSeconds(_delayTime);
		hideDialog();
	}

	/// <summary>
	/// The bubble scales out over 0.5 s and againShow advances after 0.7 s, which is 0.2 s after
	/// the scale-out ends.
	/// </summary>
	public void hideDialog()
	{
		if(_stopcb != null)
			_stopcb(_talkDataIndex);

		_pushOut.DOScale(new Vector3(0, 0, 1), 0.5f);
		m_againCoroutine = StartCoroutine(againShow());
	}

	/// <summary>
	/// _playcb fires after 0.5 s and the next page follows after _delayTime more; voTime 2 gives
	/// 0.5 + 2.5 = 3 s per page.
	/// </summary>
	IEnumerator delayAgainShow()
	{
		yield return new WaitForSeconds(0.5f);
		if(_playcb != null)
				_playcb(_talkDataIndex);

		yield return new WaitForSeconds(_delayTime);
		_talkDataIndex ++;
		setDialogData();
	}

	IEnumerator againShow()
	{
		yield return new WaitForSeconds(0.7f);
		_talkDataIndex ++;
		setDialogData();
	}

	/// <summary>
	/// _endcb runs only after the 0.5 s scale-out, right before the object is destroyed.
	/// </summary>
	protected virtual void Close()
	{
        _pushOut.DOScale(new Vector3(0, 0, 1), 0.5f).OnComplete(() => 
        {
            if (_endcb != null)
                _endcb();
            Destroy(gameObject);
        }
        );
    }

	void loadCsvData(System.Action endcbl = null)
	{
		TextAsset csvFile = Resources.Load (_csvPath) as TextAsset;
		// Row 0 holds the column names; each later row with a page number becomes one page, so a
		// blank line is skipped. Empty or missing cells are skipped, so a missing enableMask stays 0.
		List<List<string>> allData = MyDecode(csvFile.ToString());
		// Cells are matched to columns by header name; unknown columns are ignored.
		List<string> _titleName = allData[0];
		int hang = allData.Count;
		int lie = allData[0].Count;
		for (int i = 1; i < hang; i++) {
			List<string> temp = allData [i];
			DataDialog data = new DataDialog (); ;
			int currentindex = 0;
			data.ableMask = 0;
			// Stops at the shorter of header and row, so cells beyond the header are dropped.
			for (int j = 0; j < lie && j < temp.Count; j++) {
				string value = temp[j];
				if(string.IsNullOrEmpty(value))
					continue;
				switch(_titleName[j].ToString())
				{
					case "page":
						// int.Parse throws on a non-numeric cell in any numeric column.
						currentindex = int.Parse(value);
						break;
					case "words":
						data.talkWords = value;
						break;
					case "voPath":
						data.musicpath = value;
						break;
					case "voTime":
						data.time = int.Parse(value);
						break;
					case "leftOrRight":
						data.sScale = int.Parse(value);
						break;
					case "enableMask":
						data.ableMask = int.Parse(value);
						break;
				}

			}
			// Rows whose page is 0 or below are skipped; a repeated page number makes
			// Dictionary.Add throw.
			if (currentindex > 0)
				_talkData.Add(currentindex, data);
		}
		if (endcbl != null)
			endcbl ();
	}

	/// <summary>
	/// Fields are split on '@' and rows end at '\r', with a following '\n' skipped; a lone '\n' is
	/// kept as field text. A quote at a field's start opens quoting, where "" yields one quote and
	/// '@' or '\r' are kept as text. For example, "a@b\r\n" gives one row, ["a","b"].
	/// </summary>
	public List<List<string>> MyDecode(string text)
    {
        if (text == null)
        {
            return null;
        }

        List<List<string>> table = new List<List<string>>();
        List<string> row = new List<string>();
        string entryText = string.Empty;
        bool insideQuotes = false;
        bool beginningOfEntry = true;
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (insideQuotes)
            {
                if (c == '"')
                {
                    if (i < text.Length - 1 && text[i + 1] == '"')
                    {
                        entryText += '"';
                        ++i;
                    }
                    else
                    {
                        insideQuotes = false;
                    }
                }
                else
                {
                    entryText += c;
                }
            }
            else
            {
                switch (c)
                {
                    case '@':
                        row.Add(entryText);
                        entryText = string.Empty;
                        beginningOfEntry = true;
                        break;
                    case '"':
                        if (beginningOfEntry == true)
                        {
                            insideQuotes = true;
                        }
                        else
                        {
                            entryText += c;
                        }
                        break;
                    case '\r':
                        // "a@\r" gives ["a",""], and a blank line gives [""], whose empty page
                        // cell loadCsvData skips.
                        if (entryText.Length > 0 || beginningOfEntry)
                        {
                            row.Add(entryText);
                            entryText = string.Empty;
                        }
                        table.Add(row);
                        row = new List<string>();
                        beginningOfEntry = true;
                        if (i < text.Length - 1 && text[i + 1] == '\n')
                            ++i;
                        break;
                    default:
                        beginningOfEntry = false;
                        entryText += c;
                        break;
                }
            }
        }

        // This adds text left after the last '\r'; "a@b" still yields ["a","b"].
        if (entryText.Length > 0 || (beginningOfEntry && row.Count > 0))
        {
            row.Add(entryText);
        }
        if (row.Count > 0)
        {
            table.Add(row);
        }

        return table;
    }
	/// <summary>
	/// One page: ableMask 1 centres the bubble, sScale picks the side and arrow scale, and time in
	/// seconds is used only without a clip.
	/// </summary>
	struct DataDialog
	{
		public string talkWords;
		public string musicpath;
		public int time;
		public int sScale;
		public int ableMask;
	}

}
