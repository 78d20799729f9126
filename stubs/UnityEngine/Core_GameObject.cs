// Stand-in for the Unity engine (UnityEngine): GameObject, its components, active state, tags, layers and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_inScene;
		internal bool m_dontDestroyOnLoad;
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_inScene = !Engine.LoadingAsset;
			m_transform = (Transform)AttachComponent(new Transform());
			if (m_inScene) Engine.Register(this);
			if (components != null) foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is taken as a tag here, while Unity accepts only tags defined in the project
		/// and reports an error for others, in CompareTag and FindGameObjectWithTag as well.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any integer is taken as a layer here, while Unity accepts only layers 0 to 31 and logs
		/// an error for other values.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			Engine.HierarchyActivationChanged(this, was);
		}

		// The transform that a Transform or RectTransform component stands for: a RectTransform takes a plain
		// Transform's place (its values, parent and children).
		internal Transform UseTransform(Type type)
		{
			if (type == typeof(RectTransform) && !(m_transform is RectTransform))
			{
				Transform old = m_transform;
				m_components.Remove(old);
				old.m_destroyed = true;
				m_transform = new RectTransform { m_gameObject = this };
				m_components.Insert(0, m_transform);
				m_transform.TakeOver(old);
			}
			return m_transform;
		}

		internal Component AttachComponent(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && !t.IsAbstract && !t.IsInterface && GetComponent(t) == null) AddComponent(t);
			if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return UseTransform(componentType);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Serializer.FillDefaults(c, 0);
			AttachComponent(c);
			if (m_inScene && activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		internal IEnumerable<Component> Live() { return m_components.Where(c => !c.m_destroyed); }

		public Component GetComponent(Type type) { return Live().FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return Live().OfType<T>().ToArray(); }

		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in m_transform.m_children.ToArray())
				foreach (GameObject go in child.gameObject.Descendants(includeInactive)) yield return go;
		}
		internal IEnumerable<GameObject> Ancestors()
		{
			for (Transform t = m_transform; t != null; t = t.parent) yield return t.gameObject;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)Descendants(includeInactive).Select(g => g.GetComponent(typeof(T))).FirstOrDefault(c => c != null); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Typed(Descendants(includeInactive).SelectMany(g => g.Live().Where(type.IsInstanceOfType)), type); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public Component GetComponentInParent(Type type) { return Ancestors().Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(new[] { this }, methodName, value, options); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(Descendants(false).ToArray(), methodName, null, options); }

		public static GameObject Find(string name)
		{
			if (!name.Contains("/")) return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[0] || name.StartsWith("/") && go.transform.parent != null) continue;
				Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
	}
}
