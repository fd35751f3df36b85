/*
 * Once loading is removed, the scene lock for the current level is shown, and the shop scene
 * starts after it.
 */
using UnityEngine;

public class L2PageManager : GamePageManager {
	public L2ShopScene _scene;
	protected override void Init()
	{
		
	}
	protected override void OnLoadingRemoved()
	{
		ShowSceneLock (GameData.Instance.CurrentLevelId, () => {
			_scene.beganGame ();
		});
	}
	
}
