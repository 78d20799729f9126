/*
 * Ten single-bit flags that combine with bitwise OR, e.g. One | Three gives 0x5.
 */
using UnityEngine;

[System.Flags]
public enum IntensityFlags
{
  One   = 0x1,
  Two   = 0x2,
  Three = 0x4,
  Four  = 0x8,
  Five  = 0x10,
  Six   = 0x20,
  Seven = 0x40,
  Eight = 0x80,
  Nine  = 0x100,
  Ten   = 0x200
}
