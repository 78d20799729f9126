/*
 * Coroutine yield that suspends while Game reports IsPaused and resumes once it is false.
 */
using UnityEngine;

public class WaitForGamePause : CustomYieldInstruction
{
	public override bool keepWaiting
	{
		get
		{	
			return Game.Instance().IsPaused;
		}
	}
}
