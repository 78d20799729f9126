/*
 * Status effects passed to IActor.TakeStatusEffect; Fire is zero, so it is the default.
 */
using UnityEngine;

public enum EStatusEffect
{
  Fire,
  Blindness,
  Adrenaline,
  InfectedBlood,
  SuriviorRage,
  Shockwave,
  SniperSupport
}
