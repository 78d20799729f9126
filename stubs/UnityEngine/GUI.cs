// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI, GUITexture and Gizmos.
// Plain: nothing is drawn and no GUI button is ever clicked; styles, the texture and the gizmo state hold their values.
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Only fontSize is copied here; Unity's copy takes every setting of the style.
		/// </summary>
		public GUIStyle(GUIStyle other) { if (other != null) fontSize = other.fontSize; }

		public int fontSize { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public class GUI
	{
		static GUISkin s_Skin;
		public static GUISkin skin { get { return s_Skin ?? (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); } set { s_Skin = value; } }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUILayout
	{
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
