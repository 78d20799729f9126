// Stand-in for the Unity engine (UnityEngine): Animator, Animation and the animation asset types.
// Plain: no states, no clips play, no blending; the Animator stores the parameters set on it so they
// read back, and root motion is whatever movement the host hands it for the frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
		readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		[SerializeField] RuntimeAnimatorController m_Controller;
		Vector3 m_DeltaPosition;
		Quaternion m_DeltaRotation = Quaternion.identity;

		// FNV-1a: the same name always gives the same id, so a name and its hash reach one parameter.
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name ?? "")
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int)hash;
		}

		public float speed { get; set; } = 1f;
		public int layerCount { get { return 1; } }

		// A new controller starts from its own defaults, as in Unity: set parameters and layer weights are dropped.
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				if (ReferenceEquals(m_Controller, value)) return;
				m_Controller = value;
				m_Parameters.Clear();
				m_LayerWeights.Clear();
			}
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_Parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { m_Parameters[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetFloat(int id, float value) { m_Parameters[id] = value; }

		// A trigger is a bool that stays set until reset (no state consumes it here).
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { m_Parameters[id] = true; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { m_Parameters[id] = false; }

		T Get<T>(int id)
		{
			object value;
			return m_Parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T);
		}

		public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex)
		{
			float weight;
			return m_LayerWeights.TryGetValue(layerIndex, out weight) ? weight : (layerIndex == 0 ? 1f : 0f);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
		public void StopPlayback() { }
		public void Rebind() { }
		public void Update(float deltaTime) { }

		public Vector3 deltaPosition { get { return m_DeltaPosition; } }
		public Vector3 rootPosition { get { return transform.position + m_DeltaPosition; } }
		public Quaternion rootRotation { get { return m_DeltaRotation * transform.rotation; } }

		internal void SetRootMotion(Vector3 delta, Quaternion deltaRotation)
		{
			m_DeltaPosition = delta;
			m_DeltaRotation = deltaRotation;
		}
	}

	public struct AnimatorStateInfo
	{
		public int tagHash { get { return 0; } }
		public int fullPathHash { get { return 0; } }
		public float normalizedTime { get { return 0f; } }
		public float length { get { return 0f; } }
	}

	public class RuntimeAnimatorController : Object { }

	public class AnimatorOverrideController : RuntimeAnimatorController { }

	public class AnimationClip : Object { }

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class AnimationEvent
	{
		public Object objectReferenceParameter { get; set; }
	}

	// Legacy animation: states exist for the names asked for; nothing plays.
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_States.TryGetValue(name, out state))
				{
					state = new AnimationState();
					m_States[name] = state;
				}
				return state;
			}
		}

		public bool Play() { return false; }
		public bool Play(string animation) { return false; }
		public IEnumerator GetEnumerator() { return m_States.Values.GetEnumerator(); }
	}

	public class AnimationState
	{
		public float speed { get; set; } = 1f;
	}
}
