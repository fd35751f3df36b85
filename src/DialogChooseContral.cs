/*
 * Shows a two-option choice dialog that slides in from the right of the Canvas, stores which
 * option was tapped and slides back out before reporting the choice. ShowDialogChoose creates the
 * dialog, setWords labels it, and Start positions it and wires up the buttons. A tap goes to
 * onChooseTouch, which records the choice and calls Close. Close reports the choice through
 * _Callback and then destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;


public class DialogChooseContral : MonoBehaviour {

	public Action<bool> _Callback;
	private UIButtonDown[] _btndowns;

	private float _wordMidY;
	/// <summary>
	/// Instantiates the DialogChoose prefab from the resources path under projectPrivateSymbol and
	/// parents it under the root "/Canvas" with zero local position and unit scale. If there is no
	/// Canvas, the method returns null instead of the component.
	/// </summary>
	public static DialogChooseContral ShowDialogChoose() {
		UnityEngine.Object obj = ResourcesLoader.loadResources (GameData.Instance.projectPrivateSymbol+"/DialogChoose");
		GameObject  dout = (GameObject)GameObject.Instantiate(obj);
		Transform tparent = GameObject.Find ("/Canvas")?.transform;
		if (tparent != null) {
			dout.transform.SetParent(tparent);
			dout.transform.localPosition=Vector3.zero;
			dout.transform.localScale=Vector3.one;
			return dout.GetComponent<DialogChooseContral>();
		}
		return null;
	}

	public void  setWords(string word1,string word2){
		string[] words = {word1,
		          		  word2};
		// Child Text components are paired with the two words in the order GetComponentsInChildren
		// returns them.
		Text[]  texts = transform.GetComponentsInChildren<Text> ();
		for(int i=0;i<texts.Length;i++){
			texts[i].text = words[i];
		}
	}

	void Start () {
		// The dialog starts 800 units to the right and slides to x 0 in 0.6 s. miny and maxy start
		// at extreme values so the first button sets both.
		float miny = 65535,maxy =-65535 ;
		transform.localPosition = new Vector3(800,0,0);
		transform.DOLocalMoveX (0, 0.6f);
		_btndowns = transform.GetComponentsInChildren<UIButtonDown> ();
		for (int i=0;i<_btndowns.Length;i++) {
			_btndowns[i].AddListener (onChooseTouch);
			miny = _btndowns[i].transform.localPosition.y<=miny?(_btndowns[i].transform.localPosition.y):miny;
			maxy = _btndowns[i].transform.localPosition.y>=maxy?(_btndowns[i].transform.localPosition.y):maxy;
		}
		// This is the middle of the buttons' local y range. For example, buttons at y -50 and 70
		// give -50 + 120/2 = 10.
		_wordMidY = miny+(maxy-miny)/2;
	}

	private bool _chooseone;
	void onChooseTouch(GameObject obj){

		// The choice depends only on the tapped object's name: a name starting with "1" means
		// true, and any other name means false.
		if (obj.name.StartsWith ("1")) {
			_chooseone=true;
		}else{
			_chooseone = false;
		}

		// Every listener is detached before Close runs, so further taps during the exit tween
		// cannot start a second Close.
		for (int i=0;i<_btndowns.Length;i++) {
			_btndowns[i].RemoveListener (onChooseTouch);
		}
		Close ();
	}

	void Close(){
		// Waits 0.5 s, slides to x 800 over 0.6 s, and only when that finishes invokes the
		// callback and destroys the dialog.
		transform.DOLocalMoveX (800, 0.6f).SetDelay (0.5f).OnComplete (() => {
			if(_Callback!=null)
				_Callback(_chooseone);
			GameObject.Destroy (gameObject);
		});
	
	}

	/// <summary>
	/// This overload squashes the given object's x scale to zero after 0.8 s, then reports the
	/// choice and destroys the dialog.
	/// </summary>
	void Close(GameObject obj){
		obj.transform.DOScaleX (0f, 0.4f).SetDelay (0.8f).OnComplete( () => {
			if(_Callback!=null)
				_Callback(_chooseone);
			GameObject.Destroy (gameObject);
		});
	}
}
