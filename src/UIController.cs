/*
 * Wraps one pad for UIInputSystem. Update must run once a frame before any query: it moves the
 * current state into LastState, reads a new one and runs the stick block and rumble timers. The
 * Has...BeenPressed methods compare the two states, while the Is...Pressed and Get... methods read
 * only the current one. Triggers count as pulled once past 0.5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace UILibrary
{
    /// <summary>
    /// One game pad. Update reads the pad once per frame and keeps the previous frame's state, so a
    /// press is a button that is down now and was up on the frame before: it is seen on the frame
    /// it goes down and never again while it is held. ResetButtons hides the presses of the
    /// current frame from every later query until the next Update.
    /// </summary>
    internal class UIController
    {
        internal PlayerIndex Number;
        /// <summary>
        /// Seconds left, lowered by each Update. For example, 0.01 left and a 1/60 frame give about
        /// -0.0067, which Update clamps to 0.
        /// </summary>
        internal double LeftStickBlockTimer = 0;
        internal bool JustConnected = false;

        private GamePadState CurrentState;
        private GamePadState LastState;
        /// <summary>
        /// Set by ResetButtons and cleared at the start of the next Update, so the hiding lasts
        /// only the rest of the current frame.
        /// </summary>
        private bool ButtonsReset = false;
        /// <summary>
        /// Seconds of rumble left; 0 means no rumble is being timed.
        /// </summary>
        private float VibrateTimer = 0;
        /// <summary>
        /// Trigger values run from 0 to 1. A value must be strictly above this to count as pulled.
        /// </summary>
        private const float TriggerThreshold = 0.5f;

        internal UIController(PlayerIndex Which)
        {
            Number = Which;
        }

        /// <summary>
        /// The stick block timer counts down to exactly 0 so UIInputSystem's "== 0" test can see
        /// it end, and the sample vibration stops when its timer runs out.
        /// </summary>
        internal void Update(float TimePassed)
        {
            // LastState must take CurrentState before the pad is read. Otherwise both states would
            // be the same and no press could ever be seen.
            LastState = CurrentState;
            CurrentState = GamePad.GetState(Number);
            ButtonsReset = false;
            JustConnected = CurrentState.IsConnected && !LastState.IsConnected;

            if (LeftStickBlockTimer > 0)
            {
                LeftStickBlockTimer -= TimePassed;
                if (LeftStickBlockTimer < 0)
                    LeftStickBlockTimer = 0;
            }

            if (VibrateTimer > 0)
            {
                VibrateTimer -= TimePassed;
                // After VibrateController sets 0.5, about thirty frames of 1/60 second bring this
                // to 0 or below, and both motors are set to 0.
                if (VibrateTimer <= 0)
                {
                    VibrateTimer = 0;
                    GamePad.SetVibration(Number, 0.0f, 0.0f);
                }
            }
        }

        /// <summary>
        /// Clears this frame's presses, the stick block and the connect flag. The pad states are
        /// kept.
        /// </summary>
        internal void Reset()
        {
            ResetButtons();
            LeftStickBlockTimer = 0;
            JustConnected = false;
        }

        /// <summary>
        /// The pad states are kept, so a button still held on the next frame is not a new press.
        /// </summary>
        internal void ResetButtons()
        {
            ButtonsReset = true;
        }

        internal bool IsControllerConnected()
        {
            return CurrentState.IsConnected;
        }

        internal bool IsControllerDisconnected()
        {
            return !CurrentState.IsConnected;
        }

        /// <summary>
        /// A short sample rumble on both motors; Update stops it after half a second.
        /// </summary>
        internal void VibrateController()
        {
            GamePad.SetVibration(Number, 1.0f, 1.0f);
            VibrateTimer = 0.5f;
        }

        /// <summary>
        /// Down now and up before. For example, A held for three frames gives true, false, false,
        /// and a press on a frame after ResetButtons gives false.
        /// </summary>
        private bool NewPress(ButtonState Now, ButtonState Before)
        {
            return !ButtonsReset && Now == ButtonState.Pressed && Before == ButtonState.Released;
        }

        /// <summary>
        /// Crossing upward past the threshold: 0.3 then 0.7 is a pull, 0.7 then 0.9 is not, and
        /// exactly 0.5 never counts.
        /// </summary>
        private bool NewPull(float Now, float Before)
        {
            return !ButtonsReset && Now > TriggerThreshold && Before <= TriggerThreshold;
        }

        internal bool HasABeenPressed()
        {
            return NewPress(CurrentState.Buttons.A, LastState.Buttons.A);
        }

        internal bool HasBBeenPressed()
        {
            return NewPress(CurrentState.Buttons.B, LastState.Buttons.B);
        }

        internal bool HasXBeenPressed()
        {
            return NewPress(CurrentState.Buttons.X, LastState.Buttons.X);
        }

        internal bool HasYBeenPressed()
        {
            return NewPress(CurrentState.Buttons.Y, LastState.Buttons.Y);
        }

        internal bool HasBackBeenPressed()
        {
            return NewPress(CurrentState.Buttons.Back, LastState.Buttons.Back);
        }

        internal bool HasStartBeenPressed()
        {
            return NewPress(CurrentState.Buttons.Start, LastState.Buttons.Start);
        }

        internal bool HasDPadUpBeenPressed()
        {
            return NewPress(CurrentState.DPad.Up, LastState.DPad.Up);
        }

        internal bool HasDPadDownBeenPressed()
        {
            return NewPress(CurrentState.DPad.Down, LastState.DPad.Down);
        }

        internal bool HasDPadLeftBeenPressed()
        {
            return NewPress(CurrentState.DPad.Left, LastState.DPad.Left);
        }

        internal bool HasDPadRightBeenPressed()
        {
            return NewPress(CurrentState.DPad.Right, LastState.DPad.Right);
        }

        internal bool HasLeftBumperBeenPressed()
        {
            return NewPress(CurrentState.Buttons.LeftShoulder, LastState.Buttons.LeftShoulder);
        }

        internal bool HasRightBumperBeenPressed()
        {
            return NewPress(CurrentState.Buttons.RightShoulder, LastState.Buttons.RightShoulder);
        }

        internal bool HasLeftStickButtonBeenPressed()
        {
            return NewPress(CurrentState.Buttons.LeftStick, LastState.Buttons.LeftStick);
        }

        internal bool HasRightStickBeenClicked()
        {
            return NewPress(CurrentState.Buttons.RightStick, LastState.Buttons.RightStick);
        }

        internal bool HasLeftTriggerBeenPressed()
        {
            return NewPull(CurrentState.Triggers.Left, LastState.Triggers.Left);
        }

        internal bool HasRightTriggerBeenPressed()
        {
            return NewPull(CurrentState.Triggers.Right, LastState.Triggers.Right);
        }

        /// <summary>
        /// The Is...Pressed methods ignore LastState and ButtonsReset, so a held button reads true
        /// on every frame, including after ResetButtons.
        /// </summary>
        internal bool IsAPressed()
        {
            return CurrentState.Buttons.A == ButtonState.Pressed;
        }

        internal bool IsBPressed()
        {
            return CurrentState.Buttons.B == ButtonState.Pressed;
        }

        internal bool IsXPressed()
        {
            return CurrentState.Buttons.X == ButtonState.Pressed;
        }

        internal bool IsYPressed()
        {
            return CurrentState.Buttons.Y == ButtonState.Pressed;
        }

        internal bool IsStartPressed()
        {
            return CurrentState.Buttons.Start == ButtonState.Pressed;
        }

        internal bool IsLeftBumperPressed()
        {
            return CurrentState.Buttons.LeftShoulder == ButtonState.Pressed;
        }

        internal bool IsRightBumperPressed()
        {
            return CurrentState.Buttons.RightShoulder == ButtonState.Pressed;
        }

        internal bool IsDPadUpPressed()
        {
            return CurrentState.DPad.Up == ButtonState.Pressed;
        }

        internal bool IsDPadDownPressed()
        {
            return CurrentState.DPad.Down == ButtonState.Pressed;
        }

        internal bool IsDPadLeftPressed()
        {
            return CurrentState.DPad.Left == ButtonState.Pressed;
        }

        internal bool IsDPadRightPressed()
        {
            return CurrentState.DPad.Right == ButtonState.Pressed;
        }

        /// <summary>
        /// Stick values come straight from the pad state; this class adds no dead zone or scaling.
        /// </summary>
        internal float GetLeftStickXPosition()
        {
            return CurrentState.ThumbSticks.Left.X;
        }

        internal float GetLeftStickYPosition()
        {
            return CurrentState.ThumbSticks.Left.Y;
        }

        internal float GetRightStickXPosition()
        {
            return CurrentState.ThumbSticks.Right.X;
        }

        internal float GetRightStickYPosition()
        {
            return CurrentState.ThumbSticks.Right.Y;
        }

        /// <summary>
        /// The trigger is read as is, without TriggerThreshold, so any value from 0 to 1 can come
        /// back.
        /// </summary>
        internal float GetLeftTriggerPosition()
        {
            return CurrentState.Triggers.Left;
        }

        internal float GetRightTriggerPosition()
        {
            return CurrentState.Triggers.Right;
        }
    }
}
