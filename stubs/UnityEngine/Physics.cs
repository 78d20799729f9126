// Stand-in for the Unity engine (UnityEngine): physics queries, colliders, rigidbodies and layers.
// Plain: no simulation and no collision world; a cast or an overlap hits only what the host or a test reports through
// Engine.CastHits or Engine.OverlapHits (else nothing), forces have no effect, and a RaycastHit is only what the caller puts in it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		static RaycastHit[] Cast(Ray ray, float radius, float maxDistance)
		{
			return (Engine.CastHits != null ? Engine.CastHits(ray, radius, maxDistance) : null) ?? new RaycastHit[0];
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = Cast(ray, 0f, maxDistance).Where(h => h.collider != null && (layerMask & (1 << h.collider.gameObject.layer)) != 0).OrderBy(h => h.distance).ToArray();
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		/// <summary>
		/// Unlike Raycast, these RaycastAll and SphereCastAll calls return every reported hit as
		/// given, with no layer filter; Unity's default mask would drop colliders on the Ignore
		/// Raycast layer.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray, 0f, Mathf.Infinity); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return Cast(new Ray(origin, direction), 0f, maxDistance); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius) { return Cast(ray, radius, Mathf.Infinity); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) { return Cast(new Ray(origin, direction), radius, maxDistance); }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return (Engine.OverlapHits != null ? Engine.OverlapHits(position, radius) : null) ?? new Collider[0]; }
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }
	}

	public struct RaycastHit
	{
		// Unity's collider has no setter: here the caller that builds a hit (a test, the host) sets it.
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names come from this fixed table rather than the project's layer settings, so a
		/// layer the project defines beyond these gives -1 here, as Unity does only for an
		/// undefined layer.
		/// </summary>
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "Enemy", 8 }, { "NPC", 9 },
		};

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The bounds have no size here, so their closest point is the collider's position.
		public Vector3 ClosestPointOnBounds(Vector3 position) { return transform.position; }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
	}

	public class CharacterController : Collider { }

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeAll = 126,
	}

	public class Rigidbody : Component
	{
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] RigidbodyConstraints m_Constraints;

		public Vector3 velocity { get; set; }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { }
		public void Sleep() { }

		// Nothing is simulated, so every body is at rest.
		public bool IsSleeping() { return true; }
	}
}
