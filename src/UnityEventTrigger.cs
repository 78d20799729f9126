/*
 * Invokes a UnityEvent whenever a collider carrying Controller_Runner enters, and in the editor
 * draws the trigger shape and lines to the event's targets. Two sets track which colliders are
 * inside. Enter and stay callbacks mark colliders seen in the current physics step, and
 * FixedUpdate treats any tracked collider not marked since its last check as having left.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class UnityEventTrigger : MonoBehaviour 
{
	public UnityEvent PlayerEntered;

	Collider m_collider;
	bool m_hasUpdated;

	/// <summary>
	/// Colliders currently believed to be inside the trigger.
	/// </summary>
	HashSet<Collider> m_collidersInTrigger = new HashSet<Collider>();
	/// <summary>
	/// Colliders reported by enter or stay callbacks since the last check; this set is cleared
	/// after each FixedUpdate check.
	/// </summary>
	HashSet<Collider> m_confirmedColliders = new HashSet<Collider>();

	void Awake()
	{
		m_collider = GetComponent<Collider>();
	}

	/// <summary>
	/// The first call only arms the check, because no trigger callbacks have been recorded yet and
	/// every collider would look exited.
	/// </summary>
	void FixedUpdate()
	{
		if (m_hasUpdated)
		{
			bool anyExited = false;
			foreach (Collider collider in m_collidersInTrigger)
			{
				if (!m_confirmedColliders.Contains(collider))
				{
					anyExited = true;
					ColliderExit(collider);
				}
			}

			if (anyExited)
			{
				// The set is rebuilt rather than edited because it is being enumerated above;
				// rebuilding drops the colliders that were not confirmed.
				m_collidersInTrigger = new HashSet<Collider>(m_confirmedColliders);
			}

			m_confirmedColliders.Clear();
		}
		else
		{
			m_hasUpdated = true;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		m_confirmedColliders.Add(other);
		m_collidersInTrigger.Add(other);
		ColliderEnter(other);
	}

	void OnTriggerStay(Collider other)
	{
		m_confirmedColliders.Add(other);
		// A collider reported by stay that is not tracked, for example one dropped by a rebuild,
		// is treated as a new entry.
		if (!m_collidersInTrigger.Contains(other))
		{
			m_collidersInTrigger.Add(other);
			ColliderEnter(other);
		}
		ColliderStay(other);
	}

	void OnTriggerExit(Collider other)
	{
		m_collidersInTrigger.Remove(other);
		ColliderExit(other);
	}

	void ColliderEnter(Collider other)
	{
		Controller_Runner controller = other.GetComponent<Controller_Runner>();
		// The event fires on every entry by a runner, including re-entries after an exit.
		if (controller != null && PlayerEntered != null)
		{
			PlayerEntered.Invoke();
		}
	}

	void ColliderStay(Collider other) {}
	void ColliderExit(Collider other) {}

	void OnDrawGizmos()
	{
		if (m_collider == null)
		{
			m_collider = GetComponent<Collider>();
		}

		Vector3 objPosition = transform.position;

		if (m_collider != null)
		{
			Gizmos.color = Color.green * 0.6f;
			Matrix4x4 oldMatrix = Gizmos.matrix;
			Gizmos.matrix = transform.localToWorldMatrix;

			// Sphere and box shapes are drawn with their local center and size, because the gizmo
			// matrix is the object's local-to-world transform.
			SphereCollider sphereCollider = m_collider as SphereCollider;
			if (sphereCollider != null)
			{
				Gizmos.DrawWireSphere(sphereCollider.center, sphereCollider.radius);
				objPosition += sphereCollider.center;
			}
			else
			{
				BoxCollider boxCollider = m_collider as BoxCollider;
				if (boxCollider != null)
				{
					Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
					objPosition += boxCollider.center;
				}
				else
				{
					Gizmos.DrawWireCube(m_collider.bounds.center, m_collider.bounds.size);
					objPosition += m_collider.bounds.center;
				}
			}

			Gizmos.matrix = oldMatrix;
		}

		if (PlayerEntered != null)
		{
			Gizmos.color = Color.white * 0.8f;
			// Only persistent listeners set in the inspector are counted, and a line is drawn to
			// each target that is a MonoBehaviour.
			int count = PlayerEntered.GetPersistentEventCount();
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour obj = PlayerEntered.GetPersistentTarget(i) as MonoBehaviour;
				if (obj != null)
				{
					Gizmos.DrawLine(objPosition, obj.transform.position);
				}
			}
		}

		Gizmos.DrawIcon(objPosition + Vector3.up * 0.5f, "icon_trigger");
	}
}
