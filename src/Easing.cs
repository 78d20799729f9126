/*
 * Declares two enums for animation curves. EaseType lists easing curves from quadratic through
 * elastic, plus linear, spring and punch. LoopType chooses between restarting and reversing.
 */
using UnityEngine;

/// <summary>
/// Values are implicit and follow declaration order. Inserting a name shifts every later number,
/// which matters if values are stored as integers.
/// </summary>
public enum EaseType{
	easeInQuad,
	easeOutQuad,
	easeInOutQuad,
	easeInCubic,
	easeOutCubic,
	easeInOutCubic,
	easeInQuart,
	easeOutQuart,
	easeInOutQuart,
	easeInQuint,
	easeOutQuint,
	easeInOutQuint,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInExpo,
	easeOutExpo,
	easeInOutExpo,
	easeInCirc,
	easeOutCirc,
	easeInOutCirc,
	linear,
	spring,
	easeInBounce,
	easeOutBounce,
	easeInOutBounce,
	easeInBack,
	easeOutBack,
	easeInOutBack,
	easeInElastic,
	easeOutElastic,
	easeInOutElastic,
	punch
}

public enum LoopType{
	loop,
	pingPong
}
