using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UILibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UILibrary.Tests
{
    /// <summary>
    /// Plays the host's part as the game does: one UISystem, pad one connected, frames of
    /// Update/Draw, and every UIMessage recorded. Storage goes to a folder of its own, removed at
    /// the end.
    /// </summary>
    public class Host : IDisposable
    {
        public readonly UISystem UI;
        public readonly List<(Guid Window, UIMessages Message, int Data1, int Data2)> Messages = new List<(Guid, UIMessages, int, int)>();
        public readonly string StorageRoot = Path.Combine(Path.GetTempPath(), "uilib-tests-" + Guid.NewGuid().ToString("N"));

        public Host()
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
            UISystem.CurrentPlayerData = new PlayerData();
            UISystem.CurrentGlobalGameData = new GlobalGameData();
            UI = new UISystem(new ContentManager(null), new GraphicsDevice());
            // The last test's sign-outs must not read as a sign-in change here.
            UISystem.SignInChanged = false;
            Release();
        }

        /// <summary>Reads a window's private part, where the screen keeps what it shows.</summary>
        public static T Field<T>(object Owner, string Name)
        {
            return (T)Owner.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Owner);
        }

        public void Handler(Guid Window, UIMessages Message, int Data1, int Data2)
        {
            Messages.Add((Window, Message, Data1, Data2));
        }

        public bool Got(UIMessages Message)
        {
            return Messages.Exists(m => m.Message == Message);
        }

        public void Release(PlayerIndex Pad = PlayerIndex.One)
        {
            GamePad.SetState(Pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
        }

        /// <summary>Presses a button for one frame, then lets the screens run for half a second.</summary>
        public void Press(Buttons Button, PlayerIndex Pad = PlayerIndex.One)
        {
            GamePad.SetState(Pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Button));
            Frames(1);
            Release(Pad);
            Frames(30);
        }

        public void Frames(int Count)
        {
            for (int i = 0; i < Count; i++)
            {
                UI.Update(1.0f / 60.0f);
                UI.Draw(1.0f / 60.0f);
            }
        }

        /// <summary>
        /// Leaves no gamer, HUD, results screen, paid game or changed network choice behind for
        /// the next test.
        /// </summary>
        public void Dispose()
        {
            UI.CloseHUD();
            // The game-mode menu keeps its network choice in a static; it starts on Xbox LIVE.
            typeof(UIPlayGameMenu).GetField("UsePlayerMatch", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            UISystem.RaceComplete = null;
            UISystem.TimedMessageBox = null;
            Guide.SimulateTrialMode = true;
            for (PlayerIndex Pad = PlayerIndex.One; Pad <= PlayerIndex.Four; Pad++)
            {
                SignedInGamer.SignOut(Pad);
                GamePad.SetState(Pad, default(GamePadState));
            }
            if (Directory.Exists(StorageRoot))
                Directory.Delete(StorageRoot, true);
        }
    }
}
