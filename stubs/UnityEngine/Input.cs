// Stand-in for the Unity engine (UnityEngine): Input, Touch, TouchPhase, KeyCode.
// Plain: there is no input device, so no key is ever down; a touch is only the finger that the host or a test reports
// (Engine.Touch), and the mouse follows it as Unity simulates the mouse from touches (anyKey counts that mouse button).
using System;

namespace UnityEngine
{
	public static class Input
	{
		static Touch s_touch;
		static Vector3 s_position;
		static int s_frame = -1;

		static bool Touching { get { return s_frame == Time.frameCount; } }
		static bool Down { get { return Touching && s_touch.phase != TouchPhase.Ended && s_touch.phase != TouchPhase.Canceled; } }

		public static int touchCount { get { return Touching ? 1 : 0; } }
		public static Touch GetTouch(int index) { if (index != 0 || !Touching) throw new ArgumentException("Index out of bounds."); return s_touch; }
		public static Vector3 mousePosition { get { return s_position; } }
		public static bool GetMouseButton(int button) { return button == 0 && Down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Down && s_touch.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Touching && !Down; }
		public static bool anyKey { get { return Down; } }
		public static bool GetKeyDown(KeyCode key) { return false; }

		internal static void SetTouch(TouchPhase phase, Vector3 position)
		{
			s_touch = new Touch { fingerId = 0, phase = phase };
			s_position = position;
			s_frame = Time.frameCount + 1;
		}

		internal static void Reset() { s_frame = -1; s_position = Vector3.zero; }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { Escape = 27 }
}
