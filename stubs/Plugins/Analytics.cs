// Stand-in for the analytics and cross-promotion SDK (ModuleManager): logs each screen and remembers the last one.
using UnityEngine;

public class ModuleManager
{
	public static readonly ModuleManager Instance = new ModuleManager();
	public string LastModule;

	static ModuleManager() { EngineHost.OnReset += () => Instance.LastModule = null; }

	public void EnterModule(string screenName, bool showCrossPromotion)
	{
		LastModule = screenName;
		Debug.Log("EnterModule " + screenName + (showCrossPromotion ? " (cross promotion)" : ""));
	}
}
