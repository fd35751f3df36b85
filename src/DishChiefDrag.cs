/*
 * Records the pointer position on press and, on release, hands the press and release positions to
 * _dragcallback if one has been assigned.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DishChiefDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
	private Vector2 _touchDownPos;

	public Action<Vector2, Vector2> _dragcallback;

	private void Start()
	{
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_touchDownPos = eventData.position;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Vector2 position = eventData.position;
		if (_dragcallback != null)
		{
			_dragcallback(_touchDownPos, position);
		}
	}
}
