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

	// The page's objects are all built before any Start, so the page takes the loading overlay over
	// at once, before the loader's own LoadScene would start removing it a second time.
	IEnumerator PreLoad()
	{
		PreLoadComplete();
		yield break;
	}

	protected virtual void PreLoadComplete()
	{
	}

	protected virtual void OnDestroy()
	{
	}
}
