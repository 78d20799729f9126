/*
 * Player movement states ordered Idle, Walk, Run, with Idle the zero default.
 */
using System;

[Serializable]
public enum EPlayerMovement
{
  Idle,
  Walk,
  Run
}
