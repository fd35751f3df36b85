/*
 * Once the loading screen is removed, shows the scene lock for the current level and, in its
 * callback, starts L5MakeAdrContent's phone sequence.
 */
using UnityEngine;

public class L5PageManager : GamePageManager
{
    public L5MakeAdrContent _scene;

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ShowSceneLock (GameData.Instance.CurrentLevelId, ()=>{
            _scene.beganGame();
        });
    }

    #region implemented abstract members of GamePageManager

    protected override void OnUnlockContents ()
    {
    }

    protected override void OnUnlockLevels ()
    {
    }

    #endregion
}
