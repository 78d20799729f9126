/*
 * Destroys its game object on Start, with no condition or logging.
 */
using UnityEngine;

public class NonFinalReleaseOnly : MonoBehaviour
{
	private void Start()
	{
		Object.Destroy(base.gameObject);
	}
}
