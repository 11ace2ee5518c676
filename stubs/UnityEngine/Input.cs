// Stands in for UnityEngine.Input, Touch, TouchPhase and KeyCode. There is no device: the runner and
// the tests set keys and one finger with the stand-in-only setters; Engine.Step latches them at the
// start of each frame, so every reader in a frame sees the same input. The mouse stays up.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		E = 101,
		K = 107,
		Q = 113,
		W = 119,
		RightArrow = 275,
		LeftArrow = 276
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static HashSet<KeyCode> s_nextHeld = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static bool s_nextHasTouch;
		static Vector2 s_nextTouchPos;
		static TouchPhase s_nextTouchPhase;
		static List<Touch> s_touches = new List<Touch>();

		public static int touchCount
		{
			get { return s_touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetKey(KeyCode key)
		{
			return s_held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_down.Contains(key);
		}

		/// <summary>Stand-in only: hold or release a key from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
				s_nextHeld.Add(key);
			else
				s_nextHeld.Remove(key);
		}

		/// <summary>Stand-in only: one finger (fingerId 0) at a screen point with a phase, from the next frame on.</summary>
		public static void SetTouch(Vector2 screenPos, TouchPhase phase)
		{
			s_nextHasTouch = true;
			s_nextTouchPos = screenPos;
			s_nextTouchPhase = phase;
		}

		/// <summary>Stand-in only: no finger from the next frame on.</summary>
		public static void ClearTouches()
		{
			s_nextHasTouch = false;
		}

		internal static void Latch()
		{
			s_down.Clear();
			foreach (KeyCode key in s_nextHeld)
			{
				if (!s_held.Contains(key))
					s_down.Add(key);
			}
			s_held.Clear();
			s_held.UnionWith(s_nextHeld);

			Vector2 delta = Vector2.zero;
			if (s_touches.Count > 0)
				delta = s_nextTouchPos - s_touches[0].position;
			s_touches.Clear();
			if (s_nextHasTouch)
			{
				Touch touch = new Touch();
				touch.fingerId = 0;
				touch.position = s_nextTouchPos;
				touch.deltaPosition = delta;
				touch.phase = s_nextTouchPhase;
				s_touches.Add(touch);
			}
		}

		internal static void Reset()
		{
			s_nextHeld.Clear();
			s_held.Clear();
			s_down.Clear();
			s_nextHasTouch = false;
			s_touches.Clear();
		}
	}
}
