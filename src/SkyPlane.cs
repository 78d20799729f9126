/*
 * Each frame, places the plane at camera x minus 135 and camera z plus 10, keeping its own height.
 */
using UnityEngine;

public class SkyPlane : MonoBehaviour
{
	public Transform Camera;

	private void Update()
	{
		base.transform.position = new Vector3(Camera.transform.position.x - 135f, base.transform.position.y, Camera.position.z + 10f);
	}
}
