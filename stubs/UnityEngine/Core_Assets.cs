// Stand-in for the Unity engine (UnityEngine): Resources (assets read from Resources/<path>.json beside the program),
// the serializer that fills prefabs and assets from that JSON, Instantiate's copy, and JsonUtility.
// Asset format: {"type": "<class>", ...fields} for a ScriptableObject (or other asset), or a prefab
// {"name", "active", "tag", "layer", "components": [{"type", ...fields}], "children": [...]}; a field that references an
// asset is {"asset": "<load path>"}, one inside the same prefab {"ref": "<child path>"} (either with "component": "<class>"); a
// UnityEvent is a list of calls [{"target": <ref or asset>, "method": "Name", "argument": value}].
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using LitJson;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, string> s_files;

		static Dictionary<string, string> Files
		{
			get
			{
				if (s_files == null)
				{
					s_files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					string root = Path.Combine(AppContext.BaseDirectory, "Resources");
					if (Directory.Exists(root))
						foreach (string f in Directory.GetFiles(root, "*.json", SearchOption.AllDirectories))
							s_files[Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/')] = f;
				}
				return s_files;
			}
		}

		internal static void Clear() { s_cache.Clear(); s_files = null; }

		static Object LoadAsset(string path)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			Object asset;
			if (s_cache.TryGetValue(path, out asset) && asset != null) return asset;
			string file;
			if (!Files.TryGetValue(path, out file)) return null;
			return Serializer.LoadAsset(file, Path.GetFileName(path), a => s_cache[path] = a);
		}

		static Object AsType(Object asset, Type type)
		{
			if (asset == null || type == null || type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
			return null;
		}

		public static Object Load(string path) { return LoadAsset(path); }
		public static Object Load(string path, Type systemTypeInstance) { return AsType(LoadAsset(path), systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// The asset is loaded before the request is returned, and the same holds for the other two
		/// LoadAsync overloads. In Unity, LoadAsync loads in the background and the request
		/// finishes on a later frame.
		/// </summary>
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load(path, typeof(T))); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string prefix = path.Replace('\\', '/').Trim('/') + "/";
			return Object.Typed(Files.Keys.Where(k => prefix == "/" || k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || string.Equals(k + "/", prefix, StringComparison.OrdinalIgnoreCase))
				.OrderBy(k => k).Select(k => AsType(LoadAsset(k), systemTypeInstance)).Where(a => a != null), systemTypeInstance);
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		/// <summary>
		/// Nothing is unloaded here, and the operation is already complete when it is returned. In
		/// Unity, UnloadUnusedAssets frees the assets that nothing references and completes the
		/// operation later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			// A type derived from Object is created here like any other type. Unity's FromJson
			// instead throws for MonoBehaviour and ScriptableObject types and directs callers to
			// FromJsonOverwrite.
			object obj = Serializer.Create(type);
			// Populate also writes JSON keys that name a writable property, and it logs a warning
			// for any key that matches neither a field nor a property. Unity's JsonUtility reads
			// only serializable fields and skips other keys without a message.
			Serializer.Populate(obj, JsonMapper.ToObject(json), null);
			return obj;
		}
	}

	internal static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		public static Type FindType(string name)
		{
			Type t;
			if (s_types.TryGetValue(name, out t)) return t;
			for (int pass = 0; pass < 2 && t == null; pass++)
			{
				if (pass == 1)
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(IsScriptAssembly).ToArray())
						foreach (AssemblyName r in a.GetReferencedAssemblies())
							try { Assembly.Load(r); } catch (Exception) { }
				t = AppDomain.CurrentDomain.GetAssemblies().Where(IsScriptAssembly).SelectMany(a => a.GetTypes())
					.Where(x => (x.FullName == name || x.Name == name) && typeof(Object).IsAssignableFrom(x)).OrderBy(x => x.FullName == name ? 0 : 1).FirstOrDefault();
			}
			if (t == null) throw new ArgumentException("Unknown type '" + name + "' in an asset");
			return s_types[name] = t;
		}

		// The engine's own assembly and the ones built against it hold every type an asset can name.
		static bool IsScriptAssembly(Assembly a)
		{
			return a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == typeof(Object).Assembly.GetName().Name);
		}

		public static object Create(Type t)
		{
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEvent).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || t.Namespace == "System" || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsSerializable || t.Namespace == "UnityEngine";
		}

		public static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (s_fields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)
						&& !list.Any(x => x.Name == f.Name))
						list.Add(f);
			return s_fields[type] = list.ToArray();
		}

		// --- reading assets ---
		public static Object LoadAsset(string file, string name, Action<Object> register)
		{
			JsonData data = JsonMapper.ToObject(File.ReadAllText(file));
			bool loading = Engine.LoadingAsset;
			Engine.LoadingAsset = true;
			try
			{
				if (data.ContainsKey("type"))
				{
					Object asset = (Object)Create(FindType((string)data["type"]));
					asset.name = name;
					register(asset);
					Populate(asset, data, null);
					FillDefaults(asset, 0);
					if (asset is ScriptableObject so) Engine.AwakenAsset(so);
					return asset;
				}
				List<(Object, JsonData)> pending = new List<(Object, JsonData)>();
				GameObject root = BuildGameObject(data, null, pending);
				root.name = name;
				register(root);
				foreach (var (target, json) in pending) { Populate(target, json, root); FillDefaults(target, 0); }
				return root;
			}
			finally { Engine.LoadingAsset = loading; }
		}

		static GameObject BuildGameObject(JsonData data, Transform parent, List<(Object, JsonData)> pending)
		{
			GameObject go = new GameObject(data.ContainsKey("name") ? (string)data["name"] : "GameObject");
			if (data.ContainsKey("active")) go.m_activeSelf = (bool)data["active"];
			if (data.ContainsKey("tag")) go.tag = (string)data["tag"];
			if (data.ContainsKey("layer")) go.layer = (int)data["layer"];
			if (parent != null) go.transform.SetParent(parent, false);
			if (data.ContainsKey("components"))
				foreach (JsonData c in data["components"])
				{
					Type type = FindType((string)c["type"]);
					pending.Add((typeof(Transform).IsAssignableFrom(type) ? go.UseTransform(type) : go.AttachComponent((Component)Create(type)), c));
				}
			if (data.ContainsKey("children"))
				foreach (JsonData child in data["children"]) BuildGameObject(child, go.transform, pending);
			return go;
		}

		public static void Populate(object target, JsonData data, GameObject root)
		{
			Type type = target.GetType();
			foreach (string key in data.Keys)
			{
				if (key == "type") continue;
				JsonData value = data[key];
				FieldInfo f = SerializedFields(type).FirstOrDefault(x => x.Name == key);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root, f.GetValue(target))); continue; }
				PropertyInfo p = type.GetProperty(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p != null && p.CanWrite) p.SetValue(target, Convert(value, p.PropertyType, root, p.CanRead ? p.GetValue(target) : null));
				else Debug.LogWarning("Asset field '" + key + "' not found on " + type.Name);
			}
		}

		static object Convert(JsonData j, Type t, GameObject root, object existing)
		{
			if (j == null) return null;
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (j.ContainsKey("asset"))
				{
					Object asset = Resources.Load((string)j["asset"], t);
					return j.ContainsKey("component") && asset is GameObject prefab ? prefab.GetComponent(FindType((string)j["component"])) : asset;
				}
				string path = (string)j["ref"];
				GameObject go = path == "" ? root : root.transform.Find(path)?.gameObject;
				if (go == null) { Debug.LogError("Prefab reference '" + path + "' not found in " + root.name); return null; }
				if (j.ContainsKey("component")) return go.GetComponent(FindType((string)j["component"]));
				return t == typeof(GameObject) || t == typeof(Object) ? (object)go : go.GetComponent(t);
			}
			if (typeof(UnityEvent).IsAssignableFrom(t))
			{
				UnityEvent ev = (UnityEvent)(existing ?? Create(t));
				foreach (JsonData call in j)
					ev.m_calls.Add(new UnityEvent.PersistentCall
					{
						target = (Object)Convert(call["target"], typeof(Object), root, null),
						method = (string)call["method"],
						argument = call.ContainsKey("argument") ? Plain(call["argument"]) : null
					});
				return ev;
			}
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), j.Count);
				for (int i = 0; i < j.Count; i++) a.SetValue(Convert(j[i], t.GetElementType(), root, null), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonData item in j) list.Add(Convert(item, t.GetGenericArguments()[0], root, null));
				return list;
			}
			if (j.IsObject)
			{
				object obj = existing ?? Create(t);
				Populate(obj, j, root);
				return obj;
			}
			return ChangeType(Plain(j), t);
		}

		static object Plain(JsonData j)
		{
			if (j == null) return null;
			if (j.IsString) return (string)j;
			if (j.IsBoolean) return (bool)j;
			if (j.IsInt) return (int)j;
			if (j.IsLong) return (long)j;
			if (j.IsDouble) return (double)j;
			return j.ToJson();
		}

		public static object ChangeType(object value, Type t)
		{
			if (value == null || t.IsInstanceOfType(value)) return value;
			if (t.IsEnum) return value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, value);
			MethodInfo implicitOp = t.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsPrimitive);
			if (!t.IsPrimitive && implicitOp != null) return implicitOp.Invoke(null, new[] { System.Convert.ChangeType(value, implicitOp.GetParameters()[0].ParameterType) });
			return System.Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		// Unity's serializer leaves no serialized string, list, array or serializable class null.
		public static void FillDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(target);
				if (v == null)
				{
					if (t == typeof(string)) f.SetValue(target, "");
					else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					else if (!typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && (t.IsGenericType || typeof(UnityEvent).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) != null))
					{
						v = Activator.CreateInstance(t);
						f.SetValue(target, v);
					}
				}
				if (v is IList list)
				{
					Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					if (e.IsValueType || e == typeof(string) || typeof(Object).IsAssignableFrom(e) || e.IsAbstract) continue;
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] == null) list[i] = Activator.CreateInstance(e);
						FillDefaults(list[i], depth + 1);
					}
				}
				else if (v != null && !t.IsValueType && !(v is Object) && !(v is string) && !(v is UnityEvent)) FillDefaults(v, depth + 1);
			}
		}

		// --- Instantiate ---
		public static object Clone(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object o) { Object mapped; return map != null && map.TryGetValue(o, out mapped) ? mapped : o; }
			Type t = value.GetType();
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Clone(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Clone(item, map, depth + 1));
				return copy;
			}
			if (value is UnityEvent ev)
			{
				UnityEvent copy = (UnityEvent)Activator.CreateInstance(t);
				foreach (UnityEvent.PersistentCall c in ev.m_calls)
					copy.m_calls.Add(new UnityEvent.PersistentCall { target = (Object)Clone(c.target, map, depth), method = c.method, argument = c.argument });
				return copy;
			}
			if (t.IsValueType || depth > 7) return value;
			object clone = Create(t);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}

		public static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Clone(f.GetValue(from), map, depth));
		}
	}

	internal static class Cloner
	{
		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)Serializer.Create(original.GetType());
				Serializer.CopyFields(original, copy, null, 0);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so) Engine.AwakenAsset(so);
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> created = new List<GameObject>();
			bool loading = Engine.LoadingAsset;
			Engine.LoadingAsset = true;
			GameObject root;
			try { root = CloneTree(source, null, map, created); }
			finally { Engine.LoadingAsset = loading; }
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					Serializer.CopyFields(pair.Key, pair.Value, map, 0);
					Serializer.FillDefaults(pair.Value, 0);
				}
			root.name = source.name + "(Clone)";
			if (position != null) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
			foreach (GameObject go in created) { go.m_inScene = true; Engine.Register(go); }
			Engine.HierarchyActivationChanged(root, false);
			return original is Component c ? map[c] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
		{
			GameObject go = new GameObject(src.name);
			created.Add(go);
			map[src] = go;
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			if (src.transform is RectTransform srcRect) ((RectTransform)go.UseTransform(typeof(RectTransform))).sizeDelta = srcRect.sizeDelta;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src.transform] = go.transform;
			foreach (Component c in src.Live())
				if (!(c is Transform))
				{
					map[c] = go.AttachComponent((Component)Serializer.Create(c.GetType()));
					if (c is Behaviour b) ((Behaviour)map[c]).enabled = b.enabled;
				}
			foreach (Transform child in src.transform.m_children) CloneTree(child.gameObject, go.transform, map, created);
			return go;
		}
	}
}
