// Stand-in for the iTween tween extensions (iTweenExtensions.MoveTo). Plain: no tween runs; the object is put
// at the target position at once. The ease type is the game's own EaseType enum (src/Easing.cs), which this
// assembly cannot name, so it is taken as System.Enum and ignored.
using System;
using UnityEngine;

public static class iTweenExtensions
{
	public static void MoveTo(this GameObject target, Vector3 position, float time, float delay, Enum easeType)
	{
		target.transform.position = position;
	}
}
