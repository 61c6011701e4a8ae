// Stand-in for Unity's UnityEngine.Input: holds the state that the start sets (SetMousePosition, SetMouseButton, SetKey, stand-in
// only). A press or release shows in GetMouseButtonDown/Up (GetKeyUp) during the one frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<int> buttons = new HashSet<int>();
		static readonly HashSet<int> pressed = new HashSet<int>();
		static readonly HashSet<int> released = new HashSet<int>();
		static readonly HashSet<int> pressedNextFrame = new HashSet<int>();
		static readonly HashSet<int> releasedNextFrame = new HashSet<int>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUpNextFrame = new HashSet<KeyCode>();
		static bool reset;

		/// <summary>
		/// Moves only through SetMousePosition and returns to zero on Clear; unlike Unity, it never
		/// follows a real pointer.
		/// </summary>
		public static Vector3 mousePosition { get; private set; }

		public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;

		public static bool GetMouseButton(int button) => !reset && buttons.Contains(button);
		public static bool GetMouseButtonDown(int button) => !reset && pressed.Contains(button);
		public static bool GetMouseButtonUp(int button) => !reset && released.Contains(button);
		public static bool GetKeyUp(KeyCode key) => !reset && keysUp.Contains(key);

		// Every button and key reads as up for the rest of this frame.
		public static void ResetInputAxes()
		{
			reset = true;
		}

		public static void SetMousePosition(Vector3 position)
		{
			mousePosition = position;
		}

		public static void SetMouseButton(int button, bool down)
		{
			if (down ? buttons.Add(button) : buttons.Remove(button))
			{
				(down ? pressedNextFrame : releasedNextFrame).Add(button);
			}
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				keys.Add(key);
			}
			else if (keys.Remove(key))
			{
				keysUpNextFrame.Add(key);
			}
		}

		internal static void BeginFrame()
		{
			Move(pressedNextFrame, pressed);
			Move(releasedNextFrame, released);
			keysUp.Clear();
			keysUp.UnionWith(keysUpNextFrame);
			keysUpNextFrame.Clear();
		}

		static void Move(HashSet<int> from, HashSet<int> to)
		{
			to.Clear();
			to.UnionWith(from);
			from.Clear();
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
			keysUp.Clear();
			reset = false;
		}

		internal static void Clear()
		{
			EndFrame();
			buttons.Clear();
			pressedNextFrame.Clear();
			releasedNextFrame.Clear();
			keys.Clear();
			keysUpNextFrame.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
