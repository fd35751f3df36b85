/*
 * Keeps one combined delegate per event name; adding appends a handler, and removing drops it and
 * deletes the entry once no handler is left.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named events whose listeners take no argument.
/// </summary>
public static class Messenger
{
	static readonly Dictionary<string, Action> m_events = new Dictionary<string, Action>();

	public static void AddListener(string eventName, Action handler)
	{
		Action current;
		// On a miss current stays null, and null + handler is just the handler.
		m_events.TryGetValue(eventName, out current);
		m_events[eventName] = current + handler;
	}

	public static void RemoveListener(string eventName, Action handler)
	{
		Action current;
		if (!m_events.TryGetValue(eventName, out current))
			return;
		current -= handler;
		if (current == null)
			m_events.Remove(eventName);
		else
			m_events[eventName] = current;
	}

	public static void DispatchEvent(string eventName)
	{
		Action current;
		// Dispatching a name with no listeners does nothing.
		if (m_events.TryGetValue(eventName, out current))
			current();
	}
}
