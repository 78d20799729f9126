/*
 * Takedown kinds, serialized by number: Basic at zero, or Fence.
 */
using System;
using UnityEngine;

[Serializable]
public enum ETakedownType
{
  Basic,
  Fence
}
