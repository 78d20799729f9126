/*
 * Plays this object's AudioSource, if any, m_delay seconds after Start.
 */
using UnityEngine;

public class DelayedAudioSource : MonoBehaviour {

	public float m_delay = 1.0f;

	void Start () {
		if(GetComponent<AudioSource>() != null)
			GetComponent<AudioSource>().PlayDelayed(m_delay);
	}
	
	void Update () {
	}
}
