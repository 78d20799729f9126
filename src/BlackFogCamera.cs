/*
 * Pushes fog settings into global shader values so that any shader reading those names sees them,
 * and tweens the fog end and ramp stops over time. Each public property's setter stores its
 * serialized field and then writes the matching global. Refresh assigns every property to itself
 * to push them all at once. Start and OnValidate both call Refresh, so the globals follow the
 * inspector in edit mode as well as at runtime.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class BlackFogCamera : MonoBehaviour
{
	[SerializeField] private Color _BlackOutColor;
	public Color BlackOutColor
	{
		get { return _BlackOutColor; }
		set
		{
			_BlackOutColor = value;
			// The global name must match the shader property exactly; the field holds the value
			// for serialization and for the getter.
			Shader.SetGlobalColor("_BlackOutColor", value);
		}
	}

	[SerializeField] private float BlackFog_Height;
	public float FogHeight
	{
		get { return this.BlackFog_Height; }
		set
		{
			this.BlackFog_Height = value;
			Shader.SetGlobalFloat("BlackFog_Height", value);
		}
	}

	/// <summary>
	/// Range only limits the inspector slider; assigning FogYPower from code is not clamped.
	/// </summary>
	[Range(1, 16), SerializeField] private float BlackFog_Factor;
	public float FogYPower
	{
		get { return this.BlackFog_Factor; }
		set
		{
			this.BlackFog_Factor = value;
			Shader.SetGlobalFloat("BlackFog_Factor", value);
		}
	}

	[Range(1, 16), SerializeField] private float BlackFog_Factor2;
	public float FogZPower
	{
		get { return this.BlackFog_Factor2; }
		set
		{
			this.BlackFog_Factor2 = value;
			Shader.SetGlobalFloat("BlackFog_Factor2", value);
		}
	}

	/// <summary>
	/// OnValidate keeps the four ramp stops in non-decreasing order; the defaults 0.25, 0.5, 0.75
	/// and 1 already satisfy that order.
	/// </summary>
	[Range(0, 1), SerializeField] private float BlackFog_Ramp1 = 0.25f;
	public float FogRamp1
	{
		get { return this.BlackFog_Ramp1; }
		set
		{
			this.BlackFog_Ramp1 = value;
			Shader.SetGlobalFloat("BlackFog_Ramp1", value);
		}
	}

	[Range(0, 1), SerializeField] private float BlackFog_Ramp2 = 0.5f;
	public float FogRamp2
	{
		get { return this.BlackFog_Ramp2; }
		set
		{
			this.BlackFog_Ramp2 = value;
			Shader.SetGlobalFloat("BlackFog_Ramp2", value);
		}
	}

	[Range(0, 1), SerializeField] private float BlackFog_Ramp3 = 0.75f;
	public float FogRamp3
	{
		get { return this.BlackFog_Ramp3; }
		set
		{
			this.BlackFog_Ramp3 = value;
			Shader.SetGlobalFloat("BlackFog_Ramp3", value);
		}
	}

	[Range(0, 1), SerializeField] private float BlackFog_Ramp4 = 1;
	public float FogRamp4
	{
		get { return this.BlackFog_Ramp4; }
		set
		{
			this.BlackFog_Ramp4 = value;
			Shader.SetGlobalFloat("BlackFog_Ramp4", value);
		}
	}


	[SerializeField] private Color BlackFog_Color1 = new Color(0.1f, 0.1f, 0.1f);
	public Color FogColor1
	{
		get { return this.BlackFog_Color1; }
		set
		{
			this.BlackFog_Color1 = value;
			Shader.SetGlobalColor("BlackFog_Color1", value);
		}
	}

	[SerializeField] private Color BlackFog_Color2 = new Color(0.2f, 0.2f, 0.2f);
	public Color FogColor2
	{
		get { return this.BlackFog_Color2; }
		set
		{
			this.BlackFog_Color2 = value;
			Shader.SetGlobalColor("BlackFog_Color2", value);
		}
	}

	[SerializeField] private Color BlackFog_Color3 = new Color(0.4f, 0.4f, 0.4f);
	public Color FogColor3
	{
		get { return this.BlackFog_Color3; }
		set
		{
			this.BlackFog_Color3 = value;
			Shader.SetGlobalColor("BlackFog_Color3", value);
		}
	}

	[SerializeField] private Color BlackFog_Color4 = new Color(0.6f, 0.6f, 0.6f);
	public Color FogColor4
	{
		get { return this.BlackFog_Color4; }
		set
		{
			this.BlackFog_Color4 = value;
			Shader.SetGlobalColor("BlackFog_Color4", value);
		}
	}

	// Use this for initialization
	private void Start()
	{
		Refresh();
	}

	private void OnValidate()
	{
		// Clamps from the top down, so each stop is capped by the one above it after that one is
		// fixed; e.g. Ramp4 0.6 and Ramp3 0.75 give Ramp3 0.6, while Ramp2 0.5 and Ramp1 0.25 stay
		// as they are.
		BlackFog_Ramp4 = Mathf.Clamp01(BlackFog_Ramp4);
		BlackFog_Ramp3 = Mathf.Clamp(BlackFog_Ramp3, 0, BlackFog_Ramp4);
		BlackFog_Ramp2 = Mathf.Clamp(BlackFog_Ramp2, 0, BlackFog_Ramp3);
		BlackFog_Ramp1 = Mathf.Clamp(BlackFog_Ramp1, 0, BlackFog_Ramp2);

		Refresh();
	}
	public void Refresh()
	{
		// Self-assignment runs each setter, which re-sends the stored value to its shader global.
		BlackOutColor = BlackOutColor;

		FogHeight = FogHeight;

		FogYPower = FogYPower;
		FogZPower = FogZPower;
		
		FogRamp1 = FogRamp1;
		FogRamp2 = FogRamp2;
		FogRamp3 = FogRamp3;
		FogRamp4 = FogRamp4;

		FogColor1 = FogColor1;
		FogColor2 = FogColor2;
		FogColor3 = FogColor3;
		FogColor4 = FogColor4;
	}

	/// <summary>
	/// This value is not serialized and has no shader global; it reaches RenderSettings only
	/// through the tween update callback.
	/// </summary>
	private float m_fogEndDistance = 60f;
	[HideInInspector] public float FogEndDistance
	{
		get { return m_fogEndDistance; }
		set
		{
			m_fogEndDistance = value;
		}
	}

	public void ChangeFogSettings(float newFogEnd, float fog_Ramp1, float fog_Ramp2, float fog_Ramp3, float fog_Ramp4, float duration)
	{
		// Five independent tweens share one duration and ease. The property-name strings must
		// match the public properties here, because the tween writes through them and therefore
		// through the setters, which push each step to the shader. OnValidate's ordering clamp
		// does not run on these writes, so the ramps take the values as passed.
		Go.to(this, duration, new GoTweenConfig()
			.floatProp("FogEndDistance", newFogEnd, false)
			.setEaseType(GoEaseType.SineInOut)
			.onUpdate(OnUpdate_SetFogEnd)
		);

		Go.to(this, duration, new GoTweenConfig()
			.floatProp("FogRamp1", fog_Ramp1, false)
			.setEaseType(GoEaseType.SineInOut));

		Go.to(this, duration, new GoTweenConfig()
			.floatProp("FogRamp2", fog_Ramp2, false)
			.setEaseType(GoEaseType.SineInOut));

		Go.to(this, duration, new GoTweenConfig()
			.floatProp("FogRamp3", fog_Ramp3, false)
			.setEaseType(GoEaseType.SineInOut));

		Go.to(this, duration, new GoTweenConfig()
			.floatProp("FogRamp4", fog_Ramp4, false)
			.setEaseType(GoEaseType.SineInOut));

	}

	public void OnUpdate_SetFogEnd(AbstractGoTween tween)
	{
		// Copies the tweened value into Unity's built-in fog on each tween update, because the
		// FogEndDistance setter only stores the value.
		RenderSettings.fogEndDistance = m_fogEndDistance;
	}
}
