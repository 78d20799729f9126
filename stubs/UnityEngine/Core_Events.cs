// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and the persistent calls that
// an asset wires (as the inspector does), invoked by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		internal class PersistentCall { public Object target; public string method; public object argument; }
		internal List<PersistentCall> m_calls = new List<PersistentCall>();
		readonly List<UnityAction> m_listeners = new List<UnityAction>();

		public int GetPersistentEventCount() { return m_calls.Count; }
		public Object GetPersistentTarget(int index) { return m_calls[index].target; }
		public void AddListener(UnityAction call) { m_listeners.Add(call); }
		public void RemoveAllListeners() { m_listeners.Clear(); }

		public void Invoke()
		{
			// A persistent call names a method with no parameter, or with one that its argument fills.
			foreach (PersistentCall call in m_calls.ToArray())
			{
				if (call.target == null) continue;
				int n = call.argument != null ? 1 : 0;
				MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == call.method && m.GetParameters().Length == n);
				if (method == null) { Debug.LogError("Persistent call " + call.method + " not found on " + call.target.name); continue; }
				object[] values = n == 0 ? null : new[] { Serializer.ChangeType(call.argument, method.GetParameters()[0].ParameterType) };
				try { method.Invoke(call.target, values); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException, call.target); }
			}
			foreach (UnityAction a in m_listeners.ToArray()) a();
		}
	}
}
