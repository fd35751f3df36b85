/*
 * Once loading is removed, the scene lock for the current level is shown, and the level-one
 * decoration scene starts after it.
 */
using UnityEngine;

public class L1Page : GamePageManager {
	public L1DecorationContent _scene;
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
