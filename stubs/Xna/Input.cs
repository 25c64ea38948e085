// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.Input.
// There is no pad or keyboard to read. Instead the host (or a test) plays the device: it hands
// in each pad's state with GamePad.SetState(PlayerIndex, GamePadState) and the keyboard's with
// Keyboard.SetState(KeyboardState); GetState returns what was last set. A pad never set reads as
// disconnected, the keyboard as no keys down. SetVibration is accepted and does nothing.
using System;

namespace Microsoft.Xna.Framework.Input
{
	public enum ButtonState
	{
		Released = 0,
		Pressed = 1
	}

	/// <summary>
	/// The pad's buttons, with XNA's flag values.
	/// </summary>
	[Flags]
	public enum Buttons
	{
		DPadUp = 1,
		DPadDown = 2,
		DPadLeft = 4,
		DPadRight = 8,
		Start = 16,
		Back = 32,
		LeftStick = 64,
		RightStick = 128,
		LeftShoulder = 256,
		RightShoulder = 512,
		BigButton = 2048,
		A = 4096,
		B = 8192,
		X = 16384,
		Y = 32768,
		LeftThumbstickLeft = 2097152,
		RightTrigger = 4194304,
		LeftTrigger = 8388608,
		RightThumbstickUp = 16777216,
		RightThumbstickDown = 33554432,
		RightThumbstickRight = 67108864,
		RightThumbstickLeft = 134217728,
		LeftThumbstickUp = 268435456,
		LeftThumbstickDown = 536870912,
		LeftThumbstickRight = 1073741824
	}

	/// <summary>
	/// The digital buttons of a pad state.
	/// </summary>
	public struct GamePadButtons
	{
		private readonly Buttons buttons;

		public GamePadButtons(Buttons buttons)
		{
			this.buttons = buttons;
		}

		private ButtonState Get(Buttons button)
		{
			return (buttons & button) == button ? ButtonState.Pressed : ButtonState.Released;
		}

		public ButtonState A { get { return Get(Buttons.A); } }
		public ButtonState B { get { return Get(Buttons.B); } }
		public ButtonState X { get { return Get(Buttons.X); } }
		public ButtonState Y { get { return Get(Buttons.Y); } }
		public ButtonState Start { get { return Get(Buttons.Start); } }
		public ButtonState Back { get { return Get(Buttons.Back); } }
		public ButtonState LeftShoulder { get { return Get(Buttons.LeftShoulder); } }
		public ButtonState RightShoulder { get { return Get(Buttons.RightShoulder); } }
		public ButtonState LeftStick { get { return Get(Buttons.LeftStick); } }
		public ButtonState RightStick { get { return Get(Buttons.RightStick); } }
	}

	/// <summary>
	/// The directional pad of a pad state.
	/// </summary>
	public struct GamePadDPad
	{
		private readonly ButtonState up;
		private readonly ButtonState down;
		private readonly ButtonState left;
		private readonly ButtonState right;

		public GamePadDPad(ButtonState upValue, ButtonState downValue, ButtonState leftValue, ButtonState rightValue)
		{
			up = upValue;
			down = downValue;
			left = leftValue;
			right = rightValue;
		}

		public ButtonState Up { get { return up; } }
		public ButtonState Down { get { return down; } }
		public ButtonState Left { get { return left; } }
		public ButtonState Right { get { return right; } }
	}

	/// <summary>
	/// Both sticks, each axis from -1 to 1 (+Y is up); values outside are clamped.
	/// </summary>
	public struct GamePadThumbSticks
	{
		private readonly Vector2 left;
		private readonly Vector2 right;

		public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
		{
			left = new Vector2(Math.Clamp(leftThumbstick.X, -1f, 1f), Math.Clamp(leftThumbstick.Y, -1f, 1f));
			right = new Vector2(Math.Clamp(rightThumbstick.X, -1f, 1f), Math.Clamp(rightThumbstick.Y, -1f, 1f));
		}

		public Vector2 Left { get { return left; } }
		public Vector2 Right { get { return right; } }
	}

	/// <summary>
	/// Both triggers, from 0 to 1; values outside are clamped.
	/// </summary>
	public struct GamePadTriggers
	{
		private readonly float left;
		private readonly float right;

		public GamePadTriggers(float leftTrigger, float rightTrigger)
		{
			left = Math.Clamp(leftTrigger, 0f, 1f);
			right = Math.Clamp(rightTrigger, 0f, 1f);
		}

		public float Left { get { return left; } }
		public float Right { get { return right; } }
	}

	/// <summary>
	/// A snapshot of one pad. The default value is a disconnected pad with nothing pressed.
	/// </summary>
	public struct GamePadState
	{
		private readonly bool isConnected;
		private readonly Buttons pressed;
		private readonly GamePadThumbSticks thumbSticks;
		private readonly GamePadTriggers triggers;

		/// <summary>
		/// A connected pad with these stick and trigger values and these buttons held down (the
		/// DPad buttons included).
		/// </summary>
		public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
		{
			isConnected = true;
			pressed = 0;
			if (buttons != null)
				foreach (Buttons Button in buttons)
					pressed |= Button;
			thumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
			triggers = new GamePadTriggers(leftTrigger, rightTrigger);
		}

		public bool IsConnected { get { return isConnected; } }
		public GamePadButtons Buttons { get { return new GamePadButtons(pressed); } }

		public GamePadDPad DPad
		{
			get
			{
				return new GamePadDPad(Get(Input.Buttons.DPadUp), Get(Input.Buttons.DPadDown),
									   Get(Input.Buttons.DPadLeft), Get(Input.Buttons.DPadRight));
			}
		}

		public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
		public GamePadTriggers Triggers { get { return triggers; } }

		private ButtonState Get(Buttons button)
		{
			return IsButtonDown(button) ? ButtonState.Pressed : ButtonState.Released;
		}

		/// <summary>
		/// True when every button given is among those held down.
		/// </summary>
		public bool IsButtonDown(Buttons button)
		{
			return (pressed & button) == button;
		}

		public bool IsButtonUp(Buttons button)
		{
			return !IsButtonDown(button);
		}
	}

	/// <summary>
	/// The four pads. The host plays them through SetState, the stand-in's one extra call.
	/// </summary>
	public static class GamePad
	{
		private static readonly GamePadState[] States = new GamePadState[4];
		private static readonly object Lock = new object();

		/// <summary>
		/// What the host last set for this pad; a disconnected default state if never set.
		/// </summary>
		public static GamePadState GetState(PlayerIndex playerIndex)
		{
			lock (Lock)
				return States[(int)playerIndex];
		}

		/// <summary>
		/// Stand-in only (not in XNA): the device's part. Sets what GetState returns for this
		/// pad from now on; pass default(GamePadState) to unplug it.
		/// </summary>
		public static void SetState(PlayerIndex playerIndex, GamePadState state)
		{
			lock (Lock)
				States[(int)playerIndex] = state;
		}

		/// <summary>
		/// Accepted and ignored: there is no motor.
		/// </summary>
		public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			return true;
		}
	}

	/// <summary>
	/// Keyboard keys, with XNA's values (those the library uses).
	/// </summary>
	public enum Keys
	{
		LeftControl = 162,
		RightControl = 163
	}

	/// <summary>
	/// A snapshot of the keyboard: the keys held down.
	/// </summary>
	public struct KeyboardState
	{
		private readonly Keys[] pressedKeys;

		public KeyboardState(params Keys[] keys)
		{
			pressedKeys = keys == null ? null : (Keys[])keys.Clone();
		}

		public bool IsKeyDown(Keys key)
		{
			return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
		}

		public bool IsKeyUp(Keys key)
		{
			return !IsKeyDown(key);
		}
	}

	/// <summary>
	/// The keyboard. The host plays it through SetState, the stand-in's one extra call.
	/// </summary>
	public static class Keyboard
	{
		private static KeyboardState State;
		private static readonly object Lock = new object();

		/// <summary>
		/// What the host last set; no keys down if never set.
		/// </summary>
		public static KeyboardState GetState()
		{
			lock (Lock)
				return State;
		}

		/// <summary>
		/// Stand-in only (not in XNA): the device's part. Sets what GetState returns from now on.
		/// </summary>
		public static void SetState(KeyboardState state)
		{
			lock (Lock)
				State = state;
		}
	}
}
