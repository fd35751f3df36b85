/*
 * Offers static wrappers over Resources.Load and LoadAll, and a lazily made, persistent instance
 * that reads images from StreamingAssets in coroutines. loadStreamingAssets starts LoadImage on
 * that instance, which waits a frame, reads the file into a Texture2D, wraps it in a centred
 * Sprite when asked, and passes the result to the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Loads from Resources, and images from StreamingAssets in a coroutine.
/// </summary>
public class ResourcesLoader : MonoBehaviour
{
	private static ResourcesLoader m_instance;

	public static ResourcesLoader Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("[ResourcesLoader]");
				// DontDestroyOnLoad keeps the holder and its running coroutines alive across scene
				// changes.
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<ResourcesLoader>();
			}
			return m_instance;
		}
	}

	public static UnityEngine.Object loadResources(string path)
	{
		return Resources.Load(path);
	}

	public static UnityEngine.Object[] loadAllResource(string path)
	{
		return Resources.LoadAll(path);
	}

	/// <summary>
	/// The callback gets a Texture2D, or a Sprite when T is Sprite; null when the file is missing.
	/// </summary>
	public void loadStreamingAssets<T>(string path, Action<UnityEngine.Object> callback) where T : UnityEngine.Object
	{
		StartCoroutine(LoadImage(path, typeof(T) == typeof(Sprite), callback));
	}

	public void loadStreamingAssets(string path, Action<UnityEngine.Object> callback)
	{
		loadStreamingAssets<Sprite>(path, callback);
	}

	IEnumerator LoadImage(string path, bool asSprite, Action<UnityEngine.Object> callback)
	{
		string file = Path.Combine(Application.streamingAssetsPath, path);
		// The callback therefore always runs on a later frame, never inside the
		// loadStreamingAssets call.
		yield return null;
		UnityEngine.Object result = null;
		if (File.Exists(file))
		{
			// The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded
			// image.
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(File.ReadAllBytes(file));
			tex.name = Path.GetFileNameWithoutExtension(file);
			result = tex;
			if (asSprite)
			{
				Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				sprite.name = tex.name;
				result = sprite;
			}
		}
		if (callback != null)
			callback(result);
	}
}
