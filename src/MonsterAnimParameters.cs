using UnityEngine;

// Hashes of the animator parameters that every monster controller has.
public static class MonsterAnimParameters
{
	public static readonly int CUSTOM_INTERRUPT = Animator.StringToHash("CustomInterrupt");
	public static readonly int ONGROUND = Animator.StringToHash("OnGround");
}
