using UnityEngine;

public class FollowCamera : MonoBehaviour {

	public GameObject m_target;
	public Vector3 m_offset;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// No smoothing: the camera snaps to target plus offset each frame.
		transform.position = m_target.transform.position + m_offset;

	}
}
