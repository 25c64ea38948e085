/*
 * Runs the UI library without a window. It builds a UISystem, opens the title screen and turns
 * each line of standard input into a tap on pad one, stepping Update and Draw at a fixed 1/60
 * second. Handler is passed to every screen it opens, so all messages come back to it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UILibrary;

namespace Example
{
    /// <summary>
    /// The host's part: opens the title screen, presses the pad buttons read from stdin (one a line),
    /// prints every UIMessage and does what the game does for the messages that need the host.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Names match ignoring case, so "start" and "START" both give Start; Up, Down, Left and
        /// Right are the DPad.
        /// </summary>
        static readonly Dictionary<string, Buttons> Names = new Dictionary<string, Buttons>(StringComparer.OrdinalIgnoreCase)
        {
            { "A", Buttons.A }, { "B", Buttons.B }, { "X", Buttons.X }, { "Y", Buttons.Y },
            { "Start", Buttons.Start }, { "Back", Buttons.Back },
            { "Up", Buttons.DPadUp }, { "Down", Buttons.DPadDown }, { "Left", Buttons.DPadLeft }, { "Right", Buttons.DPadRight },
            { "LB", Buttons.LeftShoulder }, { "RB", Buttons.RightShoulder }
        };

        static UISystem UI;
        static bool Running = true;

        static void Main()
        {
            UI = new UISystem(new ContentManager(null), new GraphicsDevice());
            Release();
            UI.OpenTitleScreen(Handler);
            // Thirty frames of 1/60 second give the title screen half a second before the first
            // line is read.
            Frames(30);

            string Line;
            // Ends at the end of input, when ReadLine gives null, or once Handler has set Running
            // to false.
            while (Running && (Line = Console.ReadLine()) != null)
            {
                Buttons Button;
                if (!Names.TryGetValue(Line.Trim(), out Button))
                {
                    Console.WriteLine("unknown button: " + Line.Trim());
                    continue;
                }
                Console.WriteLine("> " + Line.Trim());
                // Pressed for one frame, then released for a few, as a player taps a button.
                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Button));
                // UIController counts a press only on a frame where the button is down and was up
                // the frame before. Releasing after one frame lets the same button, sent again,
                // count as a new press.
                Frames(1);
                Release();
                Frames(30);
            }
        }

        static void Release()
        {
            GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
        }

        static void Frames(int Count)
        {
            // Running is tested every frame, so an exit request skips the frames left.
            for (int i = 0; i < Count && Running; i++)
            {
                UI.Update(1.0f / 60.0f);
                UI.Draw(1.0f / 60.0f);
            }
        }

        static void Handler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            Console.WriteLine(Message + " " + Data1 + " " + Data2);
            // Data1 of a start request is cast to the PlayerIndex the wizard is opened for.
            if (Message == UIMessages.StartGameRequested)
                UI.OpenWizard(Handler, (PlayerIndex)Data1);
            else if (Message == UIMessages.ExitToTitleRequested)
                UI.OpenTitleScreen(Handler);
            else if (Message == UIMessages.ExitGameRequested)
                Running = false;
        }
    }
}
