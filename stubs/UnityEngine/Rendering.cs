// Stand-in for the Unity engine (UnityEngine): renderers, materials, shaders, textures, LOD and fog settings.
// Plain: nothing is drawn; renderers have no size, material values are only stored so they read back, and shader
// globals are dropped.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The renderer's own materials (Unity hands out per-renderer copies; here they are the ones it holds).
		public Material[] materials { get { return m_Materials ?? (m_Materials = new Material[0]); } }

		// A renderer with no material gets a blank one, as Unity gives a default.
		public Material material
		{
			get
			{
				if (materials.Length == 0) m_Materials = new[] { new Material() };
				return m_Materials[0];
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Material : Object
	{
		[SerializeField] Color m_Color = Color.white;
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Color color { get { return m_Color; } set { m_Color = value; } }

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}
	}

	public class Shader : Object
	{
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalColor(string name, Color value) { }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class TextMesh : Component
	{
		[SerializeField] string m_Text;

		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;

		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
		{
			this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
			this.renderers = renderers;
		}
	}

	public class LODGroup : Component
	{
		public void SetLODS(LOD[] scriptingLODs) { }
		public void RecalculateBounds() { }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }

		// The fog as a new process has it.
		static RenderSettings() { Reset(); }

		internal static void Reset()
		{
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
		}
	}
}
