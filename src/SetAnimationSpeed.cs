/*
 * On Start, gives every clip state in the attached Animation the speed m_animSpeed.
 */
using UnityEngine;

public class SetAnimationSpeed : MonoBehaviour
{
	public float m_animSpeed;

	private void Start()
	{
		Animation component = GetComponent<Animation>();
		foreach (AnimationState item in component)
		{
			item.speed = m_animSpeed;
		}
	}
}
