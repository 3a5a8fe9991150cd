using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ace;
using thrts3.Utils;

namespace thrts3.Input
{
	/// <summary>
	/// Samples the keyboard and the mouse on its own thread, once per UI tick, while a game is
	/// played. The model-side UI takes the samples with DequeueInputs and hands them back with
	/// DiscardInputs. Push and Release are worked out here between two samples, so a press is
	/// seen once whatever the engine's frame rate.
	/// </summary>
	static class AsyncInput
	{
		/// <summary>
		/// One sample of the input state.
		/// </summary>
		public class InputData : IResettable
		{
			/// <summary>
			/// Indexed by (int)Keys.
			/// </summary>
			public KeyState[] KeyStates = new KeyState[KeyCount];
			public bool[] KeyDoubleClicked = new bool[KeyCount];
			public MouseButtonState MouseLeftState;
			public MouseButtonState MouseRightState;
			public Vector2DI MousePosition;
			public bool MouseLeftDoubleClicked;

			public void Reset()
			{
				Array.Clear(KeyStates, 0, KeyStates.Length);
				Array.Clear(KeyDoubleClicked, 0, KeyDoubleClicked.Length);
				MouseLeftState = MouseButtonState.Free;
				MouseRightState = MouseButtonState.Free;
				MousePosition = new Vector2DI();
				MouseLeftDoubleClicked = false;
			}
		}

		/// <summary>
		/// A second press within this many milliseconds is a double click.
		/// </summary>
		const long DoubleClickTime = 500;

		static readonly int KeyCount = GetKeyCount();

		static RecycleContainer<InputData> recycled = new RecycleContainer<InputData>();
		static Queue<InputData> inputs = new Queue<InputData>();

		static Thread thread;
		static volatile bool isRunning;

		static bool[] keyDown = new bool[KeyCount];
		static long[] keyPushTime = new long[KeyCount];
		static bool mouseLeftDown;
		static bool mouseRightDown;
		static long mouseLeftPushTime;

		public static void Start()
		{
			if (isRunning) return;

			Array.Clear(keyDown, 0, keyDown.Length);
			mouseLeftDown = false;
			mouseRightDown = false;
			for (int i = 0; i < keyPushTime.Length; i++)
			{
				keyPushTime[i] = long.MinValue / 2;
			}
			mouseLeftPushTime = long.MinValue / 2;

			isRunning = true;
			thread = new Thread(Sample);
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Stops sampling; samples not yet taken are dropped.
		/// </summary>
		public static void End()
		{
			if (!isRunning) return;

			isRunning = false;
			thread.Join();
			thread = null;

			lock (inputs)
			{
				inputs.Clear();
			}
		}

		/// <summary>
		/// Every sample since the last call, oldest first.
		/// </summary>
		public static InputData[] DequeueInputs()
		{
			lock (inputs)
			{
				var result = inputs.ToArray();
				inputs.Clear();
				return result;
			}
		}

		public static void DiscardInputs(InputData[] data)
		{
			foreach (var d in data)
			{
				recycled.DiscardBuffer(d);
			}
		}

		static void Sample()
		{
			var stopwatch = Stopwatch.StartNew();
			long interval = 1000 / World.UpdateUIPerSec;
			long next = 0;

			while (isRunning)
			{
				var wait = next - stopwatch.ElapsedMilliseconds;
				if (wait > 0)
				{
					Thread.Sleep((int)wait);
				}
				next += interval;

				var data = Capture(stopwatch.ElapsedMilliseconds);

				lock (inputs)
				{
					inputs.Enqueue(data);
				}
			}
		}

		static InputData Capture(long now)
		{
			var data = recycled.PopBuffer();

			for (int i = 0; i < KeyCount; i++)
			{
				var state = Engine.Keyboard.GetKeyState((Keys)i);
				var down = state == KeyState.Push || state == KeyState.Hold;

				data.KeyStates[i] = ToKeyState(keyDown[i], down);
				if (data.KeyStates[i] == KeyState.Push)
				{
					data.KeyDoubleClicked[i] = IsDoubleClick(ref keyPushTime[i], now);
				}
				keyDown[i] = down;
			}

			var left = IsDown(Engine.Mouse.LeftButton.ButtonState);
			data.MouseLeftState = ToMouseButtonState(mouseLeftDown, left);
			if (data.MouseLeftState == MouseButtonState.Push)
			{
				data.MouseLeftDoubleClicked = IsDoubleClick(ref mouseLeftPushTime, now);
			}
			mouseLeftDown = left;

			var right = IsDown(Engine.Mouse.RightButton.ButtonState);
			data.MouseRightState = ToMouseButtonState(mouseRightDown, right);
			mouseRightDown = right;

			var position = Engine.Mouse.Position;
			data.MousePosition = new Vector2DI((int)position.X, (int)position.Y);

			return data;
		}

		/// <summary>
		/// After a double click the next press starts a new pair.
		/// </summary>
		static bool IsDoubleClick(ref long lastPushTime, long now)
		{
			if (now - lastPushTime <= DoubleClickTime)
			{
				lastPushTime = long.MinValue / 2;
				return true;
			}

			lastPushTime = now;
			return false;
		}

		static bool IsDown(MouseButtonState state)
		{
			return state == MouseButtonState.Push || state == MouseButtonState.Hold;
		}

		static KeyState ToKeyState(bool wasDown, bool down)
		{
			if (down) return wasDown ? KeyState.Hold : KeyState.Push;
			return wasDown ? KeyState.Release : KeyState.Free;
		}

		static MouseButtonState ToMouseButtonState(bool wasDown, bool down)
		{
			if (down) return wasDown ? MouseButtonState.Hold : MouseButtonState.Push;
			return wasDown ? MouseButtonState.Release : MouseButtonState.Free;
		}

		static int GetKeyCount()
		{
			int max = 0;
			foreach (Keys key in Enum.GetValues(typeof(Keys)))
			{
				max = Math.Max(max, (int)key);
			}
			return max + 1;
		}
	}
}
