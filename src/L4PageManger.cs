/*
 * Once the loading screen has been removed, runs the scene lock check for the current level and
 * then starts the level with beganGame.
 */
using UnityEngine;

public class L4PageManger : GamePageManager
{
    //公共
    public L4MakeRyaContent _scene;

    protected override void Init()
    {

    }
    protected override void OnLoadingRemoved()
    {
        ShowSceneLock(GameData.Instance.CurrentLevelId, () =>
        {
            _scene.beganGame();
        }
        );
    }
}
