// Stand-in for the Unity engine (UnityEngine): the frame loop and the script lifecycle that the engine runs.
// `Engine` is the one non-Unity entry: the host program steps frames through it and registers its scene builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		class InvokeEntry { public MonoBehaviour owner; public string method; public float due, repeat; public int frame; }
		class DestroyEntry { public Object obj; public float due; }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<DestroyEntry> s_destroys = new List<DestroyEntry>();
		static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
		static readonly List<string> s_sceneOrder = new List<string>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_sceneLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
		static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
		internal static bool LoadingAsset;
		public static bool IsQuitting { get; private set; }

		// --- the host's hooks ---
		public static void RegisterScene(string sceneName, Action builder)
		{
			if (!s_sceneOrder.Contains(sceneName)) s_sceneOrder.Add(sceneName);
			s_sceneBuilders[sceneName] = builder;
		}
		internal static bool HasScene(string sceneName) { return s_sceneBuilders.ContainsKey(sceneName); }
		internal static int SceneIndex(string sceneName) { return s_sceneOrder.IndexOf(sceneName); }

		public static void Run(int frames, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < frames && !IsQuitting; i++) Step(deltaTime);
		}

		public static void Step(float deltaTime)
		{
			if (IsQuitting) return;
			Time.Advance(deltaTime);
			ProcessSceneLoads();
			RunPendingStarts();
			// Only scripts started by now run this frame (none starts later in it), so one list serves the three passes.
			MonoBehaviour[] scripts = SceneBehaviours().ToArray();
			// FixedUpdate runs exactly once per step whatever the delta time, while Unity runs it
			// zero, one or more times per frame to keep a fixed timestep.
			ForEachBehaviour(scripts, "FixedUpdate");
			ForEachBehaviour(scripts, "Update");
			RunInvokes();
			RunCoroutines(false);
			ForEachBehaviour(scripts, "LateUpdate");
			RunCoroutines(true);
			RunDestroys(false);
		}

		public static void Quit()
		{
			if (IsQuitting) return;
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			IsQuitting = true;
		}

		// Sends what the operating system would send when the player leaves or comes back to the game.
		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
			Broadcast("OnApplicationFocus", !paused);
		}

		// Ends the world: every object is destroyed, the clock, the assets and the preferences are read anew.
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
			s_objects.Clear(); s_pendingStart.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroys.Clear(); s_sceneLoads.Clear();
			Resources.Clear();
			PlayerPrefs.Reload();
			Time.Reset();
			Input.Reset();
			RenderSettings.Reset();
			CastHits = null;
			OverlapHits = null;
			SceneManager.s_active = default(Scene);
			IsQuitting = false;
			if (WorldReset != null) WorldReset();
		}

		// The SDK stand-ins drop what a finished world left in their statics (a new process starts without it).
		public static event Action WorldReset;

		// --- the engine's part that no stand-in does: the host or a test plays it ---
		// One finger at a screen point for the next frame.
		public static void Touch(TouchPhase phase, Vector3 position) { Input.SetTouch(phase, position); }
		// The root motion that the animation would give an animator this frame.
		public static void SetRootMotion(Animator animator, Vector3 delta, Quaternion deltaRotation) { animator.SetRootMotion(delta, deltaRotation); }
		// The hits of a cast (its ray, its radius, 0 for a ray, and its length) and the colliders of an overlap (its centre
		// and radius), as the collision world would give them.
		public static Func<Ray, float, float, RaycastHit[]> CastHits;
		public static Func<Vector3, float, Collider[]> OverlapHits;

		// --- objects ---
		internal static void Register(GameObject go) { s_objects.Add(go); }
		// A destroyed object has already left the list.
		internal static GameObject[] SceneObjects() { return s_objects.ToArray(); }
		// Each object's scripts are listed when it is reached, as the passes meet them.
		static IEnumerable<MonoBehaviour> SceneBehaviours() { return SceneObjects().SelectMany(g => g.Live().OfType<MonoBehaviour>().ToArray()); }

		static IEnumerable<GameObject> ActiveSubtree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.m_children.ToArray())
				if (c.gameObject.m_activeSelf)
					foreach (GameObject g in ActiveSubtree(c.gameObject)) yield return g;
		}

		internal static void HierarchyActivationChanged(GameObject go, bool wasActive)
		{
			if (!go.m_inScene || go.m_destroyed) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (GameObject g in ActiveSubtree(go).ToArray())
				foreach (MonoBehaviour mb in g.Live().OfType<MonoBehaviour>().ToArray())
				{
					if (now) Awaken(mb);
					else
					{
						Disable(mb);
						StopCoroutines(mb, c => true);
					}
				}
		}

		internal static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour mb) || c.m_destroyed || !c.gameObject.activeInHierarchy) return;
			if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_enableCalled = true;
				Call(mb, "OnEnable");
				if (!mb.m_started) s_pendingStart.Add(mb);
			}
		}

		internal static void AwakenAsset(ScriptableObject so)
		{
			Call(so, "Awake");
			Call(so, "OnEnable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.gameObject == null || !b.gameObject.m_inScene || !b.gameObject.activeInHierarchy) return;
			if (mb.enabled) Awaken(mb);
			else Disable(mb);
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.m_enableCalled) { mb.m_enableCalled = false; Call(mb, "OnDisable"); }
		}

		static void RunPendingStarts()
		{
			while (s_pendingStart.Count > 0)
			{
				MonoBehaviour[] batch = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					// A script destroyed in Awake or OnEnable gets no Start, as in Unity.
					if (mb.m_started || mb.m_destroyed || mb.m_destroyPending || mb.gameObject.m_destroyPending || !mb.isActiveAndEnabled) continue;
					mb.m_started = true;
					if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, "Start");
				}
			}
		}

		static void ForEachBehaviour(MonoBehaviour[] scripts, string message)
		{
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled) Call(mb, message);
		}

		static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in SceneBehaviours())
				if (!mb.m_destroyed && mb.isActiveAndEnabled) Invoke(mb, FindMethod(mb.GetType(), message, arg, true), arg);
		}

		// --- messages ---
		static MethodInfo FindMethod(Type type, string name, object arg, bool withArg)
		{
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && none == null) none = m;
					else if (ps.Length == 1 && one == null && (arg == null ? !ps[0].ParameterType.IsValueType || ps[0].HasDefaultValue : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
				}
				if (none != null || one != null) break;
			}
			return withArg && one != null ? one : none;
		}

		internal static object Call(Object target, string message)
		{
			MethodInfo m;
			if (!s_messages.TryGetValue((target.GetType(), message), out m))
				s_messages[(target.GetType(), message)] = m = FindMethod(target.GetType(), message, null, false);
			// Found without an argument, the method takes no parameter.
			return m == null ? null : Run(target, m, null);
		}

		static object Invoke(Object target, MethodInfo m, object arg)
		{
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			return Run(target, m, ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
		}

		static object Run(Object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); }
			return null;
		}

		internal static object CallMethod(MonoBehaviour target, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, arg, withArg);
			if (m == null) { Debug.LogError("Method " + name + " not found on " + target.GetType().Name); return null; }
			return Invoke(target, m, arg);
		}

		internal static void SendMessage(GameObject[] targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in go.Live().OfType<MonoBehaviour>().ToArray())
				{
					MethodInfo m = FindMethod(mb.GetType(), name, value, true);
					if (m == null) continue;
					received = true;
					Invoke(mb, m, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_root = routine, m_methodName = methodName };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in s_coroutines.Where(c => c.m_owner == (object)owner && which(c)).ToArray()) Finish(co);
		}

		static void Finish(Coroutine co) { co.m_done = true; s_coroutines.Remove(co); }

		static void Advance(Coroutine co)
		{
			while (true)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, co.m_owner); Finish(co); return; }
				if (co.m_done) return;
				if (!moved)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.m_stack.Push(nested); continue; }
				co.m_wait = y;
				co.m_frame = Time.frameCount;
				if (y is WaitForSeconds w) co.m_resumeAt = Time.time + w.m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.m_frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.m_resumeAt;
			if (w is CustomYieldInstruction c) return !c.keepWaiting;
			if (w is AsyncOperation a) return a.isDone;
			if (w is Coroutine other) return other.m_done;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co, endOfFrame)) Advance(co);
			}
		}

		// --- Invoke ---
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat, frame = Time.frameCount });
		}
		internal static void CancelInvokes(MonoBehaviour owner, string method) { s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return s_invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method)); }

		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(i)) continue;
				if (i.owner.m_destroyed) { s_invokes.Remove(i); continue; }
				if (Time.time < i.due || i.frame >= Time.frameCount) continue;
				if (i.repeat > 0f) i.due += i.repeat; else s_invokes.Remove(i);
				if (i.owner.gameObject.activeInHierarchy) CallMethod(i.owner, i.method, null, false);
			}
		}

		// --- Destroy ---
		internal static void ScheduleDestroy(Object obj, float t)
		{
			// An object made while an asset loads, or a component on one, is destroyed at once in
			// this stub, while Unity refuses to Destroy an asset and logs an error.
			if (obj is GameObject go && !go.m_inScene || obj is Component c && (c.gameObject == null || !c.gameObject.m_inScene)) { DestroyNow(obj); return; }
			s_destroys.Add(new DestroyEntry { obj = obj, due = Time.time + t });
			if (t <= 0f) obj.m_destroyPending = true;
		}

		static void RunDestroys(bool all)
		{
			foreach (DestroyEntry d in s_destroys.ToArray())
				if (all || Time.time >= d.due) { s_destroys.Remove(d); DestroyNow(d.obj); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				GameObject[] all = go.Descendants(true).ToArray();
				Component[] components = all.SelectMany(g => g.Live()).ToArray();
				// Every script is disabled, then destroyed, before any of them is gone, so OnDestroy still reaches its siblings.
				foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>()) Disable(mb);
				foreach (Component c in components) DestroyComponent(c, false);
				foreach (Component c in components) c.m_destroyed = true;
				foreach (GameObject g in all) { g.m_destroyed = true; s_objects.Remove(g); }
				go.transform.DetachFromParent();
			}
			else if (obj is Transform t) Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
			else if (obj is Component c) { DestroyComponent(c, true); c.gameObject.m_components.Remove(c); }
			else { Call(obj, "OnDisable"); Call(obj, "OnDestroy"); obj.m_destroyed = true; }
		}

		static void DestroyComponent(Component c, bool markDestroyed)
		{
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				if (mb.m_awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, x => true);
				CancelInvokes(mb, null);
			}
			if (markDestroyed) c.m_destroyed = true;
		}

		// --- scenes ---
		internal static AsyncOperation QueueSceneLoad(string name, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			s_sceneLoads.Add((name, mode, op));
			return op;
		}

		static void ProcessSceneLoads()
		{
			while (s_sceneLoads.Count > 0)
			{
				var load = s_sceneLoads[0];
				s_sceneLoads.RemoveAt(0);
				// A Single load clears the scene before the builder is looked up, so an unknown
				// scene name leaves an empty scene in this stub, while Unity logs an error for a
				// scene that is not in the build and loads nothing.
				if (load.mode == LoadSceneMode.Single)
				{
					// Every scheduled destroy runs here, including delayed ones that are not yet
					// due and ones on objects kept across loads, while Unity carries out a delayed
					// Destroy only when its time comes.
					RunDestroys(true);
					foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.m_dontDestroyOnLoad)) DestroyNow(go);
					SceneManager.s_active = new Scene(load.name, SceneIndex(load.name));
				}
				Action builder;
				if (s_sceneBuilders.TryGetValue(load.name, out builder))
				{
					// The log names what the scene brought in, where Unity would show it.
					int before = s_objects.Count;
					builder();
					Debug.Log("Scene '" + load.name + "' loaded: " + string.Join(", ", s_objects.Skip(before).Where(g => g.transform.parent == null).Select(g => g.name)));
				}
				else Debug.LogWarning("Scene '" + load.name + "' has no builder: an empty scene is loaded.");
				load.op.Complete();
				if (load.mode == LoadSceneMode.Single) Broadcast("OnLevelWasLoaded", SceneIndex(load.name));
			}
		}
	}
}
