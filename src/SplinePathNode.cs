using UnityEngine;

public class SplinePathNode : MonoBehaviour
{
    /// <summary>
    /// OnDrawGizmos Function that draws a spherical gizmo at the point of the spline.
    /// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
        // A very small radius, so the sphere only marks the node position in the editor.
        Gizmos.DrawSphere(transform.position, 0.01f);
	}
}
