using UnityEngine;
using DG.Tweening;

/// <summary>
/// L6页面管理
/// </summary>
public class L6PageManager : GamePageManager
{
	public L6TableContent _scene;

	// 老关卡数据初始化
	protected override void Init()
	{
		
	}

	/// <summary>
	/// 载入视频动画结束
	/// </summary>
	protected override void OnLoadingRemoved()
	{
        // The level's lock screen is shown first; the scene starts only from its callback.
        ShowSceneLock(GameData.Instance.CurrentLevelId, () =>
        {
            _scene.beganGame();
        });
    }

	// 从主菜单解锁关卡回调
	protected override void OnUnlockLevels()
	{
		
	}

	/// <summary>
	/// 模特解锁动画结束回调
	/// </summary>
	protected override void OnUnlockContents()
	{
		
	}
}
