using System;

/// <summary>
/// The in-game store: buys the pack that opens a store type.
/// </summary>
public class StoreManager
{
	public enum MiniStoreType
	{
		DECORATION,
		LEVEL_SCENE
	}

	public static void Buy(MiniStoreType type, Action<bool> done = null)
	{
		string productId = type == MiniStoreType.DECORATION ? AppConfigs.Iapid_Decoration : AppConfigs.Iapid_Levels;
		UnlockManager.instance.Purchase(productId, done);
	}
}
