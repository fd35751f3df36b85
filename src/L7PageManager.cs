/*
 * Once the loading screen is removed, ShowSceneLock for the current level gates
 * L7CleanContent.beganGame; the other hooks do nothing.
 */
using UnityEngine;

public class L7PageManager : GamePageManager {
    public L7CleanContent _scene;
	
	protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ShowSceneLock(GameData.Instance.CurrentLevelId, () => {
            _scene.beganGame();
        });
    }

    protected override void OnUnlockContents()
    {
    }

    protected override void OnUnlockLevels()
    {
    }	
}
