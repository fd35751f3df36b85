using UnityEngine;

/// <summary>
/// Base of the dialogue pop-up and the level UIs.
/// </summary>
public class UIManager : MonoBehaviour
{
	protected Transform _transform;

	protected virtual void Awake()
	{
		_transform = transform;
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}
}
