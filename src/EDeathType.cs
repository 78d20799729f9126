/*
 * Kinds of death, with None at zero as the unset default value.
 */
using UnityEngine;

public enum EDeathType
{
  None,
  Explosion,
  Generic,
  Shotgun,
  Struggle,
  Train,
  Headshot,
  Legs,  
  Fire,
  Fall,
  OnGround,
  FromBehind,
  StabbedInHead
}
