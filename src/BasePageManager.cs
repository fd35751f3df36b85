using UnityEngine;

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

	// The page's objects are all built before any Start, so nothing is left to load: the page takes
	// the loading overlay over at once, before the loader's own LoadScene would remove it a second time.
	protected void StartPreLoad()
	{
		PreLoadComplete();
	}

	protected virtual void PreLoadComplete()
	{
	}

	protected virtual void OnDestroy()
	{
	}
}
