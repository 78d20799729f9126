// Stand-in for the Unity engine (UnityEngine.Serialization, UnityEngine.Internal): attributes.
// Plain: they only carry their value.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
		public string oldName { get; }
	}
}

namespace UnityEngine.Internal
{
	// No script uses an attribute of this namespace, but InputManager imports it, so the namespace must exist.
	[AttributeUsage(AttributeTargets.Method)]
	public class ExcludeFromDocsAttribute : Attribute
	{
	}
}
