/*
 * Enemy kinds, serialized by number, so reordering shifts saved values; Invalid is zero.
 */
using System;
using UnityEngine;

[Serializable]
public enum EEnemyType
{
  Invalid,
  Drone,
  Special,
  Dog,
  Leaper,
  Berserker,
  Bird,
  Bull,
  Harbinger,
  Shrieker,
  Gasser,
  Bear
}
