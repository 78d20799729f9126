/*
 * Runs a configured list of camera actions on the player's first entry, each firing once after its
 * own delay. Update keeps polling unfinished actions every frame. If m_timeUntilReset is positive,
 * the camera resets after that many seconds.
 */
using UnityEngine;

public class Trigger_CameraControl : Trigger_Base
{
	[System.Serializable]
	public class CameraControlAction
	{
		public enum ActionType
		{
			Reset,
			Zoom,
			Offset,
			Rotate,
			Shake,
			UseSpline
		}
		
		public ActionType Action;
		public Vector3 Vector;
		public float Duration;
		public float Delay;
		public AnimationCurve Curve;
		public CameraPathAnimator Spline;
		
		private bool Complete;
		
		public bool IsComplete()
		{
			return Complete;
		}
		
		public void Run(SideScrollingCamera Camera)
		{
			// Delay is consumed in place across frames. For example, Delay 0.5 at 60 fps fires on
			// roughly the 31st call.
			if (Delay > 0f)
			{
				Delay -= Time.deltaTime;
				return;
			}
			
			if (Action == ActionType.Reset)
			{
				Camera.ResetCamera();
			}
			else if (Action == ActionType.Zoom)
			{
				// A positive Duration animates the change along Curve; zero or less applies it at
				// once.
				if (Duration > 0f)
				{
					Camera.ZoomCamera(Vector, Duration, Curve);
				}
				else
				{
					Camera.ZoomCamera(Vector);
				}
			}
			else if (Action == ActionType.Offset)
			{
				if (Duration > 0f)
				{
					Camera.OffsetCamera(Vector, Duration, Curve);
				}
				else
				{
					Camera.OffsetCamera(Vector);
				}
			}
			else if (Action == ActionType.Rotate)
			{
				if (Duration > 0f)
				{
					Camera.RotateCamera(Vector, Duration, Curve);
				}
				else
				{
					Camera.RotateCamera(Vector);
				}
			}
			else if (Action == ActionType.Shake)
			{
				Camera.ShakeCamera();
			}
			else if (Action == ActionType.UseSpline)
			{
				Camera.FollowSpline(Spline);
			}
			
			Complete = true;
		}
	}
	
	public float m_timeUntilReset = 0f;
	
	private SideScrollingCamera m_camera;
	
	public CameraControlAction[] Actions = new CameraControlAction[0];
	private float m_currentTime = 0f;
	private bool m_isComplete = false;
	
	public override void PlayerEnter()
	{
		base.PlayerEnter();
		
		RunActions();
		// The reset countdown starts at entry, independent of any action delays.
		m_currentTime = m_timeUntilReset;
	}
	
	void RunActions()
	{
		if (m_camera == null)
		{
			m_camera = Game.Instance().MainCamera;
		}
		
		// This is assumed true until some action runs this pass. An action that fires now still
		// counts as pending, so one more pass is needed before m_isComplete settles true.
		m_isComplete = true;
		
		for (int i=0; i<Actions.Length; i++)
		{
			if (Actions[i].IsComplete() == false)
			{
				Actions[i].Run(m_camera);
				m_isComplete = false;
			}
		}
	}
	
	void Update()
	{
		if (Triggered && !m_isComplete)
        {
            RunActions();
        }
		
		if (Triggered && m_currentTime > 0f)
		{
			m_currentTime -= Time.deltaTime;
			if (m_currentTime <= 0f)
			{
				m_camera.ResetCamera();
			}
		}
	}
}
