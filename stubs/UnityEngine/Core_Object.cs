// Stand-in for the Unity engine (UnityEngine): the base Object. Destroyed objects compare equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		internal bool m_destroyed, m_destroyPending;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public int GetInstanceID() { return m_id; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		// The enabled components of active scene objects (every caller asks for a component type).
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are searched, so asking for GameObject or for an asset type gives an
			// empty array here, while Unity returns such objects too.
			return Typed<Object>(Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components)
				.Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)), type);
		}

		// Unity hands back arrays of the asked type, so callers may cast them.
		internal static T[] Typed<T>(IEnumerable<T> items, Type type)
		{
			T[] list = items.ToArray();
			T[] typed = (T[])Array.CreateInstance(type.IsValueType || !typeof(T).IsAssignableFrom(type) ? typeof(T) : type, list.Length);
			Array.Copy(list, typed, list.Length);
			return typed;
		}
	}
}
