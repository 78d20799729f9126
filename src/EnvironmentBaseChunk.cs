using System.Collections;
using UnityEngine;

// A piece of the track (a streamed chunk, one of its subchunks or an include chunk). Show turns
// the piece on or off and then calls OnShowFinished or OnHideFinished; StartDestroy takes the
// piece down: it is hidden first, so its subclass hooks run, and then destroyed.
public class EnvironmentBaseChunk : MonoBehaviour
{
	protected virtual IEnumerator Start()
	{
		yield break;
	}

	protected virtual void Update()
	{
	}

	public void Show(bool show)
	{
		gameObject.SetActive(show);
		if (show)
		{
			OnShowFinished();
		}
		else
		{
			OnHideFinished();
		}
	}

	protected virtual void OnShowFinished()
	{
	}

	protected virtual void OnHideFinished()
	{
	}

	public void StartDestroy()
	{
		Show(false);
		Destroy(gameObject);
	}
}
