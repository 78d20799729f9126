using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalMessenger {
	/// <summary>
	/// Maps each event name to one multicast delegate holding all its listeners; a value can be
	/// null when the name exists but has no listeners left.
	/// </summary>
	public static Dictionary<string, Delegate> m_eventTable = new Dictionary<string, Delegate>();

	public delegate void Callback();

	public delegate void Callback<T>(T arg1);

	public delegate void Callback<T, U>(T arg1, U arg2);

	public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

	/// <summary>
	/// Drops every event name and listener at once, so later broadcasts reach nothing until
	/// listeners are added again.
	/// </summary>
	public static void CleanUp() {
		m_eventTable.Clear();
	}

	static void AddKey(string eventType) {
		if (!m_eventTable.ContainsKey(eventType)) {
			m_eventTable.Add(eventType, null);
		}
	}

	static void RemoveKey(string eventType) {
		if (m_eventTable.ContainsKey(eventType)) {
			m_eventTable.Remove(eventType);
		}
	}

	public static Delegate GetListener(string eventType) {
		if (m_eventTable.ContainsKey(eventType) && m_eventTable[eventType] != null) {
			return m_eventTable[eventType];
		}

		return null;
	}

	public static void AddListener(string eventType, Callback callbackEvent) {
		AddKey(eventType);
		// Each event name carries one callback signature: if the stored delegate has another type
		// this cast throws InvalidCastException, while a null entry casts fine and the + simply
		// stores the new callback.
		m_eventTable[eventType] = (Callback) m_eventTable[eventType] + callbackEvent;
	}

	public static void RemoveListener(string eventType, Callback callbackEvent) {
		// Removing the last listener leaves the key with a null value; a further call on that key
		// takes the else branch and deletes the key.
		if (GetListener(eventType) != null) {
			m_eventTable[eventType] = (Callback) m_eventTable[eventType] - callbackEvent;
		} else {
			RemoveKey(eventType);
		}
	}

	public static void Broadcast(string eventType) {
		// The as cast yields null when the listeners were added with other argument types, so such
		// a broadcast invokes nothing instead of throwing.
		Callback action = GetListener(eventType) as Callback;
		if (action != null) {
			// Listeners run in the order they were added, and an exception from one stops those
			// after it.
			action();
		}
	}

	public static void AddListener<T>(string eventType, Callback<T> callbackEvent) {
		AddKey(eventType);
		m_eventTable[eventType] = (Callback<T>) m_eventTable[eventType] + callbackEvent;
	}

	public static void RemoveListener<T>(string eventType, Callback<T> callbackEvent) {
		if (GetListener(eventType) != null) {
			m_eventTable[eventType] = (Callback<T>) m_eventTable[eventType] - callbackEvent;
		} else {
			RemoveKey(eventType);
		}
	}

	public static void Broadcast<T>(string eventType, T arg1) {
		Callback<T> action = GetListener(eventType) as Callback<T>;
		if (action != null) {
			action(arg1);
		}
	}

	public static void AddListener<T, U>(string eventType, Callback<T, U> callbackEvent) {
		AddKey(eventType);
		m_eventTable[eventType] = (Callback<T, U>) m_eventTable[eventType] + callbackEvent;
	}

	public static void RemoveListener<T, U>(string eventType, Callback<T, U> callbackEvent) {
		if (GetListener(eventType) != null) {
			m_eventTable[eventType] = (Callback<T, U>) m_eventTable[eventType] - callbackEvent;
		} else {
			RemoveKey(eventType);
		}
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2) {
		Callback<T, U> action = GetListener(eventType) as Callback<T, U>;
		if (action != null) {
			action(arg1, arg2);
		}
	}

	public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> callbackEvent) {
		AddKey(eventType);
		// The same one-signature rule holds: the stored type must match Callback<T, U, V> exactly,
		// argument order included.
		m_eventTable[eventType] = (Callback<T, U, V>) m_eventTable[eventType] + callbackEvent;
	}

	public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> callbackEvent) {
		if (GetListener(eventType) != null) {
			m_eventTable[eventType] = (Callback<T, U, V>) m_eventTable[eventType] - callbackEvent;
		} else {
			RemoveKey(eventType);
		}
	}

	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) {
		// Type arguments inferred at the call site must match the registered ones, so broadcasting
		// an int does not reach listeners taking long.
		Callback<T, U, V> action = GetListener(eventType) as Callback<T, U, V>;
		if (action != null) {
			action(arg1, arg2, arg3);
		}
	}
}
