/*
 * Exercises UISystem through a test Host that wraps a UI instance, sends pad presses and frame
 * updates, and records each message its handler receives as a tuple. Each test builds a fresh Host
 * in a using block. Rankings, the storage device, player data, the window stack, the HUD and the
 * sound system are read through UISystem's static members, so some tests restore that shared state
 * in finally blocks. The RankIcon helper reads a nameplate's rank picture, which lets HUD ranks be
 * checked by texture identity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using UILibrary;
using Xunit;

namespace UILibrary.Tests
{
    /// <summary>
    /// UISystem's own jobs as a host calls them: message boxes, rankings, player data, timed
    /// messages, sound, the HUD and the storage device request.
    /// </summary>
    public class SystemTests
    {
        [Fact]
        public void MessageBoxesAnswerOnlyTheirPadAndNameThemselves()
        {
            using (var H = new Host())
            {
                // Both open calls return a non-empty Guid naming the box, and that Guid comes back
                // as the first item of the message recorded when the box is answered.
                Guid AnyBox = H.UI.OpenMessageBoxForAnyController(H.Handler, "Any", "Anyone may answer.", "OK", "Cancel");
                Guid PadTwoBox = H.UI.OpenMessageBox(PlayerIndex.Two, H.Handler, "Pad Two", "Only pad two may answer.", "OK", "Cancel");
                Assert.NotEqual(Guid.Empty, AnyBox);
                Assert.NotEqual(Guid.Empty, PadTwoBox);
                Assert.NotEqual(AnyBox, PadTwoBox);

                // Pad two's box was opened last and is on top, so pad one's A is dropped: it
                // neither answers pad two's box nor falls through to the any-pad box beneath.
                H.Press(Buttons.A, PlayerIndex.One);
                Assert.Empty(H.Messages);
                H.Press(Buttons.A, PlayerIndex.Two);
                // The recorded tuple holds the box, the message, the answering pad's index and a
                // last item that is 0 in every case here. Pad two gives index 1.
                Assert.Equal((PadTwoBox, UIMessages.MB_OK, 1, 0), Assert.Single(H.Messages));
                // With pad two's box closed, the any-pad box is on top, and pad one's B cancels it
                // with pad index 0.
                H.Press(Buttons.B, PlayerIndex.One);
                Assert.Equal((AnyBox, UIMessages.MB_Cancel, 0, 0), H.Messages[1]);

                // A box with no B caption is confirmed with A, and B does not cancel it.
                Guid OkOnly = H.UI.OpenMessageBox(PlayerIndex.One, H.Handler, "Notice", "Press A.", "OK", "");
                H.Press(Buttons.B);
                Assert.Equal(2, H.Messages.Count);
                H.Press(Buttons.A);
                Assert.Equal(3, H.Messages.Count);
                Assert.Equal((OkOnly, UIMessages.MB_OK, 0, 0), H.Messages[2]);
                // Every answered box closes itself, so the window stack is empty once all three
                // boxes have been answered.
                Assert.Empty(UISystem.Windows);
            }
        }

        [Fact]
        public void RankingsLoadedFromEmptyStorageShowTheBestFirst()
        {
            using (var H = new Host())
            {
                try
                {
                    // Begin and End are called back to back, so the selector's result is taken at
                    // once, with no callback or state object.
                    StorageDevice Device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
                    // Setting the device loads the ranking tables. With nothing saved on it, the
                    // tables checked below are the defaults that loading fills in.
                    H.UI.SetGlobalSettingsDevice(Device);

                    // Table 0 holds race times (lowest best); tables 1 and 2 scores (highest best).
                    for (int Table = 0; Table < 3; Table++)
                    {
                        var Data = UISystem.RankingData[Table].Data;
                        // Each table holds ten entries, and the strict comparisons below mean no
                        // two neighbours share a score.
                        Assert.Equal(10, Data.Count);
                        for (int i = 1; i < Data.Count; i++)
                        {
                            if (Table == 0)
                                Assert.True(Data[i - 1].Score < Data[i].Score);
                            else
                                Assert.True(Data[i - 1].Score > Data[i].Score);
                        }
                    }
                    Assert.Equal(190f, UISystem.RankingData[0].Data[0].Score);
                }
                finally
                {
                    // UISystem's device is static and outlives this Host. It is cleared even when
                    // an assert fails, so later tests start with no device.
                    UISystem.GlobalSettingsDevice = null;
                }
            }
        }

        [Fact]
        public void PlayerDataIntsSetIncrementAndIgnoreBadSlots()
        {
            using (var H = new Host())
            {
                H.UI.SetPlayersDataInt(2, 5);
                H.UI.IncrementPlayersDataInt(2);
                Assert.Equal(6, H.UI.GetPlayersDataInt(2));

                // Slots run from 0 to 4. Slots 5 and -1 are out of range, so the set, increment
                // and get on them change nothing, and the get returns 0.
                H.UI.SetPlayersDataInt(5, 9);
                H.UI.IncrementPlayersDataInt(-1);
                Assert.Equal(0, H.UI.GetPlayersDataInt(5));
                // The whole array confirms that the out-of-range calls touched no slot.
                Assert.Equal(new[] { 0, 0, 6, 0, 0 }, UISystem.CurrentPlayerData.DataInts);
            }
        }

        [Fact]
        public void WordWiderThanTheBoxGetsALineOfItsOwn()
        {
            using (var H = new Host())
            {
                // Two hundred W letters make one word that is far wider than either box below.
                string Long = new string('W', 200);
                // Opening and answering a message box with such text must still work end to end.
                H.UI.OpenMessageBoxForAnyController(H.Handler, "Long", "A " + Long + " word.", "OK", "");
                H.Press(Buttons.A);
                Assert.True(H.Got(UIMessages.MB_OK));

                var Box = new UITextBox();
                Box.Setup(0, 0, 0, 0, 300, "a " + Long + " b", 1, Color.White, 3, "");
                // The text 'a', the long word and 'b' come out as three lines, because the long
                // word takes a line to itself instead of sharing one with a neighbour.
                Assert.Equal(3, Box.GetNumberOfTextLines());
            }
        }

        [Fact]
        public void TimedMessageChangedWhileFadingOutFadesBackInFromItsLevel()
        {
            using (var H = new Host())
            {
                Assert.True(H.UI.ShowTimedMessage(0, "Tip", "First", 0.5f, TimedMessagePosition.Middle));
                UITimedMessageBox Box = UISystem.TimedMessageBox;
                // The loop waits frame by frame for the fade-out to start and fails after 300
                // frames instead of spinning forever.
                for (int i = 0; !Box.FadingOut; i++)
                {
                    Assert.True(i < 300);
                    H.Frames(1);
                }
                // Four more frames put the fade partway down, which the range check confirms.
                H.Frames(4);
                float Level = Box.FadeTimer;
                Assert.InRange(Level, 0.1f, 0.9f);

                // Showing a new message while the old one fades reuses the same box and keeps its
                // fade level, instead of jumping to full or to zero.
                H.UI.ShowTimedMessage(0, "Tip", "Second", 0.5f, TimedMessagePosition.Middle);
                Assert.Same(Box, UISystem.TimedMessageBox);
                Assert.Equal(Level, Box.FadeTimer);
                H.Frames(1);
                // One frame later the level has risen from where it was, so the box fades back in
                // from that level.
                Assert.InRange(Box.FadeTimer, Level + 0.01f, 0.99f);
            }
        }

        [Fact]
        public void PauseContinueAndStopAllSounds()
        {
            using (var H = new Host())
            {
                UISoundSystem Sound = UISystem.SoundSystem;
                // The music is started by cue index, which is the int form of a Sounds value.
                int Music = (int)Sounds.Go;
                Sound.PlayBackgroundMusic(Music);

                // Pause and continue act on the background music cue, as IsPaused shows.
                Sound.PauseAllSounds(true);
                Assert.True(Sound.IsPaused(Music));
                Sound.ContinueAllSounds(true);
                Assert.False(Sound.IsPaused(Music));
                Assert.True(Sound.IsMusicPlaying());

                // Music stopped while paused stays stopped when the game resumes.
                Sound.PauseAllSounds(true);
                Sound.StopAllSounds(true);
                Sound.ContinueAllSounds(true);
                Assert.False(Sound.IsMusicPlaying());
                Sound.PlayBackgroundMusic(Music);
                Assert.True(Sound.IsMusicPlaying());

                // Music that ends on its own is disposed by the frame update; stopping it then
                // still plays the end sound.
                Host.Field<Cue>(Sound, "BackgroundMusic").Stop(AudioStopOptions.AsAuthored);
                H.Frames(1);
                // StopBackgroundMusic takes the index of a sound to play as the music ends. That
                // sound plays even though the frame update has already disposed the music cue.
                Sound.StopBackgroundMusic((int)Sounds.AwardGot);
                Assert.True(Sound.IsSoundPlaying((int)Sounds.AwardGot));
            }
        }

        [Fact]
        public void FrameUpdateFreesAFinishedCue()
        {
            using (var H = new Host())
            {
                // PlaySound returns the Cue it started, which lets the test end the cue and then
                // check that it was disposed.
                Cue Click = UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                // The stand-in's cues never end on their own: this one ends here.
                Click.Stop(AudioStopOptions.AsAuthored);
                H.Frames(1);
                // After one frame update, the finished cue is disposed and no longer counts as
                // playing.
                Assert.True(Click.IsDisposed);
                Assert.False(UISystem.SoundSystem.IsSoundPlaying((int)Sounds.ButtonClick));
            }
        }

        [Fact]
        public void HudRanksTiedScoresTogetherAndInactivePlayersNext()
        {
            using (var H = new Host())
            {
                try
                {
                    H.UI.SetHUDType(Options_GameType.Pickups);
                    H.UI.OpenHUD(H.Handler, 0);
                    float[] Scores = { 50, 10, 30, 50, 30, 10, 30, 0 };
                    for (int p = 0; p < 8; p++)
                        H.UI.HUDAddPlayer(p, "Pilot" + p, null, 0, p == 0);
                    // Player 7 is made inactive before scores arrive, so its score of 0 stays out
                    // of the active ranking.
                    H.UI.HUDSetPlayerActive(7, false);
                    for (int p = 0; p < 8; p++)
                        H.UI.HUDSetPlayerScore(p, Scores[p]);
                    H.Frames(3);

                    // Tied players share a rank, and the next score takes the next number. Players
                    // 0 and 3 on 50 are rank 1, players 2, 4 and 6 on 30 are rank 2 (not 3),
                    // players 1 and 5 on 10 are rank 3, and inactive player 7 follows as rank 4.
                    int[] Ranks = { 1, 3, 2, 1, 2, 3, 2, 4 };
                    for (int p = 0; p < 8; p++)
                        Assert.Same(UISystem.Content.Load<Texture2D>("HUD\\Rank" + Ranks[p]), RankIcon(p));

                    // The HUD's sort rests on this: tied players compare equal both ways.
                    var A = new PlayerInGameInfo { Score = 30 };
                    var B = new PlayerInGameInfo { Score = 30 };
                    Assert.Equal(0, A.CompareTo(B));
                    Assert.Equal(0, A.CompareTo(A));
                }
                finally
                {
                    // The HUD type is set back to FreeFlight even if an assert fails, so tests
                    // that follow do not start with Pickups.
                    H.UI.SetHUDType(Options_GameType.FreeFlight);
                }
            }

            // A left player (2) and waiting ones (3, 5) sorted between active players neither
            // share nor step their ranks, whether the highest score leads (Pickups) or the lowest (Race).
            float[] Mixed = { 50, 30, 50, 10, 10, 30 };
            // In Race, active players 4, 1 and 0 (scores 10, 30, 50) take ranks 1, 2 and 3, and
            // waiting players 3 (10) and 5 (30) follow as 4 and 5. In Pickups, players 0, 1 and 4
            // take ranks 1 to 3, then player 5 (30) is 4 and player 3 (10) is 5.
            foreach (var (Type, Ranks) in new[] { (Options_GameType.Pickups, new[] { 1, 2, 0, 5, 3, 4 }), (Options_GameType.Race, new[] { 3, 2, 0, 4, 1, 5 }) })
            {
                using (var H = new Host())
                {
                    try
                    {
                        H.UI.SetHUDType(Type);
                        H.UI.OpenHUD(H.Handler, 0);
                        for (int p = 0; p < 6; p++)
                        {
                            H.UI.HUDAddPlayer(p, "Pilot" + p, null, 0, p == 0);
                            H.UI.HUDSetPlayerScore(p, Mixed[p]);
                        }
                        // Player 2 leaves after scoring. Its 0 in the expected ranks is a
                        // placeholder that is never checked.
                        H.UI.HUDRemovePlayer(2);
                        H.UI.HUDSetPlayerActive(3, false);
                        H.UI.HUDSetPlayerActive(5, false);
                        H.Frames(3);
                        foreach (int p in new[] { 0, 1, 3, 4, 5 })
                            Assert.Same(UISystem.Content.Load<Texture2D>("HUD\\Rank" + Ranks[p]), RankIcon(p));
                    }
                    finally
                    {
                        H.UI.SetHUDType(Options_GameType.FreeFlight);
                    }
                }
            }
        }

        [Fact]
        public void HudShowLapCounterShowsTheLapCounter()
        {
            using (var H = new Host())
            {
                H.UI.OpenHUD(H.Handler, 0);
                // The lap window is read from the HUD object by its field name.
                var Laps = Host.Field<UIWindow>(UISystem.HUD, "LapsWindow");
                // Opening the HUD leaves the lap counter hidden until HUDShowLapCounter(true) is
                // called.
                Assert.False(Laps.Visible);
                H.UI.HUDShowLapCounter(true);
                Assert.True(Laps.Visible);
            }
        }

        [Fact]
        public void StorageRequestForASignedOutPlayerAsksToSignInFirst()
        {
            using (var H = new Host())
            {
                H.UI.OpenTitleScreen(H.Handler);
                H.Frames(20);
                // The title screen runs twenty frames first, and then one player is signed in for
                // the storage request to use.
                Guide.ShowSignIn(1, false);

                // Start is pressed, and the player signs out before the storage request runs.
                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A));
                H.Frames(1);
                Assert.IsType<UIGetStorageDevice>(UISystem.Windows.Peek());
                // The player signs out while that window is on top, and the pad is then released,
                // so the storage window runs its request for a player who is no longer signed in.
                SignedInGamer.SignOut(PlayerIndex.One);
                H.Release();
                H.Frames(1);

                Assert.IsType<UIMessageBox>(UISystem.Windows.Peek());
                // Three windows are now stacked, with the sign-in message box on top.
                Assert.Equal(3, UISystem.Windows.Count);
                H.Frames(30);
                // Thirty more frames pass with the box unanswered, and no start request reaches
                // the handler.
                Assert.False(H.Got(UIMessages.StartGameRequested));
            }
        }

        /// <summary>The rank picture on a player's HUD nameplate.</summary>
        private static Texture2D RankIcon(int Player)
        {
            // The HUD's NamePlates array and the nameplate's RankIcon picture are both read by
            // field name, and PictureBuffer is the texture that picture holds.
            var Plates = Host.Field<UIFlightSimNamePlate[]>(UISystem.HUD, "NamePlates");
            return Host.Field<UIPictureWindow>(Plates[Player], "RankIcon").PictureBuffer;
        }
    }
}
