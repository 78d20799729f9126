using UnityEngine;

// An actor's senses. While AwarenessEnabled, an actor with no target picks the nearest living
// player or civilian that is within its awareness distance, or within its vision distance and
// field of vision (degrees either side of its facing); a shot (TARGET_ALERT) within its hearing
// distance gives it the shooter. An override below 0 leaves the AwarenessDesc value in force.
// A target that leaves the scene is dropped, and so is every target once the actor leaves it (back
// to the pool). ChangeTarget marks a taunt as a priority target.
public class AwarenessManager : MonoBehaviour
{
	public static bool AwarenessEnabled = false;

	public AwarenessDesc m_desc;

	private IActor m_owner;
	private IActor m_target;

	public IActor Target
	{
		get { return m_target; }
		set
		{
			m_target = value;
			PriorityTarget = false;
		}
	}

	public bool PriorityTarget { get; private set; }

	public float AwarenessDistanceOverride { get; set; } = -1f;
	public float FieldOfVisionOverride { get; set; } = -1f;
	public float HearingDistanceOverride { get; set; } = -1f;
	public float VisionDistanceOverride { get; set; } = -1f;

	private float AwarenessDistance { get { return AwarenessDistanceOverride < 0f ? m_desc.m_awarenessDistance : AwarenessDistanceOverride; } }
	private float FieldOfVision { get { return FieldOfVisionOverride < 0f ? m_desc.m_fieldOfVision : FieldOfVisionOverride; } }
	private float HearingDistance { get { return HearingDistanceOverride < 0f ? m_desc.m_hearingDistance : HearingDistanceOverride; } }
	private float VisionDistance { get { return VisionDistanceOverride < 0f ? m_desc.m_visionDistance : VisionDistanceOverride; } }

	public void ChangeTarget(IActor target)
	{
		Target = target;
		PriorityTarget = true;
	}

	void Awake()
	{
		m_owner = GetComponent(typeof(IActor)) as IActor;
		if (m_desc == null)
		{
			m_desc = ScriptableObject.CreateInstance<AwarenessDesc>();
		}
	}

	void OnEnable()
	{
		GlobalMessenger.AddListener<IActor>(BroadcastMessages.TARGET_ALERT, OnTargetAlert);
	}

	void OnDisable()
	{
		GlobalMessenger.RemoveListener<IActor>(BroadcastMessages.TARGET_ALERT, OnTargetAlert);
		Target = null;
	}

	void Update()
	{
		if (m_target != null && !IsInScene(m_target))
		{
			Target = null;
		}
		if (m_target == null && CanSense())
		{
			IActor seen = FindVisibleTarget();
			if (seen != null)
			{
				Target = seen;
			}
		}
	}

	private void OnTargetAlert(IActor shooter)
	{
		if (m_target != null || !CanSense() || shooter == null || shooter == m_owner || shooter.IsDead || !IsInScene(shooter))
		{
			return;
		}
		if (Vector3.Distance(shooter.Position, transform.position) <= HearingDistance)
		{
			Target = shooter;
		}
	}

	private bool CanSense()
	{
		return AwarenessEnabled && isActiveAndEnabled && (m_owner == null || !m_owner.IsDead);
	}

	private IActor FindVisibleTarget()
	{
		IActor best = null;
		float bestDistance = float.MaxValue;
		Game game = Game.Instance();
		if (game != null && game.Player != null)
		{
			ConsiderTarget(game.Player, ref best, ref bestDistance);
		}
		foreach (Controller_NPC npc in FindObjectsOfType<Controller_NPC>())
		{
			if (npc.m_active && !npc.Driving)
			{
				ConsiderTarget(npc, ref best, ref bestDistance);
			}
		}
		return best;
	}

	private void ConsiderTarget(IActor candidate, ref IActor best, ref float bestDistance)
	{
		if (candidate == m_owner || candidate.IsDead || !IsInScene(candidate))
		{
			return;
		}
		Vector3 offset = candidate.Position - transform.position;
		float distance = offset.magnitude;
		bool sensed = distance <= AwarenessDistance
			|| (distance <= VisionDistance && Vector3.Angle(transform.forward, offset) <= FieldOfVision);
		if (sensed && distance < bestDistance)
		{
			best = candidate;
			bestDistance = distance;
		}
	}

	private static bool IsInScene(IActor actor)
	{
		Component component = actor as Component;
		return component != null && component.gameObject.activeInHierarchy;
	}
}
