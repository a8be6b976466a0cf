// Stand-in for the Unity engine: keys and the pointer (the mouse), set by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Menu = 319,
		Mouse0 = 323,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

		/// <summary>The pointer in screen pixels (origin bottom left).</summary>
		public static Vector3 mousePosition { get; private set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		/// <summary>Stand-in only: presses or releases a key; GetKeyDown/GetKeyUp see the change until the end of the next frame.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key))
			{
				pressed.Add(key);
			}
			else if (!down && held.Remove(key))
			{
				released.Add(key);
			}
		}

		/// <summary>Stand-in only: moves the pointer (screen pixels) and sets the left button (Mouse0).</summary>
		public static void SetMouse(Vector3 screenPos, bool down)
		{
			mousePosition = screenPos;
			SetKey(KeyCode.Mouse0, down);
		}

		/// <summary>Stand-in only (Host.Step calls it): the frame is over, edges clear.</summary>
		public static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
		}

		/// <summary>Stand-in only: releases everything without edges.</summary>
		public static void Reset()
		{
			held.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}
}
