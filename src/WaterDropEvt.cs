/*
 * Plays the drop sound when an animation event calls onAnimEventTouch.
 */
using UnityEngine;

public class WaterDropEvt : MonoBehaviour {
	void Start () {
	
	}
	
	public void onAnimEventTouch()
	{
		AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol+"/Tools/drop");
	}
}
