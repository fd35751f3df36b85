/*
 * Fades a full-screen black Image in, then types a fixed message into a Text one character at a
 * time while a typing sound loops, and finally calls _callback. Start chains the fade to
 * startshowWord, which sets _Updateen so Update begins revealing. Once the whole string shows,
 * Update stops the sound and schedules delayCallBack 0.8 seconds later.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BlackCover : MonoBehaviour
{
    private Image _black;
    private Text _Text;

    private bool _Updateen = false;

    private AudioClip _clip = null;
    /// <summary>
    /// The owner sets this after activating the object. It is read only after the fade and the
    /// typing end, so any time before then works.
    /// </summary>
    public System.Action _callback = null;

    private string _typeaudio = null;

    private int _frameCount = 0;
    private int _wordLength = 0;
    private string _word = @"What does this ""Moon"" mean? Who is behind all of this? How does he/she know everyone's secret? Let's find out in our next game!";

    private int perunm = 1;

    // Use this for initialization
    void Start()
    {
        _black = transform.Find("black").GetComponent<Image>();
        _Text = transform.Find("Text").GetComponent<Text>();
        _Text.text = string.Empty;
        // Text starts empty; typing begins after the 0.6 s delay plus the 1.5 s fade, about 2.1 s
        // after Start.
        _black.DOFade(1, 1.5f).SetDelay(0.6f).OnComplete(startshowWord);
    }

    private void startshowWord()
    {
        _Updateen = true;
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/DialogVo/DLevel_7/What does this Moon mean", 1, 0.3f);
        _typeaudio = AudioManager.Instance.PlayMusic(GameData.Instance.projectPrivateSymbol + "/UI/Type");
    }

    void Update()
    {
        if(_Updateen)
        {
            _frameCount++;
            // _frameCount reaches 4 on every fourth frame, so one character is added per four
            // frames, about 15 per second at 60 fps.
            if (_frameCount > 3)
            {
                _frameCount = 0;
                _wordLength++;
                _Text.text = _word.Substring(0, _wordLength);
                if (_wordLength >= _word.Length)
                {
                    if (_typeaudio != null)
                    {
                        AudioManager.Instance.StopMusicByGUID(_typeaudio);
                    }
                    _Updateen = false;
                    Invoke("delayCallBack", 0.8f);
                }
            }
        }
    }

    private void delayCallBack()
    {
        if (_callback != null)
        {
            _callback();
        }
    }
}
