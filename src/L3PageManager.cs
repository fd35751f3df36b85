/*
 * After loading is removed, runs the lock check for the current level, then starts the cooking
 * scene.
 */
using UnityEngine;

public class L3PageManager : GamePageManager
{
	public L3CookContent _scene;
	
	protected override void Init()
	{
		
	}
	protected  override void OnLoadingRemoved ()
	{
		ShowSceneLock(GameData.Instance.CurrentLevelId, () =>
		              {
			_scene.beganGame ();	
		              });

	}
}
