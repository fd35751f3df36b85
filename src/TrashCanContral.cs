/*
 * Slides the trash can in and out and shakes it in response to Messenger events. The listeners are
 * added in OnEnable and removed in OnDisable. It rests 1.4 units to the right until
 * "show_trash_can" slides it to x 0.
 */
using UnityEngine;
using DG.Tweening;

public class TrashCanContral : MonoBehaviour {

	Transform _trashCanTr;
	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3 (1.4f, 0, 0);
		_trashCanTr = transform.Find ("trashCan");
	}

	void OnEnable(){
		Messenger.AddListener("show_trash_can",OnButotnShow);
		Messenger.AddListener("hide_trash_can",OnButtonHide);
		Messenger.AddListener("shake_trash_can",shakeTrashCan);
	}

	void OnDisable(){
		Messenger.RemoveListener("show_trash_can",OnButotnShow);
		Messenger.RemoveListener("hide_trash_can",OnButtonHide);
		Messenger.RemoveListener("shake_trash_can",shakeTrashCan);
	}

	void OnButotnShow(){
		// Killing the running tweens first lets a show or hide interrupt the opposite slide
		// instead of fighting it.
		DOTween.Kill (transform, false);
		transform.DOLocalMoveX (0, 0.3f).SetEase (Ease.OutBack);
	}

	void OnButtonHide(){
		DOTween.Kill (transform, false);
		transform.DOLocalMoveX (1.4f, 0.3f);
	}

	bool playingshake = false;

	void shakeTrashCan(){
		// A shake requested mid-shake is ignored. A shake tilts to -30°, swings to 30° and settles
		// at 0° over 0.6 s.
		if (!playingshake) {
			playingshake = true;
			Sequence shakeSequence = DOTween.Sequence();
			shakeSequence.Append(_trashCanTr.DOLocalRotate(new Vector3(0,0,-30),0.15f));
			shakeSequence.Append(_trashCanTr.DOLocalRotate(new Vector3(0,0,30f),0.3f));
			shakeSequence.Append(_trashCanTr.DOLocalRotate(new Vector3(0,0,0f),0.15f));
			shakeSequence.OnComplete(()=>{
				playingshake = false;
			});
		}
	}
}
