// Stand-in for the GoKit tween library (Go, GoTween, GoTweenChain, GoTweenConfig, GoSpline).
// Plain: no timing and no easing. A tween sets its end values at once when it starts (Go.to, Go.addTween,
// playForward), then calls its update and completion handlers. Properties and fields are set by name through
// reflection (private ones too); a relative value is added to the current one.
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

public static class Go
{
	static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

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
		_tweens.Add(tween);
		tween.playForward();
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
}

public abstract class AbstractGoTween
{
	public int id;
	internal bool isDone;
	protected Action<AbstractGoTween> _onComplete;
	protected Action<AbstractGoTween> _onUpdate;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		_onComplete = onComplete;
	}

	public void playForward()
	{
		if (isDone)
			return;
		isDone = true;
		run();
		_onUpdate?.Invoke(this);
		_onComplete?.Invoke(this);
		Go.removeTween(this);
	}

	public void destroy()
	{
		isDone = true;
		Go.removeTween(this);
	}

	protected abstract void run();
}

public class GoTween : AbstractGoTween
{
	internal readonly object target;
	readonly GoTweenConfig _config;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		_config = config;
		id = config.id;
		_onComplete = config.onCompleteHandler;
		_onUpdate = config.onUpdateHandler;
	}

	protected override void run()
	{
		foreach (Action<object> apply in _config.properties)
			apply(target);
	}
}

public class GoTweenChain : AbstractGoTween
{
	readonly List<AbstractGoTween> _items = new List<AbstractGoTween>();

	public GoTweenChain appendDelay(float delay)
	{
		return this;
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

	protected override void run()
	{
		foreach (AbstractGoTween tween in _items)
			tween.playForward();
	}
}

public class GoTweenConfig
{
	internal readonly List<Action<object>> properties = new List<Action<object>>();
	internal int id;
	internal Action<AbstractGoTween> onCompleteHandler;
	internal Action<AbstractGoTween> onUpdateHandler;

	public GoTweenConfig floatProp(string propName, float endValue, bool isRelative = false)
	{
		properties.Add(t => SetMember(t, propName, v => isRelative ? (float)v() + endValue : endValue));
		return this;
	}

	public GoTweenConfig vector3Prop(string propName, Vector3 endValue, bool isRelative = false)
	{
		properties.Add(t => SetMember(t, propName, v => isRelative ? (Vector3)v() + endValue : endValue));
		return this;
	}

	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Transform tr = (Transform)t;
			Vector3 end = path.getPointOnPath(1f);
			tr.position = isRelative ? tr.position + end : end;
		});
		return this;
	}

	public GoTweenConfig rotation(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Transform tr = (Transform)t;
			tr.eulerAngles = isRelative ? tr.eulerAngles + endValue : endValue;
		});
		return this;
	}

	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Transform tr = (Transform)t;
			tr.rotation = isRelative ? tr.rotation * endValue : endValue;
		});
		return this;
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(t =>
		{
			Transform tr = (Transform)t;
			tr.localScale = isRelative ? tr.localScale + endValue : endValue;
		});
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		return this;
	}

	public GoTweenConfig setEaseCurve(AnimationCurve easeCurve)
	{
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType setUpdateType)
	{
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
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

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	static void SetMember(object target, string name, Func<Func<object>, object> value)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			PropertyInfo property = type.GetProperty(name, Flags);
			if (property != null)
			{
				property.SetValue(target, value(() => property.GetValue(target)));
				return;
			}
			FieldInfo field = type.GetField(name, Flags);
			if (field != null)
			{
				field.SetValue(target, value(() => field.GetValue(target)));
				return;
			}
		}
		Debug.LogError("GoTween: " + target.GetType().Name + " has no property or field named " + name);
	}
}

public class GoSpline
{
	readonly Vector3[] _nodes;

	public GoSpline(Vector3[] nodes, bool useStraightLines = false)
	{
		_nodes = nodes;
	}

	public Vector3 getPointOnPath(float t)
	{
		if (_nodes.Length == 1)
			return _nodes[0];
		float total = 0f;
		for (int i = 1; i < _nodes.Length; i++)
			total += Vector3.Distance(_nodes[i - 1], _nodes[i]);
		float left = Mathf.Clamp01(t) * total;
		for (int i = 1; i < _nodes.Length; i++)
		{
			float length = Vector3.Distance(_nodes[i - 1], _nodes[i]);
			if (left <= length && length > 0f)
				return Vector3.Lerp(_nodes[i - 1], _nodes[i], left / length);
			left -= length;
		}
		return _nodes[_nodes.Length - 1];
	}
}
