using UnityEngine;

/// <summary>
/// The awareness descriptor that specifies how a character's enemy
/// awareness radii are defined.
/// </summary>
[CreateAssetMenu(menuName = "Desc/Awareness")]
public class AwarenessDesc : Desc 
{
	/// <summary>
	/// Simple spherical radius awareness
	/// </summary>
	public float m_awarenessDistance = 6.0f;
	public float m_fieldOfVision = 15.0f;
	public float m_hearingDistance = 20.0f;
	/// <summary>
	/// All four values are in the same units as the defaults; m_fieldOfVision is presumably an
	/// angle but its use is not shown.
	/// </summary>
	public float m_visionDistance = 10.0f;

	// If true, it means when this character dies we should clear the global agro target
	public bool  m_clearTargetOnDeath = false;
}
