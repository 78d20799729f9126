/*
 * Walk styles named by posture and limb, serialized by number; HunchedDragLeftFoot is the zero
 * default.
 */
using System;
using UnityEngine;

[Serializable]
public enum EWalkType
{
  HunchedDragLeftFoot,
  UprightRightArmUp,
  UprightLeftArmUp,
  UprightDragLeftFoot,
  UprightLeanRight,
  UprightDragLeftFootHeadDown,
  UprightLeanLeft,
  UprightLeftArmBent,
  UprightBothArmBent
}
