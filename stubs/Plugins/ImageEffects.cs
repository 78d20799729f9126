// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects). Plain: nothing is
// rendered; the components only hold their settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class NoiseAndScratches : MonoBehaviour
	{
	}

	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity = 0.036f;
		public float chromaticAberration = 0.2f;
	}
}
