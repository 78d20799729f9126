// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and the persistent calls that
// an asset wires (as the inspector does), invoked by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal class PersistentCall { public Object target; public string method; public object argument; }
		internal List<PersistentCall> m_calls = new List<PersistentCall>();

		public int GetPersistentEventCount() { return m_calls.Count; }
		public string GetPersistentMethodName(int index) { return m_calls[index].method; }
		public Object GetPersistentTarget(int index) { return m_calls[index].target; }
		public abstract void RemoveAllListeners();

		protected void InvokePersistent(object[] args)
		{
			foreach (PersistentCall call in m_calls.ToArray())
			{
				if (call.target == null) continue;
				MethodInfo method = null;
				foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != call.method) continue;
					int n = m.GetParameters().Length;
					if (call.argument != null ? n == 1 : n == args.Length || n == 0) { method = m; if (n == (call.argument != null ? 1 : args.Length)) break; }
				}
				if (method == null) { Debug.LogError("Persistent call " + call.method + " not found on " + call.target.name); continue; }
				ParameterInfo[] ps = method.GetParameters();
				object[] values = ps.Length == 0 ? null : call.argument != null ? new[] { Serializer.ChangeType(call.argument, ps[0].ParameterType) } : args;
				try { method.Invoke(call.target, values); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException, call.target); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_listeners.Add(call); }
		public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }
		public override void RemoveAllListeners() { m_listeners.Clear(); }
		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (UnityAction a in m_listeners.ToArray()) a();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_listeners.Remove(call); }
		public override void RemoveAllListeners() { m_listeners.Clear(); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> a in m_listeners.ToArray()) a(arg0);
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		readonly List<UnityAction<T0, T1>> m_listeners = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) { m_listeners.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { m_listeners.Remove(call); }
		public override void RemoveAllListeners() { m_listeners.Clear(); }
		public void Invoke(T0 arg0, T1 arg1)
		{
			InvokePersistent(new object[] { arg0, arg1 });
			foreach (UnityAction<T0, T1> a in m_listeners.ToArray()) a(arg0, arg1);
		}
	}
}
