/*
 * Coroutine yield that suspends until Game reports GameStarted as true.
 */
using UnityEngine;


public class WaitForGameStarted : CustomYieldInstruction 
{
	public override bool keepWaiting
	{
		get
		{
			return !Game.Instance().GameStarted;
		}
	}
}
