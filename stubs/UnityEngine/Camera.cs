// Stand-in for the Unity engine (UnityEngine): Camera.
// Plain: renders nothing; points are projected through a simple perspective camera (its transform,
// fieldOfView and viewport rect on the Screen).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The enabled camera tagged "MainCamera"; a scene without one gets one, since the game expects it.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera")) return camera;
				}
				GameObject go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				return go.AddComponent<Camera>();
			}
		}

		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_FarClipPlane = 1000f;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }

		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		// Screen x/y in pixels, z = distance in front of the camera in world units.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float depth = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			float vx = local.x / (depth * TanHalfFov * Aspect) * 0.5f + 0.5f;
			float vy = local.y / (depth * TanHalfFov) * 0.5f + 0.5f;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float vx = (pos.x / Math.Max(1, Screen.width) - rect.x) / rect.width;
			float vy = (pos.y / Math.Max(1, Screen.height) - rect.y) / rect.height;
			Vector3 local = new Vector3((vx * 2f - 1f) * TanHalfFov * Aspect, (vy * 2f - 1f) * TanHalfFov, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}
