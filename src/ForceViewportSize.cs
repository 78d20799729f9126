/*
 * At start, letterboxes or pillarboxes the attached camera so its viewport keeps a fixed aspect
 * ratio, centred in the window.
 */
using UnityEngine;

public class ForceViewportSize : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
		float targetAspectRatio = 3f/ 1.6875f;	// 3 width, 1.6875 height
		float windowAspectRatio = (float) Screen.width / (float) Screen.height;
		// The target is about 1.778. A 4:3 window (1.333) gives 0.75, so the viewport is full
		// width and 0.75 high, with y at 0.125.
		float scaleHeight = windowAspectRatio / targetAspectRatio;

		Camera camera = GetComponent<Camera>();
			
		if (scaleHeight < 1f) {
			Rect rect = camera.rect;

			rect.width = 1f;
			rect.height = scaleHeight;
			rect.x = 0;
			rect.y = (1f - scaleHeight) / 2f;
			
			camera.rect = rect;
		} else {
			// A window wider than the target gets side bars instead. This only runs in Start, so
			// later resizes are not followed.
			float scaleWidth = 1.0f / scaleHeight;
			
			Rect rect = camera.rect;
			
			rect.width = scaleWidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scaleWidth) / 2.0f;
			rect.y = 0;
			
			camera.rect = rect;
		}



	}
}
