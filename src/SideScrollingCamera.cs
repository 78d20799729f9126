using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

#pragma warning disable 0618

/// <summary>
/// SideScrollingCamera script designed to be a specific 'side-scrolling' camera for the side scrolling runner game, but can be modified to be any
/// camera concept type.  This script creates tween animations that run alongside the LateUpdate repositioning without
/// blocking the current animation, or other tween animations.  Each independent tween animation is kept track of by the integer ID referenced locally.
/// </summary>
public class SideScrollingCamera : MonoBehaviour
{
	// ID references to identify transition specific tween animations
	private const int SHAKE_ID = 100;
	/// <summary>
	/// Tween IDs are global to Go, so every camera instance shares these; cleaning one ID stops
	/// that tween on all cameras.
	/// </summary>
	private const int ZOOM_ID = 101;
	private const int OFFSET_ID = 102;
	private const int ROTATE_ID = 103;

	// Indexing for Shake Vector3, since we're doing a shake per axis all x's first, then y's, then z's
	private const int COUNT_X = 0;
	/// <summary>
	/// Index into m_shakeCounts and the shake field names; must stay aligned with GetIndexedValue
	/// (0 = x, 1 = y, 2 = z).
	/// </summary>
	private const int COUNT_Y = 1;
	private const int COUNT_Z = 2;

    // Direct point reference to the transform object of this camera
	public Transform m_transform = null;
    // Reference to the object (player) we're 'looking at', used to drive our follow camera
	public Transform m_followNode = null;

    // flag that tells us to not move, since we've been 'locked is place'.
	private bool m_locked = false;
	public bool Locked { get { return m_locked; } }

	public Transform Transform { get { return m_transform; } }

	// Reference to the image effects components that we are using for vignette, and noise the the image
	public NoiseAndScratches NoiseAndScratchesEffect;
	public VignetteAndChromaticAberration VignetteEffect;

    // Reference to a targeting animator and or target pos/rot for any UI animations
    public Animator m_UIAnimator;
    public Transform m_UITransform;
    [Range(0.0f, 1.0f)]
    public float m_UITransformAmount = 0.0f;
    
    // Get/Set function for our current UI mode, since the mode value is driven through the animator graph only.
    public int UICameraMode {
        // Without an animator the mode always reads 0 and writes are dropped.
        get { if (m_UIAnimator != null) { return m_UIAnimator.GetInteger("Mode"); } else { return 0; } }
        set { if (m_UIAnimator != null) { m_UIAnimator.SetInteger("Mode", value); } }
    }
	
    // Offset from the follow node at which the camera sits
	public Vector3 m_followOffset			= new Vector3(-1.5f, 0.4f, 0.0f); 
	
    // camera damping on springiness
	public float m_DampValue                = 0.1f;         

	/// <summary>
	/// SmoothDamp state; it carries over between frames, so it is not reset when a tween restarts.
	/// </summary>
	private Vector3 m_DampVelocity          = Vector3.zero; 

    // Default rotations for when not performing special actions
	public Vector3 m_defaultLookAt          = new Vector3(0.0f, 0.0f, 10.0f);

    // Default rotation angle variables, duration of the animation, and the tween curve that will be played when transitioning
	public float m_defaultRotationDuration		= 1.0f;
	public AnimationCurve m_defaultRotationCurve	= new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
	private float m_rotationDuration			= 0.0f;
	private AnimationCurve m_rotationCurve        = null;
	/// <summary>
	/// Driven 0 to 1 by the rotation tween, then used as the slerp factor between m_origRotation
	/// and m_targetRotation. GoTween sets it by name, so renaming this property breaks rotation.
	/// </summary>
	public float m_rotationTweenValue { get; set; }
	private Quaternion m_origRotation           = Quaternion.identity;
	private Quaternion m_targetRotation         = Quaternion.identity;
	private Quaternion m_startRotation          = Quaternion.identity;

    // Default offset variables, duration of the animation, and the tween curve that will be played when transitioning
	public float m_defaultOffsetDuration		= 1.0f;
	public AnimationCurve m_defaultOffsetCurve	= new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
	private float m_offsetDuration				= 0.0f;
	private AnimationCurve m_offsetCurve		= null;
	private bool m_currentlyOffset				= false;
	public bool IsOffset { get { return m_currentlyOffset; } }
	private Vector3 m_currentOffset             = Vector3.zero;
    private Vector3 m_targetOffset              = Vector3.zero;
    /// <summary>
    /// Written by the offset tween by name ("Offset"); keep the setter public and the name
    /// unchanged.
    /// </summary>
    public Vector3 Offset { get { return m_currentOffset; } set { m_currentOffset = value; } }

    // flag to tell if the camera is currently zoomed, or just passed in as a function to call
    // Struggle Zoom is a specific style of zoom that zooms out for multiple gameplay specific, 
    // while also not inturrupting any other camera animations that will stop once we exit struggle
	private bool m_zoomed				= false;
	public bool Zoomed { get { return m_zoomed; } }
	private bool m_struggleZoomed		= false;

    // Struggle Zoom values, for comparison values of the camera offsets to return the Vector3 to.
    public Vector3 m_struggleZoom = new Vector3(1.20f, 0.0f, 1.25f);

    // Default zoom variables, duration of the animation, and tween curve that will be played when transitioning
	public float m_defaultZoomDuration          = 1.0f;
	public AnimationCurve m_defaultZoomCurve    = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
	private float m_zoomDuration				= 0.0f;
    private AnimationCurve m_zoomCurve          = null;
    private Vector3 m_targetZoomOffset          = Vector3.zero;
    /// <summary>
    /// Written by the zoom tween by name ("ZoomOffset"); keep the setter public and the name
    /// unchanged.
    /// </summary>
    public Vector3 ZoomOffset { get { return m_currentZoomOffset; } set { m_currentZoomOffset = value; } }
    private Vector3 m_currentZoomOffset         = Vector3.zero;

    // Camera that follows a hermite spline that goes along the mine track for the beginning of the intro.  Nullable reference, so will be
    // Ignored if not used.
	public CameraPathAnimator m_cameraPath      = null;
	

    // Struggle Zoom tween support values, in case the player gets grabbed during an animation
	private Vector3 m_zoomCache                 = Vector3.zero;
    /// <summary>
    /// While struggle zoomed, rotate, offset and zoom requests land here instead of animating, and
    /// ExitPlayerStruggle replays them.
    /// </summary>
    private Vector3 m_offsetCache               = Vector3.zero;
    private Quaternion m_rotationCache          = Quaternion.identity;

    // Default Shake values, the amount of offset we want, the number of counts for x, y, and z per shake, the duration, the delay
    // and the curve of the animation.
	public Vector3 m_shakeOffset                = new Vector3(-0.05f, -0.05f, 0.25f);
	/// <summary>
	/// Per axis x, y, z. Each count n produces 2n + 2 tween steps, so { 4, 0, 1 } gives 10, 2 and 4
	/// steps.
	/// </summary>
	public int[] m_shakeCounts                  = { 4, 0, 1 };
	public float m_shakeDuration                = 0.1f;
	public float m_shakeDelay                   = 0.2f;
	public AnimationCurve m_shakeEase           = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
    private Vector3 m_currentShakeOffset        = Vector3.zero;
	public float ShakeOffsetX { get { return m_currentShakeOffset.x; } set { m_currentShakeOffset.x = value; } }
	public float ShakeOffsetY { get { return m_currentShakeOffset.y; } set { m_currentShakeOffset.y = value; } }
	/// <summary>
	/// Set by the shake chains by name, one float per axis so the three chains never write the same
	/// field.
	/// </summary>
	public float ShakeOffsetZ { get { return m_currentShakeOffset.z; } set { m_currentShakeOffset.z = value; } }

	//References to each portion of the chained tween animation that makes up the shaking sequence, since we do a shake per axis
	private GoTweenChain[] m_shakeChain = new GoTweenChain[3];

	/// <summary>
	/// Determines graphic effects on startup, and subscribes functionality to key events in the game.
	/// </summary>
	void Awake() 
	{
		NoiseAndScratchesEffect = GetComponentInChildren<NoiseAndScratches>();
		VignetteEffect = GetComponentInChildren<VignetteAndChromaticAberration>();
		// Runs before the callback is subscribed, so the effects are off from startup and not only
		// after an options change.
		OnGraphicsLevelChanged();
		if (GameData.Instance != null)
		{
			// add graphics changed callback for luts
			GameData.Instance.Options.OnGraphicsOptionsChanged += OnGraphicsLevelChanged;
		}
	}

	/// <summary>
	/// Removes callbacks that we added.
	/// </summary>
	void OnDestroy ()
	{
		if ( GameData.Instance != null )
		{
			// remove graphics changed callback for luts
			GameData.Instance.Options.OnGraphicsOptionsChanged -= OnGraphicsLevelChanged;
		}
	}
	
	/// <summary>
    /// On Graphics level change, disable the noise and vignette image effects.
	/// </summary>
	public void OnGraphicsLevelChanged()
	{
		if(NoiseAndScratchesEffect != null)
		{
			NoiseAndScratchesEffect.enabled = false;
		}

		if(VignetteEffect != null)
		{
			VignetteEffect.enabled = false;
		}
	}
	
	/// <summary>
	/// Start this instance, sets the transform, checks to see if we're respawning at a current checkpoint,
	/// and then records the starting rotation.
	/// </summary>
	void Start()
	{
		// Falls back to this object's transform when none is assigned in the inspector.
		m_transform = m_transform != null ? m_transform : transform;
		
		// A restored checkpoint puts the camera at its saved spot and lock state; no other
		// checkpoint camera data is read here.
		if ( CheckPointManager.Instance.CheckPointData != null)
		{
            CheckPointSaveData currData = CheckPointManager.Instance.CheckPointData;
			m_transform.position = currData.CameraPosition;
			if(currData.CameraLocked)
				Lock();
		}
		
		// This is the rotation ResetCamera and struggle zoom return to, so it is recorded after
		// any checkpoint position is applied.
		m_startRotation = transform.localRotation;
		m_origRotation = m_startRotation;
		m_targetRotation = m_startRotation;
	}
	
	/// <summary>
    /// Called after all the normals are 'Updated' and after the Update life cycle function, this is used to reposition the camera based on the follow node object
	/// and any other camera animations that should be taking affect and are currently active.
	/// </summary>
	public void LateUpdate()
	{
		// If we're locked from updating, return
        if (Locked)
			return;
		
        // If there's no object to follow, try to get the player object, if not, return.
		if(m_followNode == null )
		{
			// Each frame retries finding the player until one exists; until then the camera does
			// not move.
			if(Game.Instance().Player != null)
				m_followNode = Game.Instance().Player.GetTransform();
			else
				return;
		}
		
		// if we're UI transitioning, interpolate back to our starting position (Driven by Animator's Mode field)
		if (m_UITransformAmount > 0.0f && Game.Instance().GameRunning)
		{
			// Counts down about 1 per second while the game runs. For example, 1.0 reaches 0 after
			// roughly one second.
			m_UITransformAmount = Mathf.Clamp01(m_UITransformAmount - Time.deltaTime);
		}

        // if we're not UI transitioning, update our position as per normal
		if (m_UITransformAmount == 0.0f)
		{
			// The exact 0 and 1 checks work because Clamp01 yields those values exactly at its
			// ends.
			m_transform.position	= UpdatePosition();
            // Uses transform rather than m_transform, unlike the position line above.
            transform.localRotation = UpdateRotation();
		}
        // else if transitioning towards or away from the UI, update our ui transition values.
		else if(m_UITransformAmount == 1.0f)
		{	
			if(m_UITransform != null)
			{
				m_transform.position	= m_UITransform.position;
				m_transform.localRotation = m_UITransform.localRotation;
			}
		}
		else
		{
			if(m_UITransform != null)
			{
				// Blends between the follow pose and the UI pose by m_UITransformAmount; with no
				// UI transform the camera stays where it is.
				m_transform.position	= Vector3.Lerp(UpdatePosition(), m_UITransform.position, m_UITransformAmount);
				m_transform.localRotation = Quaternion.Slerp(UpdateRotation(), m_UITransform.localRotation, m_UITransformAmount);
			}
		}
		
        // Do a check to see if the player is struggling, if so, and we're not struggle zoomed, enter struggle mode, if we're not struggling anymore, then exit struggle mode.
		if(Game.Instance().Player != null)
		{
			// Runs after positioning, so an entered or exited struggle zoom takes effect on the
			// next frame.
			if(Game.Instance().Player.Struggling == true)
			{
				if(m_struggleZoomed == false)
				{
					EnterPlayerStruggle();
				}
			}
			else if(Game.Instance().Player.Struggling == false)
			{
				// Exit is skipped while the player is dead, so the struggle framing holds through
				// death.
				if(m_struggleZoomed == true && !Game.Instance().Player.IsDead)
				{
					ExitPlayerStruggle();
				}
			}
		}
	}
	
	/// <summary>
	/// Convenience function to lock the camera and prevent movement.
	/// </summary>
	public void Lock()
	{
		m_locked = true;
	}

	/// <summary>
	/// Convenience function to unlock the camera and allow movement, then animates the current offset back to zero.
	/// </summary>
	public void Unlock()
	{
		m_locked = false;
		
		// Turns the camera's current place into an offset from the follow point, so
		// OffsetCamera(zero) eases back instead of snapping. This needs m_followNode to be set.
		Offset = (m_transform.position - (m_followNode.position + m_followOffset));
	
		OffsetCamera(Vector3.zero);
	}

    /// <summary>
    /// UpdatePosition function called in late update to recalculate the current camera position, as per all offsets and camera animations that are influencing the camera.
    /// </summary>
	private Vector3 UpdatePosition()
	{
        // recalc the current camera position (based on how the camera transform, positions, offsets, zooms, and shake animations.
		Vector3 newPos          = m_followNode.position + m_followOffset;
		Vector3 inPos          = m_transform.position;
			
		// Shake, zoom and offset are summed before smoothing, so all three are damped by
		// m_DampValue too.
		newPos += m_currentShakeOffset + m_currentZoomOffset + m_currentOffset;
		
		if(m_UITransformAmount <= 0.001f)
		{
			// Smoothing is skipped during a UI blend so the lerp toward the UI pose is not lagged.
			newPos = Vector3.SmoothDamp(inPos, newPos, ref m_DampVelocity, m_DampValue);
		}
		
		return newPos;
	}
	
    /// <summary>
    /// UpdateRotation function called in late update to recalculate the current camera rotation, as per all offsets and camera animations that are influencing the camera.
    /// </summary>
	private Quaternion UpdateRotation()
	{
        // recalc the current camera rotation (based off any camera animations that may be taking place)
		float tweenAngle            = m_rotationTweenValue;
        // At value 0 this is the rotation captured when the tween began, at value 1 the target
        // rotation.
        Quaternion rotation         = Quaternion.Slerp(m_origRotation, m_targetRotation, tweenAngle);
		
		return rotation;
	}

    /// <summary>
    /// Reset the camera to the values at startup
    /// </summary>
    public void ResetCamera()
    {
        RotateCamera(m_startRotation);
        OffsetCamera(Vector3.zero);
        ZoomCamera(Vector3.zero);
    }
	
	/// <summary>
	/// Converts a LookAtObject transform in world space position and uses a modified 'quaternion.lookRotation' up vector to rotate the camera instead of raw Euler angles.
	/// </summary>
	/// <param name="LookAtObject"></param>
	public void LookAt (Transform LookAtObject)
	{
		Vector3 toObject        = LookAtObject.position - m_transform.position;
		LookAt(toObject);
	}

	/// <summary>
	/// Converts a Forward Vector3 look at direction and uses a modified 'quaternion.lookRotation' up vector to rotate the camera instead of Euler angles.
	/// </summary>
	/// <param name="Forward"></param>
	public void LookAt (Vector3 Forward)
	{
		Quaternion lookRotation = Quaternion.LookRotation(Forward, Vector3.up);
		// Goes through Euler angles, so the rotation passes through a Quaternion to Euler round
		// trip.
		RotateCamera(lookRotation.eulerAngles);
	}

	/// <summary>
	/// Start animation to rotate the camera to the Euler angle representation of the rotation, uses the default Duration and Curve values for the Gotween animation.
	/// </summary>
	/// <param name="Angle"></param>
	public void RotateCamera(Quaternion Angle)
	{
		// Converted to Euler and back in the overload it calls.
		RotateCamera(Angle.eulerAngles);
	}

    /// <summary>
    /// RotateCamera Function to initiate a GoTween Tween animation to rotate the camera to the passed in Euler angles.  Also sets
	/// the current Duration and Curve values for the animation.
    /// </summary>
    public void RotateCamera(Vector3 Euler, float Duration, AnimationCurve Curve = null)
    {
		// Override values are used once; the finished callback restores the defaults.
		m_rotationCurve = Curve;
		m_rotationDuration = Duration;
		RotateCamera(Euler);
	}
    /// <summary>
    /// RotateCamera Function to initiate a GoTween Tween animation to rotate the camera to the passed in Euler angles.  Uses the default
	/// values for both Duration and Curve if they're not set.
    /// </summary>
    public void RotateCamera (Vector3 Euler)
	{
		if(m_struggleZoomed)
		{
			// During struggle the request is stored and played back on exit; the newest call wins.
			m_rotationCache = Quaternion.Euler(Euler);
			return;
		}
		
		// Clean current rotation tweens
		CleanTweensWithId(ROTATE_ID);
		
		// Set the original rotation to our current angle, and set the new target rotation to the final euler angles we are passing in.
		m_origRotation = transform.localRotation;
		m_targetRotation = Quaternion.Euler(Euler);
		
		// if the rotation curve is currently null, set it to the default value.
		if(m_rotationCurve == null)
		{
		    m_rotationCurve = m_defaultRotationCurve;
		}
		// and if we're passing in a value of zero for duration, set that value to the default duration
		if(m_rotationDuration == 0.0f)
		{
		    // A duration of zero means use the default, so an instant rotation cannot be requested
		    // this way.
		    m_rotationDuration = m_defaultRotationDuration;
		}

		// Set the rotational tween value to zero, and then initiate a gotween, with the duration, target value 1.0, set the ease curve
		// and set the ID (so we can stop, start, or maintain the correct gotween animation rotation), and call a function to reset the animation to the default values
		// on completion of the animation.
		m_rotationTweenValue = 0.0f;
		// The third argument false makes the value absolute, which is why it is reset to 0 just
		// above.
		Go.to( this, m_rotationDuration, new GoTweenConfig().floatProp("m_rotationTweenValue", 1.0f, false).setEaseCurve (m_rotationCurve).
                                                             setId(ROTATE_ID).onComplete(RotateCameraFinished));
	}

    /// <summary>
    /// After the camera has been rotated, reset the values to their default values for the next animation
    /// </summary>
    /// <param name="AT"></param>
    void RotateCameraFinished(AbstractGoTween AT)
    {
		m_rotationDuration = m_defaultRotationDuration;
		m_rotationCurve = m_defaultRotationCurve;
    }

    /// <summary>
    /// Call to start an animation to move the location of the camera, uses the passed in Vector3 values, Passed in duration, and tween curve.
    /// </summary>
    /// <param name="Offset"></param>
    public void OffsetCamera(Vector3 Offset, float Duration, AnimationCurve Curve = null)
	{
		m_offsetCurve = Curve;
		m_offsetDuration = Duration;
		OffsetCamera(Offset);
	}

    /// <summary>
    /// Call to start an animation to move the location of the camera, uses the passed in Vector3 values, but the default Duration and Tween Curves, if they're set at 0
    /// </summary>
    /// <param name="Offset"></param>
	public void OffsetCamera(Vector3 Offset)
	{
		if(m_struggleZoomed)
		{
			m_offsetCache = Offset;
			return;
		}
		
        // Clean current offset tweens
		CleanTweensWithId(OFFSET_ID);

        // Record the Target Offset position.
		m_targetOffset = Offset;
		
        // if the offset curve is currently null, set it to the default value.
        if (m_offsetCurve == null)
        {
            m_offsetCurve = m_defaultOffsetCurve;
        }

        // and if we're passing in a value of zero for duration, set that value to the default duration
		if(m_offsetDuration == 0.0f)
		{
		    m_offsetDuration = m_defaultOffsetDuration;
		}

        // Add a Go tween animation with these values, the duration, ease curve, ID, with a call to finish the animation and reset the values to 
        // the default settings once finished.
		Go.to( this, m_offsetDuration, new GoTweenConfig().vector3Prop("Offset", m_targetOffset).setEaseCurve (m_offsetCurve).setId(OFFSET_ID).onComplete(OffsetCameraFinished));

		// Set on start; OffsetCameraFinished clears it only when the offset ended at zero.
		m_currentlyOffset = true;
	}

    /// <summary>
    /// After the animation is finished, reset the values back to the defaults.
    /// </summary>
    /// <param name="AT"></param>
    void OffsetCameraFinished(AbstractGoTween AT)
    {
		// Returning to zero counts as not offset.
		m_currentlyOffset = Offset != Vector3.zero;
		m_offsetDuration = m_defaultOffsetDuration;
		m_offsetCurve = m_defaultOffsetCurve;
    }

    /// <summary>
    /// Start a zoom animation to zoom in our out from the player node, with the passed in Vector3 values, and passed in duration and tween curve for the animation.
    /// </summary>
    /// <param name="ZoomPosition"></param>
    /// <param name="Duration"></param>
    /// <param name="Curve"></param>
		public void ZoomCamera(Vector3 ZoomPosition, float Duration, AnimationCurve Curve = null)
	{
		m_zoomCurve = Curve;
		m_zoomDuration = Duration;
		ZoomCamera(ZoomPosition);
	}

    /// <summary>
    /// Start a zoom animation to zoom in our out from the player node, with the passed in Vector3 values, and default Duration and Curve, if they're not set.
    /// </summary>
    /// <param name="ZoomPosition"></param>
	public void ZoomCamera(Vector3 ZoomPosition)
	{
		if(m_struggleZoomed)
		{
			// During struggle the zoom is stored for ExitPlayerStruggle; the struggle zoom itself
			// is set before the flag goes on.
			m_zoomCache = ZoomPosition;
			return;
		}
		
        // clean all zoom tweens prior
		CleanTweensWithId(ZOOM_ID);

        // set the target zoom position
		m_targetZoomOffset              = ZoomPosition;

        // if the zoom curve is currently null, set it to the default value.
        if(m_zoomCurve                  == null)
        {
            m_zoomCurve = m_defaultZoomCurve;
        }
        
        // and if we're passing in a value of zero for duration, set that value to the default duration
		if(m_zoomDuration == 0.0f)
		{
		    m_zoomDuration = m_defaultZoomDuration;
		}

		// Kickoff the gotween tween animation for the zoom angle, with the Tween values, the ease curve, the ID, and a finish callback to reset to the default
		// values
		Go.to( this, m_zoomDuration, new GoTweenConfig().vector3Prop("ZoomOffset", m_targetZoomOffset).setEaseCurve (m_zoomCurve).setId(ZOOM_ID).onComplete(ZoomCameraFinished));
		
		m_zoomed = true;
	}

    /// <summary>
    /// After the animation has been finished, reset values to defaults.
    /// </summary>
    /// <param name="AT"></param>
    void ZoomCameraFinished(AbstractGoTween AT)
    {
		// A zoom back to zero counts as not zoomed.
		m_zoomed = ZoomOffset != Vector3.zero;
		m_zoomCurve = m_defaultZoomCurve;
		m_zoomDuration = m_defaultZoomDuration;
	}

    /// <summary>
    /// Start a shake animation to do a shaking ease animation chain.  This sets values on our currentShakeOffset Vector3, that we add to our offset. 
    /// It does a shake counts for x, then y, then z, with a chain delays, and ease curves declared per animation.
    /// </summary>
	public void ShakeCamera ()
	{
		string[] shakeFields = { "ShakeOffsetX", "ShakeOffsetY", "ShakeOffsetZ"};
		CleanTweensWithId(SHAKE_ID);
		
		for (int i = 0; i < m_shakeCounts.Length; i++)
		{
			// Always at least 2 steps, so the check below never fails for counts of zero or more.
			// Steps alternate -Amount and +Amount, and the last one returns to 0.
			int Count = (m_shakeCounts[i] * 2) + 2;

			if (Count > 0)
			{
				float Duration = m_shakeDuration;
				float Amount = GetIndexedValue(m_shakeOffset, i);
				string Field = shakeFields[i];
				float Delay = m_shakeDelay;
				// Each step takes the whole duration divided by the steps. For example, 0.1 / 10 =
				// 0.01 s per step on x.
				float NextDelay = Duration / Count;
				
				if(m_shakeChain[i] != null)
				{
					// A running chain on the same axis is destroyed so two chains do not fight
					// over one field.
					m_shakeChain[i].destroy();
				}
				
                // Create a new Go Tween Chain object to setup the animation chain, and add a delay
				m_shakeChain[i] = new GoTweenChain();
				// Every axis waits m_shakeDelay before it starts to shake.
				m_shakeChain[i].appendDelay(Delay);

                // iterate between the count for the shake counts for the given x,y,z axis
				for (int j = 0; j < Count; j++)
				{
                    // set the target value for the float value per shake animation we are doing
					float direction = Amount * (j % 2 == 0 ? -1 : 1);
					if (j == Count - 1)
					{
						direction = 0;
					}

					// Add the tween to the chain, with the next delay, the ease shake curve, and the ID for the shake camera.
					m_shakeChain[i].append(new GoTween(this, NextDelay, new GoTweenConfig().floatProp(Field, direction).setEaseCurve(m_shakeEase).setId(SHAKE_ID)));
				}

                // add a call to reset the animation to the default settings, and then start the animation chain animation
				m_shakeChain[i].setOnCompleteHandler(ShakeCameraFinished);
				Go.addTween(m_shakeChain[i]);
				m_shakeChain[i].playForward();
			}
		}
	}

    /// <summary>
    /// Stubbed out on complete function for shake camera animations
    /// </summary>
    /// <param name="AT"></param>
	public void ShakeCameraFinished (AbstractGoTween AT)
	{
        // do nothing
	}
	
    /// <summary>
    /// Springs the camera on top of a spline, and starts playing the animation (Construction, weaving through the mine track).
    /// </summary>
    /// <param name="Path"></param>
	public void FollowSpline(CameraPathAnimator Path)
	{
		m_cameraPath = Path;
		m_cameraPath.animationObject = m_transform;
		m_cameraPath.rotationObject = transform;
		// Subscribed once per path; the finished handler unsubscribes before moving to the next
		// path.
		m_cameraPath.AnimationFinishedEvent += new CameraPathAnimator.AnimationFinishedEventHandler(Path_AnimationFinishedEvent);
		m_cameraPath.Play();
		
		// Locks so LateUpdate does not fight the path animator for the transform.
		Lock();
	}

    /// <summary>
    /// Called upon reaching the end of the spline put animation, or reaching the point that we want to unlock the camera for following a spline.
    /// Check to see if we have a next path to steer into, if so, set up a new spline to follow.
    /// </summary>
	private void Path_AnimationFinishedEvent()
	{
		// Unsubscribing with a new delegate instance works because delegate equality compares
		// target and method.
		m_cameraPath.AnimationFinishedEvent -= new CameraPathAnimator.AnimationFinishedEventHandler(Path_AnimationFinishedEvent);
		// Are there more paths to follow? Paths are set up as a chain of splines, so we travel from one to the next
		if(m_cameraPath.cameraPath.nextPath != null)
		{
			m_cameraPath = m_cameraPath.cameraPath.nextPath.GetComponent<CameraPathAnimator>();
			m_cameraPath.animationObject = m_transform;
			m_cameraPath.rotationObject = transform;
			m_cameraPath.AnimationFinishedEvent += new CameraPathAnimator.AnimationFinishedEventHandler(Path_AnimationFinishedEvent);
			m_cameraPath.Play();
		}
        // if not, then unlock the camera from following the spline.
        else
		{
			m_cameraPath = null;
			
			// Unlock eases the path's end position back to the follow position.
			Unlock();
		}
	}
	
    /// <summary>
    /// Enters the player struggle status, so long as we're not already in struggle, and the player's rotation is not locked.
    /// </summary>
	public void EnterPlayerStruggle()
	{
		// Skipped when the player's y rotation is locked, so no struggle zoom happens then.
		if(!m_struggleZoomed && (Game.Instance().Player.m_lockedRotation.y == 0) )
		{
			// Targets are copied before the calls below overwrite them.
			Quaternion rot      = m_targetRotation;
			Vector3 off			= m_targetOffset;
			Vector3 zoom		= m_targetZoomOffset;

			if(m_cameraPath != null)
				m_cameraPath.Pause();

            // Zoom in and reset values to those of struggle zoom
			RotateCamera(m_startRotation);
			OffsetCamera(Vector3.zero);
			ZoomCamera(m_struggleZoom);

			// Set only after the three calls, so they animate instead of being cached.
			m_struggleZoomed = true;

			// Record current value, so when exiting, animate back to original values
			m_rotationCache = rot;
			m_offsetCache	= off;
			m_zoomCache		= zoom;
		}
	}
	
    /// <summary>
    /// Called when the player exits the mob struggling states.
    /// </summary>
    public void ExitPlayerStruggle ()
	{
		if(m_struggleZoomed)
		{
			// Cleared first so the calls below animate instead of writing back into the caches.
			m_struggleZoomed = false;
			
			if(m_cameraPath != null)
				m_cameraPath.Play();

            // Animate camera zoom, offset, and rotation back to those before animating into struggle values
			RotateCamera(m_rotationCache);
			OffsetCamera(m_offsetCache);
			ZoomCamera(m_zoomCache);
		}
	}
	
    /// <summary>
    /// Removes every tween animation with a given ID that is currently running.
    /// </summary>
    /// <param name="ID"></param>
	private void CleanTweensWithId (int ID)
	{
		// Removes the tween objects from Go; a null list means no tween has that ID.
		List<AbstractGoTween> tweens = Go.tweensWithId(ID);
		if(tweens != null)
		{
			for (int i = 0; i < tweens.Count; i++)
			{
				Go.removeTween(tweens[i]);
			}
		}
	}

	
    /// <summary>
    /// Returns an indexed value, useful for vector3's for animation (shake counting).  
    /// Takes in a vector3, gets the X axis for 0, else Y for index 1, and default of z for index 2.
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="index"></param>
    /// <returns></returns>
	float GetIndexedValue (Vector3 vector, int index)
	{
        // Any index other than 0 or 1 gives z.
        return index == 0 ? vector.x : index == 1 ? vector.y : vector.z;
	}
}
