// Stand-in for the Camera Path animation asset (CameraPathAnimator, CameraPath). Plain: no path is followed and
// the animated object is not moved; a path that is playing reports that its animation finished on its next
// Update, as a path of no length would.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
	public delegate void AnimationFinishedEventHandler();

	public event AnimationFinishedEventHandler AnimationFinishedEvent;

	public Transform animationObject;
	public Transform rotationObject;

	bool _playing;

	public CameraPath cameraPath
	{
		get { return GetComponent<CameraPath>(); }
	}

	public void Play()
	{
		_playing = true;
	}

	public void Pause()
	{
		_playing = false;
	}

	void Update()
	{
		if (!_playing)
			return;
		_playing = false;
		if (AnimationFinishedEvent != null)
			AnimationFinishedEvent();
	}
}

public class CameraPath : MonoBehaviour
{
	public CameraPath nextPath;
}
