// Stand-in for the game engine (ace): mouse and keyboard, fed from the input script (see Engine.cs).
// Each frame a button or key is Push (down now, up before), Hold (down both), Release (up now, down before)
// or Free (up both).
using System.Collections.Generic;

namespace ace
{
	public enum MouseButtonState { Free, Push, Release, Hold }
	public enum KeyState { Free, Push, Release, Hold }

	/// <summary>
	/// Key numbers follow the engine's order (Unknown = 0, then the GLFW key order); the game reads key states by
	/// these numbers (Num0 = 7, Tab = 53, LeftShift = 112, LeftControl = 113, RightShift = 116, RightControl = 117).
	/// </summary>
	public enum Keys
	{
		Unknown, Space, Apostrophe, Comma, Minus, Period, Slash,
		Num0, Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9,
		Semicolon, Equal,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftBracket, Backslash, RightBracket, GraveAccent, World1, World2,
		Escape, Enter, Tab, Backspace, Insert, Delete, Right, Left, Down, Up, PageUp, PageDown, Home, End,
		CapsLock, ScrollLock, NumLock, PrintScreen, Pause,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13,
		F14, F15, F16, F17, F18, F19, F20, F21, F22, F23, F24, F25,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadDecimal, KeypadDivide, KeypadMultiply, KeypadSubstract, KeypadAdd, KeypadEnter, KeypadEqual,
		LeftShift, LeftControl, LeftAlt, LeftWin, RightShift, RightControl, RightAlt, RightWin, Menu,
	}

	/// <summary>Push/Hold/Release/Free from the down flags of the previous and the current frame.</summary>
	static class ButtonRule
	{
		internal static int State(bool before, bool now) => now ? (before ? 3 : 1) : (before ? 2 : 0);
	}

	public class SideButton
	{
		internal bool down, before;

		public MouseButtonState ButtonState => (MouseButtonState)ButtonRule.State(before, down);
	}

	public class MiddleButton
	{
		public float WheelRotation { get; internal set; }
	}

	public class Mouse
	{
		public Vector2DF Position { get; internal set; }
		public SideButton LeftButton { get; } = new SideButton();
		public SideButton RightButton { get; } = new SideButton();
		public MiddleButton MiddleButton { get; } = new MiddleButton();
	}

	public class Keyboard
	{
		internal readonly HashSet<Keys> down = new HashSet<Keys>();
		internal readonly HashSet<Keys> before = new HashSet<Keys>();

		public KeyState GetKeyState(Keys key) => (KeyState)ButtonRule.State(before.Contains(key), down.Contains(key));
	}
}
