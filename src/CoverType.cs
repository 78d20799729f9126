/*
 * Two kinds of cover, both crouched, told apart by side: right or left.
 */
using UnityEngine;

public enum CoverType
{
  CrouchRight,
  CrouchLeft
}
