/*
 * Reset fires ResetEvent for any subscribers; with none, it does nothing.
 */
using System;
using UnityEngine;

public class ScrollingEnvironmentPrefab : MonoBehaviour
{
	public Action ResetEvent;

	public void Reset()
	{
		if (ResetEvent != null)
		{
			ResetEvent();
		}
	}
}
