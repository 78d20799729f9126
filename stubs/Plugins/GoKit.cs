// Stand-in for the GoKit tween library (Go, GoTween, GoTweenChain, GoTweenConfig, GoSpline).
// As GoKit: Go is a component on a "GoKit" object that it makes on first use; each frame it moves every added tween
// on by the frame's time (scaled, or unscaled for TimeScaleIndependentUpdate), after its delay, through its ease
// (curve or type), from the values that the properties had when it began to its end values, set by name through
// reflection (private ones too; a relative value is added to the start), calls its update handler each step and
// its completion handler at the end. A chain runs its items one after another. A tween whose target object was
// destroyed is dropped.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	SineInOut,
	QuadOut,
	CubicIn,
	ElasticOut
}

public enum GoUpdateType
{
	Update,
	TimeScaleIndependentUpdate
}

public class Go : MonoBehaviour
{
	static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();
	static readonly List<AbstractGoTween> _running = new List<AbstractGoTween>();
	static Go _instance;

	static Go()
	{
		Engine.WorldReset += () => _tweens.Clear();
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (tween.isDone || _tweens.Contains(tween))
			return;
		if (_instance == null)
		{
			_instance = new GameObject("GoKit").AddComponent<Go>();
			DontDestroyOnLoad(_instance.gameObject);
		}
		_tweens.Add(tween);
	}

	public static bool removeTween(AbstractGoTween tween)
	{
		return _tweens.Remove(tween);
	}

	public static List<AbstractGoTween> tweensWithId(int id)
	{
		List<AbstractGoTween> list = null;
		foreach (AbstractGoTween tween in _tweens)
		{
			if (tween.id == id)
			{
				if (list == null)
					list = new List<AbstractGoTween>();
				list.Add(tween);
			}
		}
		return list;
	}

	public static List<GoTween> tweensWithTarget(object target, bool traverseCollections = false)
	{
		List<GoTween> list = new List<GoTween>();
		foreach (AbstractGoTween tween in _tweens)
		{
			if (tween is GoTween t && Equals(t.target, target))
				list.Add(t);
			else if (traverseCollections && tween is GoTweenChain chain)
				list.AddRange(chain.tweensWithTarget(target));
		}
		return list;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (GoTween tween in tweensWithTarget(target, true))
			tween.destroy();
	}

	void Update()
	{
		_running.Clear();
		_running.AddRange(_tweens);
		foreach (AbstractGoTween tween in _running)
		{
			if (!_tweens.Contains(tween))
				continue;
			if (tween.tick(tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) >= 0f)
				_tweens.Remove(tween);
		}
	}
}

public abstract class AbstractGoTween
{
	public int id;
	internal bool isDone;
	internal GoUpdateType updateType;
	protected Action<AbstractGoTween> _onComplete;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		_onComplete = onComplete;
	}

	// A tween plays once it is added to Go.
	public void playForward()
	{
	}

	public void destroy()
	{
		isDone = true;
		Go.removeTween(this);
	}

	// Moves the tween on by dt; gives the time left over once it has ended, or -1 while it runs.
	internal float tick(float dt)
	{
		if (isDone)
			return dt;
		float left = run(dt);
		if (left >= 0f)
		{
			isDone = true;
			_onComplete?.Invoke(this);
		}
		return left;
	}

	protected abstract float run(float dt);
}

public class GoTween : AbstractGoTween
{
	internal readonly object target;
	readonly float _duration;
	readonly GoTweenConfig _config;
	float _delay, _elapsed;
	List<Action<float>> _setters;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		_duration = duration;
		_config = config;
		_delay = config.delay;
		id = config.id;
		updateType = config.updateType;
		_onComplete = config.onCompleteHandler;
	}

	protected override float run(float dt)
	{
		if (target is UnityEngine.Object o && o == null)
		{
			_onComplete = null;
			return dt;
		}
		float wait = Mathf.Min(dt, _delay);
		_delay -= wait;
		dt -= wait;
		if (_delay > 0f)
			return -1f;
		if (_setters == null)
		{
			_setters = new List<Action<float>>();
			foreach (Func<object, Action<float>> property in _config.properties)
				_setters.Add(property(target));
		}
		_elapsed += dt;
		float t = _duration <= 0f ? 1f : Mathf.Min(_elapsed / _duration, 1f);
		float k = _config.easeCurve != null ? _config.easeCurve.Evaluate(t) : GoTweenConfig.Ease(_config.easeType, t);
		foreach (Action<float> set in _setters)
			set(k);
		_config.onUpdateHandler?.Invoke(this);
		return t < 1f ? -1f : _elapsed - _duration;
	}
}

public class GoTweenChain : AbstractGoTween
{
	readonly List<AbstractGoTween> _items = new List<AbstractGoTween>();
	int _current;

	public GoTweenChain appendDelay(float delay)
	{
		return append(new GoTween(null, delay, new GoTweenConfig()));
	}

	public GoTweenChain append(AbstractGoTween tween)
	{
		_items.Add(tween);
		return this;
	}

	internal IEnumerable<GoTween> tweensWithTarget(object target)
	{
		foreach (AbstractGoTween tween in _items)
			if (tween is GoTween t && !t.isDone && Equals(t.target, target))
				yield return t;
	}

	protected override float run(float dt)
	{
		for (; _current < _items.Count; _current++)
		{
			dt = _items[_current].tick(dt);
			if (dt < 0f)
				return -1f;
		}
		return dt;
	}
}

public class GoTweenConfig
{
	internal readonly List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
	internal int id;
	internal float delay;
	internal GoUpdateType updateType;
	internal GoEaseType easeType;
	internal AnimationCurve easeCurve;
	internal Action<AbstractGoTween> onCompleteHandler;
	internal Action<AbstractGoTween> onUpdateHandler;

	public GoTweenConfig floatProp(string propName, float endValue, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Member m = new Member(t, propName);
			if (!m.Found)
				return k => { };
			float start = (float)m.Get();
			float end = isRelative ? start + endValue : endValue;
			return k => m.Set(start + (end - start) * k);
		});
		return this;
	}

	public GoTweenConfig vector3Prop(string propName, Vector3 endValue, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Member m = new Member(t, propName);
			if (!m.Found)
				return k => { };
			Vector3 start = (Vector3)m.Get();
			Vector3 end = isRelative ? start + endValue : endValue;
			return k => m.Set(Vector3.LerpUnclamped(start, end, k));
		});
		return this;
	}

	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Transform tr = (Transform)t;
			Vector3 start = isRelative ? tr.position : Vector3.zero;
			return k => tr.position = start + path.getPointOnPath(k);
		});
		return this;
	}

	public GoTweenConfig rotation(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Transform tr = (Transform)t;
			Vector3 start = tr.eulerAngles;
			Vector3 end = isRelative ? start + endValue : endValue;
			return k => tr.eulerAngles = Vector3.LerpUnclamped(start, end, k);
		});
		return this;
	}

	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Transform tr = (Transform)t;
			Quaternion start = tr.rotation;
			Quaternion end = isRelative ? start * endValue : endValue;
			return k => tr.rotation = Quaternion.Slerp(start, end, k);
		});
		return this;
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Transform tr = (Transform)t;
			Vector3 start = tr.localScale;
			Vector3 end = isRelative ? start + endValue : endValue;
			return k => tr.localScale = Vector3.LerpUnclamped(start, end, k);
		});
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setEaseCurve(AnimationCurve easeCurve)
	{
		this.easeCurve = easeCurve;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType setUpdateType)
	{
		updateType = setUpdateType;
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setId(int id)
	{
		this.id = id;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate)
	{
		onUpdateHandler = onUpdate;
		return this;
	}

	internal static float Ease(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.SineInOut: return -0.5f * (MathF.Cos(Mathf.PI * t) - 1f);
			case GoEaseType.QuadOut: return -t * (t - 2f);
			case GoEaseType.CubicIn: return t * t * t;
			case GoEaseType.ElasticOut: return t <= 0f || t >= 1f ? t : MathF.Pow(2f, -10f * t) * MathF.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
			default: return t;
		}
	}

	// A property or field of the target found by name (private ones too, in base types as well).
	class Member
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly object _target;
		readonly PropertyInfo _property;
		readonly FieldInfo _field;

		public Member(object target, string name)
		{
			_target = target;
			for (Type type = target.GetType(); type != null && _property == null && _field == null; type = type.BaseType)
			{
				_property = type.GetProperty(name, Flags);
				_field = _property == null ? type.GetField(name, Flags) : null;
			}
			if (_property == null && _field == null)
				Debug.LogError("GoTween: " + target.GetType().Name + " has no property or field named " + name);
		}

		public bool Found { get { return _property != null || _field != null; } }

		public object Get() { return _property != null ? _property.GetValue(_target) : _field.GetValue(_target); }

		public void Set(object value)
		{
			if (_property != null)
				_property.SetValue(_target, value);
			else
				_field.SetValue(_target, value);
		}
	}
}

public class GoSpline
{
	readonly Vector3[] _nodes;
	readonly float[] _lengths;
	readonly float _total;

	/// <summary>
	/// useStraightLines is ignored: the path is always straight segments from node to node, whereas
	/// GoKit curves through the nodes unless that flag is set.
	/// </summary>
	public GoSpline(Vector3[] nodes, bool useStraightLines = false)
	{
		_nodes = nodes;
		_lengths = new float[nodes.Length];
		for (int i = 1; i < nodes.Length; i++)
		{
			_lengths[i] = Vector3.Distance(nodes[i - 1], nodes[i]);
			_total += _lengths[i];
		}
	}

	public Vector3 getPointOnPath(float t)
	{
		if (_nodes.Length == 1)
			return _nodes[0];
		float left = Mathf.Clamp01(t) * _total;
		for (int i = 1; i < _nodes.Length; i++)
		{
			if (left <= _lengths[i] && _lengths[i] > 0f)
				return Vector3.Lerp(_nodes[i - 1], _nodes[i], left / _lengths[i]);
			left -= _lengths[i];
		}
		return _nodes[_nodes.Length - 1];
	}
}
