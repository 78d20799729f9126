/*
 * Basic idle pose variants, serialized by number; Hunched is zero and the default.
 */
using System;
using UnityEngine;

[Serializable]
public enum EIdleBasicType
{
  Hunched,
  Upright_0,
  Upright_1,
  Upright_2,
  Upright_3,
  Upright_4,
  Upright_Twitch,
  Hunched_Swim,
  Hunched_Twitch,
  Any
}
