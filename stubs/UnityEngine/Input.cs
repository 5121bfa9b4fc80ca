// Stands in for UnityEngine.Input, fed by the host and tests:
//   Input.SetTouches(touches)      the touches of the current frame (gone after the frame unless set again);
//                                  touch 0 also drives mouse button 0 and mousePosition, as on a phone
//   Input.SetKey(key, held)        holds or releases a key; Input.PressKey(key) presses it for one frame
//   Input.SetMouseButton(b, held)  holds or releases a mouse button; Input.mousePosition is settable
// The "Down"/"Up" answers last one frame: the engine's frame loop calls Input.EndFrame() at the end of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		E = 101,
		I = 105,
		J = 106,
		S = 115,
		W = 119,
		Menu = 319,
	}

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static partial class Input
	{
		static Touch[] current = new Touch[0];
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];

		public static Vector3 mousePosition { get; set; }
		public static bool simulateMouseWithTouches { get; set; } = true;

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }

		public static void SetTouches(params Touch[] touches)
		{
			current = touches ?? new Touch[0];
			if (simulateMouseWithTouches && current.Length > 0)
			{
				mousePosition = current[0].position;
				SetMouseButton(0, current[0].phase != TouchPhase.Ended && current[0].phase != TouchPhase.Canceled);
			}
		}

		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (isHeld && held.Add(key))
			{
				down.Add(key);
			}
			else if (!isHeld && held.Remove(key))
			{
				up.Add(key);
			}
		}

		public static void PressKey(KeyCode key)
		{
			SetKey(key, true);
			pressed.Add(key);
		}

		public static void SetMouseButton(int button, bool isHeld)
		{
			if (mouseHeld[button] != isHeld)
			{
				mouseHeld[button] = isHeld;
				(isHeld ? mouseDown : mouseUp)[button] = true;
			}
		}

		/// <summary>Called by the frame loop after each frame: ends the one-frame answers and the frame's touches.</summary>
		public static void EndFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode key in pressed)
			{
				SetKey(key, false);
			}
			pressed.Clear();
			for (int i = 0; i < 3; i++)
			{
				mouseDown[i] = mouseUp[i] = false;
			}
			current = new Touch[0];
		}
	}
}
