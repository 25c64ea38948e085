using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using UILibrary;
using Xunit;

namespace UILibrary.Tests
{
    /// <summary>
    /// The screens' flows as a player takes them: the title screen, help, the buy screen, the
    /// wizard, the join screen, options, rankings and the HUD, through UISystem with pad one.
    /// </summary>
    public class ScreenTests
    {
        private static UIWindow Top
        {
            get { return UISystem.Windows.Peek(); }
        }

        /// <summary>Holds buttons (and the left stick) down for some frames, then lets go for one.</summary>
        private static void Hold(Host H, int Count, Vector2 Stick, params Buttons[] Held)
        {
            GamePad.SetState(PlayerIndex.One, new GamePadState(Stick, Vector2.Zero, 0, 0, Held));
            H.Frames(Count);
            H.Release();
            H.Frames(1);
        }

        /// <summary>A press that leaves the next window in its first frames, unlike Host.Press.</summary>
        private static void Tap(Host H, Buttons Button)
        {
            Hold(H, 1, Vector2.Zero, Button);
        }

        /// <summary>Loads are cached, so this is the very texture a screen set up under the name.</summary>
        private static Texture2D Texture(string Name)
        {
            return UISystem.Content.Load<Texture2D>(Name);
        }

        /// <summary>A visible label with this text under the window (the root draws hidden or not).</summary>
        private static bool Shows(UIWindow Window, string Text)
        {
            if (Window is UITextLabel && ((UITextLabel)Window).Text == Text)
                return true;
            return Window.Children != null && Window.Children.Exists(c => c != null && c.Visible && Shows(c, Text));
        }

        [Fact]
        public void TitleExit_QuitBoxOk_SendsExitGameRequested()
        {
            using (var H = new Host())
            {
                H.UI.OpenTitleScreen(H.Handler);
                for (int i = 0; i < 5; i++)
                    H.Press(Buttons.DPadRight);
                H.Press(Buttons.A);
                Assert.IsType<UIMessageBox>(Top);
                Assert.False(H.Got(UIMessages.ExitGameRequested));

                H.Press(Buttons.A);
                Assert.True(H.Got(UIMessages.ExitGameRequested));
                Assert.Empty(UISystem.Windows);
            }
        }

        [Fact]
        public void TitleMenu_HeldRightMovesOnce_AOpensHelp_BOrBackGivesTheTitleBack()
        {
            using (var H = new Host())
            {
                H.UI.OpenTitleScreen(H.Handler);
                // Two thirds of a second held is one step (Start to Awards); three more reach Help.
                Hold(H, 40, Vector2.Zero, Buttons.DPadRight);
                for (int i = 0; i < 3; i++)
                    H.Press(Buttons.DPadRight);
                H.Press(Buttons.A);
                Assert.IsType<UIInstructions>(Top);

                H.Press(Buttons.B);
                Assert.IsType<UITitleScreen>(Assert.Single(UISystem.Windows));
                // The title screen has the input again, still on Help.
                H.Press(Buttons.A);
                Assert.IsType<UIInstructions>(Top);
                H.Press(Buttons.Back);
                Assert.IsType<UITitleScreen>(Assert.Single(UISystem.Windows));
            }
        }

        [Fact]
        public void PauseMenuHelp_OpensAndBReturnsToThePauseMenu()
        {
            using (var H = new Host())
            {
                H.UI.OpenPauseMenu(H.Handler, PlayerIndex.One);
                // Its first frame waits for the Start press that opened it to be let go.
                H.Frames(20);
                H.Press(Buttons.DPadLeft);
                H.Press(Buttons.DPadLeft);
                H.Press(Buttons.A);
                Assert.IsType<UIInstructions>(Top);

                H.Press(Buttons.B);
                Assert.IsType<UIPauseMenu>(Top);
                H.Press(Buttons.B);
                Assert.True(H.Got(UIMessages.PauseMenuClosed));
            }
        }

        /// <summary>
        /// The stand-in's profiles are not on LIVE, so the buy screen always ends through its
        /// "Unlock Game" box. Ranks hands it the title's empty handler, so BuyMeScreenClosed is seen
        /// on the Back path, where the title answers it with the quit box.
        /// </summary>
        [Fact]
        public void BuyScreen_FromRanksInTrial_Closes_AndBackPathHearsBuyMeScreenClosed()
        {
            using (var H = new Host())
            {
                H.UI.OpenTitleScreen(H.Handler);
                H.Press(Buttons.DPadRight);
                H.Press(Buttons.DPadRight);
                H.Press(Buttons.A);
                Assert.IsType<UIShowMarketPlace>(UISystem.Windows.ElementAt(1));
                H.Press(Buttons.B);
                Assert.IsType<UITitleScreen>(Assert.Single(UISystem.Windows));

                // Back on pad two, after pad one's A: the buy screen and its box are pad two's.
                H.Press(Buttons.Back, PlayerIndex.Two);
                Assert.IsType<UIShowMarketPlace>(UISystem.Windows.ElementAt(1));
                H.Press(Buttons.B, PlayerIndex.Two);
                Assert.IsType<UIMessageBox>(Top);
                H.Press(Buttons.A, PlayerIndex.Two);
                Assert.True(H.Got(UIMessages.ExitGameRequested));
            }
        }

        [Fact]
        public void StartSignIn_AsksForTheDevice_ThenStartsTheGame()
        {
            using (var H = new Host())
            {
                H.UI.OpenTitleScreen(H.Handler);
                H.Press(Buttons.A);
                Assert.IsType<UIMessageBox>(Top);

                // "Sign In": the stand-in signs pad one in and hands out its storage device.
                H.Press(Buttons.A);
                H.Frames(30);
                Assert.NotNull(UISystem.CurrentPlayerData.Device);
                Assert.Equal((int)PlayerIndex.One, Assert.Single(H.Messages, m => m.Message == UIMessages.StartGameRequested).Data1);
                Assert.Empty(UISystem.Windows);
            }
        }

        [Fact]
        public void OptionsAfterSignIn_EachRowStepsByTenthsToBothEnds_AndIsSaved()
        {
            using (var H = new Host())
            {
                try
                {
                    // Unreadable saved files give the defaults and are written anew on the way out.
                    string Saves = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(H.StorageRoot, "RC Airplane Challenge")).FullName;
                    System.IO.File.WriteAllText(System.IO.Path.Combine(Saves, "Global Data"), "<GlobalGameData>");
                    System.IO.File.WriteAllText(System.IO.Path.Combine(Saves, "Player Data"), "<PlayerData>");
                    var Device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null));
                    H.UI.SetGlobalSettingsDevice(Device);
                    Assert.Equal(1.0f, UISystem.CurrentGlobalGameData.MusicVolume);

                    Guide.SimulateTrialMode = false;
                    H.UI.OpenTitleScreen(H.Handler);
                    for (int i = 0; i < 3; i++)
                        H.Press(Buttons.DPadRight);
                    H.Press(Buttons.A);
                    H.Press(Buttons.A);
                    Assert.IsType<UIOptionsWindow>(Top);
                    Assert.NotNull(UISystem.CurrentPlayerData.Device);
                    Assert.Equal(1.0f, UISystem.CurrentPlayerData.Sensitivity);

                    // Each row from 1.0, stick held right and then left past both ends: every tenth
                    // is sent once, each end once and nothing past it.
                    H.Messages.Clear();
                    var Rows = new[] { (UIMessages.OptionsScreenMusicVolumeChanged, 30, 0), (UIMessages.OptionsScreenSoundVolumeChanged, 30, 0), (UIMessages.OptionsScreenSensitivityChanged, 15, 5) };
                    foreach (var (Message, High, Low) in Rows)
                    {
                        Hold(H, 120, new Vector2(1, 0));
                        Hold(H, 180, new Vector2(-1, 0));
                        var Sent = H.Messages.Where(m => m.Message == Message).Select(m => m.Data1);
                        Assert.Equal(Enumerable.Range(11, High - 10).Concat(Enumerable.Range(Low, High - Low).Reverse()), Sent);
                        H.Press(Buttons.DPadDown);
                    }

                    H.Press(Buttons.B);
                    Assert.True(H.Got(UIMessages.OptionsScreenFinished));
                    Assert.Equal(0.5f, PlayerData.Load(UISystem.CurrentPlayerData.Device).Sensitivity);
                    Assert.Equal(0.0f, GlobalGameData.Load(Device).MusicVolume);
                }
                finally
                {
                    UISystem.GlobalSettingsDevice = null;
                }
            }
        }

        [Fact]
        public void RankingsAndOptions_ClosedDuringTheirFadeIn_Close()
        {
            using (var H = new Host())
            {
                // Ranks opens the rankings only in the full game.
                Guide.SimulateTrialMode = false;
                H.UI.OpenPauseMenu(H.Handler, PlayerIndex.One);
                H.Frames(20);
                for (int i = 0; i < 4; i++)
                    H.Press(Buttons.DPadLeft);
                Tap(H, Buttons.A);
                Assert.IsType<UIRankingsWindow>(Top);
                Tap(H, Buttons.B);
                H.Frames(30);
                Assert.IsType<UIPauseMenu>(Top);

                H.Press(Buttons.DPadRight);
                Tap(H, Buttons.A);
                Assert.IsType<UIOptionsWindow>(Top);
                Tap(H, Buttons.B);
                H.Frames(30);
                Assert.IsType<UIPauseMenu>(Top);
                Assert.True(H.Got(UIMessages.OptionsScreenFinished));
            }
        }

        [Fact]
        public void WizardInTrial_FadesIn_SavesThePlayablePlane_AndNamesTheGameModeStep()
        {
            using (var H = new Host())
            {
                // The saved plane is 0, the A10, which the trial locks.
                H.UI.OpenWizard(H.Handler, PlayerIndex.One);
                H.Frames(2);
                Assert.InRange(Host.Field<UIPictureWindow>(Top, "Next").DrawColor.A, (byte)1, (byte)254);
                // Then the flight style screen comes up and fades in.
                H.Frames(40);
                Assert.IsType<UIFlightStyleSelect>(Top);

                H.Press(Buttons.A);
                H.Press(Buttons.A);
                Assert.Equal(1, H.Messages.FindLast(m => m.Message == UIMessages.WizardPlaneModelChanged).Data1);
                Assert.Equal(1, UISystem.CurrentPlayerData.PlaneModel);
                Assert.IsType<UIPlayGameMenu>(Top);
                Assert.True(H.Got(UIMessages.WizardGameModeSelectionStarted));

                H.Press(Buttons.B);
                Assert.True(H.Got(UIMessages.WizardGameModeSelectionFinished));
                Assert.IsType<UIWizardPlaneSetUp>(Top);
            }
        }

        [Fact]
        public void FlightStyle_OnSignInChange_SendsExitToTitleRequested()
        {
            using (var H = new Host())
            {
                H.UI.OpenWizard(H.Handler, PlayerIndex.One);
                H.Frames(20);
                Assert.IsType<UIFlightStyleSelect>(Top);

                Guide.ShowSignIn(1, false);
                H.Frames(1);
                Assert.True(H.Got(UIMessages.ExitToTitleRequested));
            }
        }

        [Fact]
        public void RaceEndVenueSetup_TrialBoxAloneTakesInput_SignInChangeSendsExitToTitleRequested()
        {
            using (var H = new Host())
            {
                H.UI.OpenRaceComplete(H.Handler, PlayerIndex.One, false, false);
                H.Frames(60);
                H.Press(Buttons.X);
                Assert.NotNull(UIRaceComplete.ChangeOptions);

                // In trial, A on a locked mode opens a box; it alone takes input until its Cancel.
                H.Press(Buttons.DPadRight);
                H.Press(Buttons.A);
                Assert.IsType<UIMessageBox>(Assert.Single(UISystem.Windows));
                H.Press(Buttons.DPadRight);
                H.Press(Buttons.A);
                Assert.Single(UISystem.Windows);
                H.Press(Buttons.B);
                Assert.Empty(UISystem.Windows);
                Assert.Equal(new[] { 1 }, H.Messages.Where(m => m.Message == UIMessages.WizardLocationChanged).Skip(1).Select(m => m.Data1));

                Guide.ShowSignIn(1, false);
                H.Frames(1);
                Assert.True(H.Got(UIMessages.ExitToTitleRequested));
                Assert.Null(UIRaceComplete.ChangeOptions);
                Assert.Null(UISystem.RaceComplete);
            }
        }

        /// <summary>
        /// Signs pad one in to the full game, opens the wizard and confirms the game mode that
        /// many presses right of Single Player, over System Link: the stand-in's profiles may not
        /// play on LIVE.
        /// </summary>
        private static void ChooseNetworkMode(Host H, UIMessageHandler Handler, int Rights)
        {
            Guide.SimulateTrialMode = false;
            Guide.ShowSignIn(1, false);
            UISystem.CurrentPlayerData.SelectedFlightType = true;
            H.UI.OpenWizard(Handler, PlayerIndex.One);
            H.Frames(20);
            H.Press(Buttons.A);
            for (int i = 0; i < Rights; i++)
                H.Press(Buttons.DPadRight);
            if (H.Messages.FindLast(m => m.Message == UIMessages.UsePlayerMatch || m.Message == UIMessages.UseSystemLink).Message == UIMessages.UsePlayerMatch)
                H.Press(Buttons.Y);
            H.Press(Buttons.A);
            H.Frames(60);
        }

        [Fact]
        public void HostGame_OutcomeReportedWithinTheRequest_LeavesTheVenueSetup()
        {
            using (var H = new Host())
            {
                ChooseNetworkMode(H, (Window, Message, Data1, Data2) =>
                {
                    H.Handler(Window, Message, Data1, Data2);
                    if (Message == UIMessages.StartHostPublic || Message == UIMessages.StartHostPrivate)
                        H.UI.SetHostGameStatus(true);
                }, 2);
                Assert.IsType<UIWizardVenueSetup>(Top);

                H.Press(Buttons.A);
                Assert.Empty(UISystem.Windows);
            }
        }

        private static AvailableNetworkSession Session(string HostName, Options_GameType Mode, Options_Map Map)
        {
            AvailableNetworkSession Found = new AvailableNetworkSession { HostGamertag = HostName, CurrentGamerCount = 1, OpenPublicGamerSlots = 3 };
            Found.SessionProperties[(int)SessionProperty.Mode] = (int)Mode;
            Found.SessionProperties[(int)SessionProperty.Map] = (int)Map;
            return Found;
        }

        [Fact]
        public void JoinScreen_ShowsEachGivenSessionsModeAndMap()
        {
            using (var H = new Host())
            {
                ChooseNetworkMode(H, H.Handler, 3);
                Assert.True(H.Got(UIMessages.JoinGameBeginSearch));

                H.UI.SetJoinResults(new AvailableNetworkSessionCollection(new[]
                {
                    Session("Ann", Options_GameType.Race, Options_Map.CoastalAK),
                    Session("Bob", Options_GameType.BombDrop, Options_Map.Suburbs)
                }));
                H.Frames(2);
                UIMultiplayerJoin Join = UIPlayGameMenu.MultiplayerJoin;
                Assert.Same(Texture("Multiplayer\\Race"), Host.Field<UIPictureWindow>(Join, "GameType1").PictureBuffer);
                Assert.Same(Texture("Multiplayer\\Course2"), Host.Field<UIPictureWindow>(Join, "GameMap1").PictureBuffer);
                Assert.Same(Texture("Multiplayer\\BombDrop"), Host.Field<UIPictureWindow>(Join, "GameType2").PictureBuffer);
                Assert.Same(Texture("Multiplayer\\Course5"), Host.Field<UIPictureWindow>(Join, "GameMap2").PictureBuffer);
                Assert.True(Host.Field<UIPictureWindow>(Join, "Well2").Visible);
                Assert.False(Host.Field<UIPictureWindow>(Join, "Well3").Visible);

                H.Press(Buttons.B);
            }
        }

        /// <summary>
        /// Nothing in the library starts the HUD's fade-out, so the test sets FadingOut as a
        /// caller of that path would.
        /// </summary>
        [Fact]
        public void Hud_ShowsScore_RanksInactiveLastPlusOne_AndFadesOutOffTheStack()
        {
            using (var H = new Host())
            {
                H.UI.OpenPauseMenu(H.Handler, PlayerIndex.One);
                H.UI.SetHUDType(Options_GameType.Pickups);
                try
                {
                    H.UI.OpenHUD(H.Handler, 0);
                    H.UI.HUDAddPlayer(0, "Ann", null, 0, true);
                    H.UI.HUDAddPlayer(1, "Bob", null, 0, false);
                    H.UI.HUDAddPlayer(2, "Cy", null, 0, false);
                    H.UI.HUDSetPlayerScore(0, 50);
                    H.UI.HUDSetPlayerScore(1, 30);
                    H.UI.HUDSetPlayerScore(2, 10);
                    H.UI.HUDSetPlayerActive(2, false);
                    H.UI.HUDSetScore(1234);
                    H.Frames(20);

                    UIHud Hud = UISystem.HUD;
                    Assert.True(Shows(Host.Field<UIGridFrameWindow>(Hud, "Background"), "Score: 1234"));
                    UIFlightSimNamePlate[] Plates = Host.Field<UIFlightSimNamePlate[]>(Hud, "NamePlates");
                    Assert.Same(Texture("HUD\\Rank2"), Host.Field<UIPictureWindow>(Plates[1], "RankIcon").PictureBuffer);
                    Assert.Same(Texture("HUD\\Rank3"), Host.Field<UIPictureWindow>(Plates[2], "RankIcon").PictureBuffer);

                    Hud.FadingOut = true;
                    H.Frames(20);
                    Assert.Null(UISystem.HUD);
                    Assert.IsType<UIPauseMenu>(Assert.Single(UISystem.Windows));
                }
                finally
                {
                    H.UI.SetHUDType(Options_GameType.FreeFlight);
                }
            }
        }
    }
}
