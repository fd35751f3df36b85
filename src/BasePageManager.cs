using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the page managers: preloads the page, then calls PreLoadComplete.
/// </summary>
public class BasePageManager : MonoBehaviour
{
	public const string EVENT_REMOVE_LOADING = "event_remove_loading";

	protected virtual void Start()
	{
		StartPreLoad();
	}

	protected void StartPreLoad()
	{
		StartCoroutine(PreLoad());
	}

	// The page's objects are all built by the time the next frame runs. Under the loading overlay
	// the page takes over its removal at once, before the overlay's own load ends and removes it too.
	IEnumerator PreLoad()
	{
		if (SceneLoading2.current == null)
			yield return null;
		PreLoadComplete();
	}

	protected virtual void PreLoadComplete()
	{
	}

	protected virtual void OnDestroy()
	{
	}
}
