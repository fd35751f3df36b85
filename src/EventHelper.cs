public class EventHelper {
	public const string ScreenName_Home = "comb1.0_home";
	public const string ScreenName_Story = "comb1.0_story";
	public const string ScreenName_Map = "comb1.0_map";

	public static string[] LevelScreenNames = new string[]{"comb1.0_core_room_decoration", "comb1.0_core_dressup", 
	 "comb1.0_core_make_sushi", "comb1.0_core_dressup_boy", "comb1.0_core_makeup", "comb1.0_noncore_tableset", "comb1.0_core_clean_up"};

	public static void sendScreenEvent(string _eventName, bool isShowCBCP = false){
		UnityEngine.Debug.Log ("ScreenEvent-------->" + _eventName);
		ModuleManager.Instance.EnterModule (_eventName, isShowCBCP);
	}

	public static void sendEventByScene(string _sceneName){
		if (_sceneName.Equals (MySceneManager.HomeScene)) {
			#if !UNITY_EDITOR
			sendScreenEvent (EventHelper.ScreenName_Home, false);
			#endif
		} else if (_sceneName.Equals (MySceneManager.StoryScene)) {
			#if !UNITY_EDITOR
			sendScreenEvent (EventHelper.ScreenName_Story, false);
			#endif
		} else if (_sceneName.Equals (MySceneManager.MapScene)) {
			if (GameData.Instance.ShowAdsInMH && !UnlockManager.instance.isFullUnlocked && !UnlockManager.instance.isAdsUnlocked) {
			}
			#if !UNITY_EDITOR
			sendScreenEvent (EventHelper.ScreenName_Map, false);
			#endif
		}else{
			for (int i = 0; i < MySceneManager.LevelScenes.Length; i++) {
				if (_sceneName.Equals(MySceneManager.LevelScenes[i]) && i < LevelScreenNames.Length) {
					#if !UNITY_EDITOR
					sendScreenEvent (LevelScreenNames [i], false);
					#endif
					break;
				}
			}
		}
	}
}
