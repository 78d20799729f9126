/*
 * Spins about the y axis by m_turnRate degrees each frame, regardless of frame time.
 */
using UnityEngine;

public class TurnTable : MonoBehaviour
{
	public float m_turnRate = -0.15f;

	private void Update()
	{
		base.transform.Rotate(new Vector3(0f, m_turnRate, 0f));
	}
}
