using UnityEngine;

// Sends a train through when StartTrainTrigger sets m_active: the next frame, one copy of m_train
// is made at this point (the copy drives itself, e.g. with TrainMovement) and the spawner goes
// back to waiting.
public class TrainSpawner : MonoBehaviour
{
	public bool m_active = false;
	public GameObject m_train;

	void Update()
	{
		if (m_active)
		{
			m_active = false;
			if (m_train != null)
			{
				Instantiate(m_train, transform.position, transform.rotation);
			}
		}
	}
}
