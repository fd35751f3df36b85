/*
 * Loads the Unity objects in an icon atlas folder and caches them by type string in one shared
 * instance. getAtlasResource returns a fresh array from the cache, or loads the folder on the
 * first request. unloadAtlasResources releases each cached asset with Resources.UnloadAsset and
 * removes the key, so the next request reloads from disk.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class AtlasResourceManager
{
	public static readonly AtlasResourceManager Instance = new AtlasResourceManager();

	/// <summary>
	/// Each list keeps only the non-null objects from a load.
	/// </summary>
	Dictionary<string, List<Object>> _objData = new Dictionary<string, List<Object>>();

	public AtlasResourceManager ()
	{
	}

	public Object[] getAtlasResource(string mType){
		Object[] os = new Object[0];
		if (_objData.ContainsKey (mType)) {
			os = _objData [mType].ToArray ();
		}
		else {
			os = loadAtlasResource (mType);
		}
		return os;
	}

	/// <summary>
	/// Builds &lt;symbol&gt;/Icon&lt;type&gt;/Atlas, e.g. type "1" gives DUG1002/Icon1/Atlas, and
	/// returns the raw array, which may still hold nulls that the cache skipped.
	/// </summary>
	Object[] loadAtlasResource(string mType){
		StringBuilder sb = new StringBuilder ();
		sb.Append (GameData.Instance.projectPrivateSymbol);
		sb.Append ("/Icon");
		sb.Append (mType);
		sb.Append ("/Atlas");
		Object[] os = ResourcesLoader.loadAllResource (sb.ToString ());
		if (!_objData.ContainsKey (mType)) {
			List<Object> ls = new List<Object> ();
			_objData.Add (mType, ls);
		}

		for (int i = 0; i < os.Length; i++) {
			if (os [i] != null) {
				_objData [mType].Add (os [i]);
			}
		}
		return os;
	}

	/**
	 * Unload the relevant resources of the mechanism
	 */
	public bool unloadAtlasResources(string mType){
		StringBuilder sb = new StringBuilder ();
		sb.Append (GameData.Instance.projectPrivateSymbol);
		sb.Append ("Icon");
		sb.Append (mType);
		sb.Append ("/Atlas");

		// A type that was never loaded, or was already unloaded, returns false and unloads
		// nothing.
		if (!_objData.ContainsKey (mType)) {
			Debug.Log ("Atlas no need to unload");
			return false;
		}

		for (int i = 0; i < _objData [mType].Count; i++) {
			if (_objData [mType][i] != null) {
				Resources.UnloadAsset (_objData [mType][i]);
			}
		}
		_objData.Remove (mType);

		return true;
	}
}
