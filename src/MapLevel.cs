/*
 * Controls one level marker on the map. Map calls showLocked, which picks a sprite from the lock
 * flag and a per-level state read through GameData.Instance.GetLevelIn. State 0 plays a
 * squash-and-pop with particles and writes 15, state 15 shows the shine sprite, and any other
 * state shows the unlock sprite. Clicks from SpriteTouch go to Map.OnClickButton and play a
 * squash-and-stretch bounce.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class MapLevel : MonoBehaviour
{
    Map _map;
    public int levelId;
    public Sprite lockSprite;
    public Sprite unlockSprite;
    public Sprite LockshineSprite;
    bool _isPlaying = false;
    /// <summary>
    /// Starts true, so a marker counts as locked until Map calls showLocked(false).
    /// </summary>
    private bool m_locked = true;

    public bool Locked
    {
        get { return this.m_locked; }
    }

    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<SpriteTouch>().onClick.AddListener(OnSpriteClick);
        // Map must sit on the object named "Canvas", or clicks have nowhere to go.
        _map = GameObject.Find("Canvas").GetComponent<Map>();
    }

    public void showLocked(bool islock, float delaytime = 0f)
    {
        m_locked = islock;
        if (!islock)
        {
            int islightstate = GameData.Instance.GetLevelIn(levelId);
            if (islightstate == 0)
            {
                GetComponent<SpriteRenderer>().sprite = lockSprite;
                // 15 is written before the tween starts; a later call that reads 15 takes the
                // branch below and only sets the shine sprite.
                GameData.Instance.SetLevelIn(levelId, 15);
                // With delaytime 1, the marker shrinks from 1.0–1.25 s and grows back with
                // overshoot from 1.25–1.5 s, then swaps to the shine sprite and spawns particles.
                transform.DOScale(Vector3.one / 2, 0.25f).SetDelay(delaytime).SetEase(Ease.InBack);
                transform.DOScale(Vector3.one, 0.25f).SetDelay(delaytime + 0.25f).SetEase(Ease.OutBack).OnComplete(
                    () =>
                    {
                        GetComponent<SpriteRenderer>().sprite = LockshineSprite;
                        showLevelInshinePart();
                    }
                );
            }
            else if (islightstate == 15)
            {
                GetComponent<SpriteRenderer>().sprite = LockshineSprite;
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = unlockSprite;
            }
        }
        else {
            GetComponent<SpriteRenderer>().sprite = lockSprite;
        }
    }

    void showLevelInshinePart()
    {
        // The particle prefab scales to 0.3 over 0.25 s, sits on the marker and plays the shiny
        // sound.
        GameObject go = Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_dress1"));
        go.transform.DOScale(0.3f, 0.25f);
        go.transform.SetParent(transform);
        go.transform.position = transform.position;
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
    }

    public void showPosition()
    {
        GetComponent<SpriteRenderer>().sprite = unlockSprite;
    }

    void OnSpriteClick()
    {
        // Re-clicks are blocked until the 0.35 s X sequence finishes.
        if (!_isPlaying)
        {
            _isPlaying = true;
            _map.OnClickButton(gameObject);
            Sequence _mySequence = DOTween.Sequence();
            // Each target is computed from localScale.x when the sequence is built; at scale 1, X
            // goes 0.7, 1.25, 0.9, 1 while Y goes 1.25, 0.7, 1.1, 1.
            _mySequence.Append(transform.DOScaleX(transform.localScale.x * 0.7f, 0.1f));
            _mySequence.Append(transform.DOScaleX(transform.localScale.x * 1.25f, 0.1f));
            _mySequence.Append(transform.DOScaleX(transform.localScale.x * 0.9f, 0.1f));
            _mySequence.Append(transform.DOScaleX(transform.localScale.x * 1f, 0.05f));
            _mySequence.Play().OnComplete(() => { _isPlaying = false; });

            Sequence _mySequence2 = DOTween.Sequence();
            _mySequence2.Append(transform.DOScaleY(transform.localScale.x * 1.25f, 0.1f));
            _mySequence2.Append(transform.DOScaleY(transform.localScale.x * 0.7f, 0.1f));
            _mySequence2.Append(transform.DOScaleY(transform.localScale.x * 1.1f, 0.1f));
            _mySequence2.Append(transform.DOScaleY(transform.localScale.x * 1f, 0.05f));
            _mySequence2.Play();
        }
    }

}
