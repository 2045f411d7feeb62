// Stand-in for Unity 4's Input (one touch per frame, set by the host; the mouse follows it) and TouchScreenKeyboard.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public struct Touch
	{
		public int fingerId, tapCount;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public class Input
	{
		static Touch touch;
		static bool has;
		static float lastTime;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return has ? 1 : 0; } }
		public static Touch[] touches { get { return has ? new[] { touch } : new Touch[0]; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && has && touch.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && has && touch.phase >= TouchPhase.Ended; }
		public static bool GetMouseButton(int button) { return button == 0 && has && touch.phase < TouchPhase.Ended; }

		// Host: one touch for the coming frame, in screen pixels with the origin at the bottom left.
		public static void SetTouch(Vector2 screenPos, TouchPhase phase)
		{
			bool first = phase == TouchPhase.Began;
			float dt = first ? Time.deltaTime : Time.time - lastTime;
			touch = new Touch
			{
				position = screenPos, phase = phase, tapCount = 1,
				deltaPosition = first ? Vector2.zero : screenPos - (Vector2)mousePosition,
				deltaTime = dt > 0 ? dt : 0.016f
			};
			has = true;
			lastTime = Time.time;
			mousePosition = screenPos;
		}

		// Engine: the touch lasts for the frame it was set in.
		public static void EndFrame() { has = false; }
	}

	public class TouchScreenKeyboard
	{
		// Host: the keyboard last opened; set text, then done = true and active = false.
		public static TouchScreenKeyboard Current;
		public string text;
		public bool active, done, wasCanceled, secure;
		public TouchScreenKeyboardType type;

		public static bool visible { get { return Current != null && Current.active; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
			bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			return Current = new TouchScreenKeyboard { text = text ?? "", type = keyboardType, secure = secure, active = true };
		}
	}
}
