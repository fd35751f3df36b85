/*
 * Shows a lock image over a locked tool and, while locked, listens to three Messenger unlock
 * events. Each of those events, or a successful purchase started by a tap, asks UnlockManager
 * whether the item is still locked. Unlocking clears isLocked, stops listening, removes the image
 * and raises UnlockedAction once.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The store lock on a tool (the level locks the tool itself): a lock image child. A tap starts the
/// purchase of shopType; once that pack is bought the lock goes and UnlockedAction runs.
/// </summary>
public class LockIcon : MonoBehaviour, IPointerDownHandler
{
    public UnlockManager.UnLockTime unlockTime;
    public Sprite lockSprite;
    public string id;
    public bool isLocked;
    public Vector3 lockImgPos;
    public StoreManager.MiniStoreType shopType;
    public event Action<LockIcon> UnlockedAction;

    private GameObject m_lockImg;
    /// <summary>
    /// Whether the three listeners are registered, so stopListening removes them at most once,
    /// whether it is called from unlock or from OnDestroy.
    /// </summary>
    private bool m_listening;

    void Start() {
        // An icon that is unlocked at Start builds no image and registers no listeners.
        if (!isLocked) {
            return;
        }
        m_lockImg = new GameObject("LockImg");
        m_lockImg.transform.SetParent(transform, false);
        m_lockImg.transform.localPosition = lockImgPos;
        m_lockImg.AddComponent<Image>().sprite = lockSprite;
        m_listening = true;
        Messenger.AddListener("event_unlock_decoration", checkUnlock);
        Messenger.AddListener("event_unlock_levels", checkUnlock);
        Messenger.AddListener("event_unlock_full", checkUnlock);
    }

    void OnDestroy() {
        stopListening();
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (isLocked && isActiveAndEnabled) {
            // A failed purchase (ok false) changes nothing. A successful one still asks
            // UnlockManager through checkUnlock instead of opening the lock outright.
            StoreManager.Buy(shopType, (bool ok) => {
                if (ok) {
                    checkUnlock();
                }
            });
        }
    }

    void checkUnlock() {
        // The isLocked check keeps a second event, arriving after the unlock, from raising
        // UnlockedAction again.
        if (isLocked && !UnlockManager.instance.Islocked(unlockTime, id, shopType)) {
            unlock();
        }
    }

    void unlock() {
        isLocked = false;
        stopListening();
        if (m_lockImg != null) {
            Destroy(m_lockImg);
            m_lockImg = null;
        }
        if (UnlockedAction != null) {
            UnlockedAction(this);
        }
    }

    void stopListening() {
        if (m_listening) {
            m_listening = false;
            Messenger.RemoveListener("event_unlock_decoration", checkUnlock);
            Messenger.RemoveListener("event_unlock_levels", checkUnlock);
            Messenger.RemoveListener("event_unlock_full", checkUnlock);
        }
    }
}
