 /*
  * Scene manager for level pages that, once the loading screen is removed, shows the scene lock
  * for the current level id with an empty completion callback. Its Init and unlock hooks do
  * nothing.
  */
 using UnityEngine;
 using System;
 
 
 
 /// <summary>
 /// 场景管理器
 /// </summary>
 public class LevelManager : GamePageManager
 {
     public UIController uiController;
 
     protected override void Start()
     {
         base.Start();
     }
 
     protected override void Init()
     {
     }
 
     protected override void OnLoadingRemoved()
     {
         ShowSceneLock(GameData.Instance.CurrentLevelId, () =>
         {
         });
       
     }
     #region 闭包方式
 
     static Action gx;

    #endregion

    #region ContentsLock

    protected override void OnUnlockContents()
 	{
		
	}

	#endregion
 
     #region LevelLock

    protected override void OnUnlockLevels()
 	{
		
	}

	#endregion
}
