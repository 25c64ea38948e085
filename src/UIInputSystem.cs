/*
 * Wraps four gamepad controllers, one per PlayerIndex, plus the keyboard, and turns their state
 * into menu-style queries. Update must run once per frame: it advances every controller with the
 * elapsed time and moves the keyboard snapshot from current to last, and the keyboard press check
 * compares those two. Per-player queries forward to the controller at slot (int)Which. The
 * any-controller queries scan slots One to Four in order, stop at the first hit and record that
 * pad in LastControllerPressed. The left-stick direction queries share one block timer per
 * controller so that a held stick does not fire on every call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
    public class UIInputSystem
    {
        /// <summary>
        /// Shared loop counter for the for loops in this class; each loop sets it to 0 itself, so
        /// its value between calls carries no meaning.
        /// </summary>
        int i = 0;
        /// <summary>
        /// Holds four entries indexed by (int)PlayerIndex, so One is slot 0 and Four is slot 3;
        /// every per-player lookup below relies on this order.
        /// </summary>
        private UIController[] Controller;
        public bool PauseUpdate = false;
        /// <summary>
        /// When true, StartAutoVibrate returns without touching the controller.
        /// </summary>
        public bool DisableAutoVibrate = false;

        /// <summary>
        /// Snapshot read by the latest Update; the one before it is kept in LastKeyboardState.
        /// Until Update has run twice, both hold the default state with no keys down, so no key
        /// press can be reported yet.
        /// </summary>
        private KeyboardState CurrentKeyboardState;
        private KeyboardState LastKeyboardState;
        /// <summary>
        /// Set only by the any-controller scans, to the Number of the pad that matched; per-player
        /// queries leave it alone, so it keeps the winner of the last successful scan.
        /// </summary>
        public PlayerIndex LastControllerPressed = PlayerIndex.One;

        public UIInputSystem()
        {
            if (PauseUpdate) return;
            // Builds one controller per PlayerIndex in enum order so that the array index matches
            // (int)PlayerIndex, then resets each one.
            Controller = new UIController[] { new UIController(PlayerIndex.One),
                                            new UIController(PlayerIndex.Two),
                                            new UIController(PlayerIndex.Three),
                                            new UIController(PlayerIndex.Four)};
            for (i = 0; i < Controller.Length; i++)
                Controller[i].Reset();
        }
        private void Reset(PlayerIndex Which)
        {
            Controller[(int)Which].Reset();
        }
        /// <summary>
        /// Vibration is requested on the chosen pad only; the DisableAutoVibrate flag is the single
        /// switch that suppresses it.
        /// </summary>
        public void StartAutoVibrate(PlayerIndex Which)
        {
            if (DisableAutoVibrate) return;
            Controller[(int)Which].VibrateController();
        }
        /// <summary>
        /// Calls ResetButtons on every pad, which is a different call from the full Reset the
        /// constructor uses.
        /// </summary>
        public void ResetControllers()
        {

            for (i = 0; i < Controller.Length; i++)
                Controller[i].ResetButtons();
        }
        /// <summary>
        /// Returns the snapshot from the latest Update rather than a fresh read, so every caller in
        /// one frame sees the same keys.
        /// </summary>
        public KeyboardState GetKeyboardState()
        {
            return CurrentKeyboardState;
        }
        public void Update(float TimePassed)
        {
            for (i = 0; i < Controller.Length; i++)
                Controller[i].Update(TimePassed);
            // Shift the old snapshot before reading a new one. Calling Update twice in a frame
            // overwrites the pair and can lose a release. Skipping Update keeps reporting the same
            // release.
            LastKeyboardState = CurrentKeyboardState;
            CurrentKeyboardState = Keyboard.GetState();
        }
        public bool IsControllerConnected(PlayerIndex Which)
        {
            return Controller[(int)Which].IsControllerConnected();
        }
        public bool IsControllerDisconnected(PlayerIndex Which)
        {
            return Controller[(int)Which].IsControllerDisconnected();
        }
        /// <summary>
        /// Scans pads One to Four in order and returns at the first pad that reports Start. If two
        /// pads press it in the same frame, the lower PlayerIndex wins and later pads are not
        /// queried on this call.
        /// </summary>
        public bool HasStartBeenPressedOnAnyController()
        {
            for (i = 0; i < Controller.Length; i++)
                if (Controller[i].HasStartBeenPressed())
                {
                    LastControllerPressed = Controller[i].Number;
                    return true;
                }
            return false;
        }
        /// <summary>
        /// Fires when stick X is below -0.1 and this controller's block timer is exactly 0, then
        /// loads the timer with BlockCounter so later calls return false until the timer is back at
        /// 0. Example: X = -0.6 with timer 0 gives true and sets timer = BlockCounter; an immediate
        /// second call sees a nonzero timer and gives false. All four direction methods share this
        /// timer, so a move in any direction also blocks the other three.
        /// </summary>
        public bool LeftStickPressedLeft(PlayerIndex Which, double BlockCounter)
        {
            if (GetLeftStickXPosition(Which) < -0.1f && Controller[(int)Which].LeftStickBlockTimer == 0)
            {
                Controller[(int)Which].LeftStickBlockTimer = BlockCounter;
                return true;
            }
            return false;
        }
        public bool LeftStickPressedRight(PlayerIndex Which, double BlockCounter)
        {
            // Same rule with X above 0.1; a value of exactly 0.1 does not fire.
            if (GetLeftStickXPosition(Which) > 0.1f && Controller[(int)Which].LeftStickBlockTimer == 0)
            {
                Controller[(int)Which].LeftStickBlockTimer = BlockCounter;
                return true;
            }
            return false;
        }
        public bool LeftStickPressedUp(PlayerIndex Which, double BlockCounter)
        {
            // Up means Y above 0.1 and down means Y below -0.1, both gated by the same timer as
            // the horizontal checks.
            if (GetLeftStickYPosition(Which) > 0.1f && Controller[(int)Which].LeftStickBlockTimer == 0)
            {
                Controller[(int)Which].LeftStickBlockTimer = BlockCounter;
                return true;
            }
            return false;
        }
        public bool LeftStickPressedDown(PlayerIndex Which, double BlockCounter)
        {
            if (GetLeftStickYPosition(Which) < -0.1f && Controller[(int)Which].LeftStickBlockTimer == 0)
            {
                Controller[(int)Which].LeftStickBlockTimer = BlockCounter;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same first-hit scan as the Start check; Back on pad One is found before Back on pad
        /// Three.
        /// </summary>
        public bool HasBackBeenPressedOnAnyController()
        {
            for (i = 0; i < Controller.Length; i++)
                if (Controller[i].HasBackBeenPressed())
                {
                    LastControllerPressed = Controller[i].Number;
                    return true;
                }
            return false;
        }
        public bool HasABeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.HasABeenPressed())
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool HasYBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.HasYBeenPressed())
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool HasDPadUpBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.HasDPadUpBeenPressed())
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool HasDPadDownBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.HasDPadDownBeenPressed())
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool HasDPadLeftBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.HasDPadLeftBeenPressed())
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool HasDPadRightBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.HasDPadRightBeenPressed())
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        /// <summary>
        /// Unlike the LeftStickPressed methods, these use a wider threshold of 0.25 and no block
        /// timer, so they return true on every call while any pad holds the stick past it. Example:
        /// Y = -0.3 on pad Two and 0 on pad One gives true and sets LastControllerPressed to pad
        /// Two's Number.
        /// </summary>
        public bool IsLeftJoystickDownBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.GetLeftStickYPosition() < -0.25f)
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool IsLeftJoystickUpBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.GetLeftStickYPosition() > 0.25f)
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool IsLeftJoystickLeftBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.GetLeftStickXPosition() < -0.25f)
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool IsLeftJoystickRightBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.GetLeftStickXPosition() > 0.25f)
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        public bool HasBBeenPressedOnAnyController()
        {
            foreach (UIController c in Controller)
                if (c.HasBBeenPressed())
                {
                    LastControllerPressed = c.Number;
                    return true;
                }
            return false;
        }
        /// <summary>
        /// Per-player queries from here on only forward to the chosen controller. They never change
        /// LastControllerPressed, and an index outside 0 to 3 would fail on the array access.
        /// </summary>
        public bool StartPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasStartBeenPressed();
        }
        public bool APressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasABeenPressed();
        }
        public bool RightStickClicked(PlayerIndex Which)
        {
            return Controller[(int)Which].HasRightStickBeenClicked();
        }
        public bool HasLeftStickButtonPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasLeftStickButtonBeenPressed();
        }
        public bool BPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasBBeenPressed();
        }
        public bool XPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasXBeenPressed();
        }
        public bool YPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasYBeenPressed();
        }
        public bool LeftBumperPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasLeftBumperBeenPressed();
        }
        public bool BackPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasBackBeenPressed();
        }
        public bool RightBumperPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasRightBumperBeenPressed();
        }
        public bool DPadUpPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasDPadUpBeenPressed();
        }
        public bool DPadRightPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasDPadRightBeenPressed();
        }
        public bool DPadDownPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasDPadDownBeenPressed();
        }
        public bool DPadLeftPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasDPadLeftBeenPressed();
        }
        public bool LeftTriggerPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasLeftTriggerBeenPressed();
        }
        public bool JustConnected(PlayerIndex Which)
        {
            return Controller[(int)Which].JustConnected;
        }
        public bool RightTriggerPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].HasRightTriggerBeenPressed();
        }
        /// <summary>
        /// Analog trigger and stick values come straight from the selected controller with no
        /// threshold applied here.
        /// </summary>
        public float GetLeftTriggerPosition(PlayerIndex Which)
        {
            return Controller[(int)Which].GetLeftTriggerPosition();
        }
        public float GetRightTriggerPosition(PlayerIndex Which)
        {
            return Controller[(int)Which].GetRightTriggerPosition();
        }
        public float GetLeftStickXPosition(PlayerIndex Which)
        {
            return Controller[(int)Which].GetLeftStickXPosition();
        }
        public float GetLeftStickYPosition(PlayerIndex Which)
        {
            return Controller[(int)Which].GetLeftStickYPosition();
        }
        public float GetRightStickXPosition(PlayerIndex Which)
        {
            return Controller[(int)Which].GetRightStickXPosition();
        }
        public float GetRightStickYPosition(PlayerIndex Which)
        {
            return Controller[(int)Which].GetRightStickYPosition();
        }
        public bool IsDPadRightPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsDPadRightPressed();
        }
        public bool IsDPadLeftPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsDPadLeftPressed();
        }
        public bool IsDPadUpPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsDPadUpPressed();
        }
        public bool IsDPadDownPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsDPadDownPressed();
        }
        public bool IsLeftBumperPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsLeftBumperPressed();
        }
        public bool IsRightBumperPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsRightBumperPressed();
        }
        public bool IsAPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsAPressed();
        }
        public bool IsStartPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsStartPressed();
        }
        public bool IsBPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsBPressed();
        }
        public bool IsXPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsXPressed();
        }
        public bool IsYPressed(PlayerIndex Which)
        {
            return Controller[(int)Which].IsYPressed();
        }
        /// <summary>
        /// Reports a key on its release: true only when the key is up in the latest snapshot and
        /// was down in the one before. Example: a key held during frame 5 and released before frame
        /// 6's Update returns true throughout frame 6 and false from frame 7 on.
        /// </summary>
        public bool HasKeyboardKeyBeenPressed(Keys Key)
        {
            if (CurrentKeyboardState.IsKeyUp(Key) && LastKeyboardState.IsKeyDown(Key))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True on the update where either Control key was released; the left and right keys count
        /// the same.
        /// </summary>
        public bool Keyboard_Control_Pressed()
        {
            return HasKeyboardKeyBeenPressed(Keys.LeftControl) || HasKeyboardKeyBeenPressed(Keys.RightControl);
        }
    }
}
