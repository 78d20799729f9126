/*
 * Logs a warning naming its object, then destroys that object on Start.
 */
using UnityEngine;

public class EditorOnly : MonoBehaviour
{
	private void Start()
	{
		Debug.LogWarning("EditorOnly is destroying object " + base.name);
		Object.Destroy(base.gameObject);
	}
}
