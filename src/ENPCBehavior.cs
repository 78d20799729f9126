/*
 * NPC behaviours, serialized by number, with None at zero as the default.
 */
using System;
using UnityEngine;

[Serializable]
public enum ENPCBehavior
{
	None,
  Run,
  WaveForHelp
}
