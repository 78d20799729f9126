/*
 * Three kinds of slow motion, with Headshot at zero as the default.
 */
#region

using UnityEngine;
using Enums = System.Enum;

#endregion

public enum ESlomoType
{
	Headshot,
	MeleeCrit,
	KillEvent
}
