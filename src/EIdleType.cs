/*
 * Idle behaviours, serialized by number so their order matters; None at zero is the default.
 */
using System;
using UnityEngine;

[Serializable]
public enum EIdleType
{
  None,
  Basic,
  Eat,
  EatFence,
  EatFenceAlt,
  Fence,
  Sleep,
  WallBang,
  WallPound,
  WallScratch,
  Wander,
  WakeUp,
  OnFire,
  NoLegs,
  StuckOnGround
}
