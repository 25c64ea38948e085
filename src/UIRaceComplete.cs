/*
 * Builds and runs the end-of-game results screen for race, balloon-pop and bomb-drop games. The
 * constructor copies the eight player slots from UISystem and sorts them. It records each active
 * player's leaderboard rank before and after adding this game's score, saves the leaderboard,
 * places up to four name plates with tie-aware placements and increments awards for the local
 * player. Update fades the screen in, waits out a button lockout, then turns A, B and X presses
 * into a handler message sent when the fade-out ends; X instead hands Update and Draw to a
 * venue-setup wizard. SetTimeLeft and SetAsHost are called from outside during online play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using UILibrary;

namespace UILibrary
{
    /// <summary>
    /// When its fade-out completes it clears UISystem.RaceComplete and reports the chosen action
    /// through the handler given to the constructor.
    /// </summary>
    class UIRaceComplete : UIWindow
    {
        #region Constructors

        /// <summary>
        /// IsOnline and IsHost are used as given unless an online network session exists, in which
        /// case the session's own IsHost wins over the argument.
        /// </summary>
        public UIRaceComplete(UIMessageHandler Handler, PlayerIndex Controller, bool IsOnline, bool IsHost)
        {
            ChangeOptions = null;
            Host = IsHost;
            Online = IsOnline;
            if ((UISystem.CurrentNetworkSession != null) && (IsOnline))
            {
                Host = UISystem.CurrentNetworkSession.IsHost;
                IsHost = Host;
            }

            // Every button check in Update reads UISystem.ActiveController, so the controller is
            // stored globally rather than in a field.
            UISystem.ActiveController = Controller;

            Callback = Handler;

            #region SetUpWindows

            Background = new UIPictureWindow();
            Background.SetUp(128, 72, "RaceEnd\\Background2");
            AButton = new UIPictureWindow();
            BButton = new UIPictureWindow();
            XButton = new UIPictureWindow();
            // The A caption depends on role: offline players replay directly, an online host
            // starts the next game, and an online client only signals readiness (see Update).
            if (IsOnline)
            {
                if (IsHost)
                {
                    // The x position subtracts the caption's width at size 6, plus 40, from 1004,
                    // so a longer caption moves the button further left and keeps the row's right
                    // edge fixed.
                    AButton.SetUp(1004 - UISystem.GetTextLength(6, "Start") - 20 - 20, 528, "MessageBoxes\\Button32A");
                    AButton.SetCaption("Start", UIPictureWindow.CaptionTypes.Right, 6, Color.LightYellow);
                }
                else
                {
                    AButton.SetUp(1004 - UISystem.GetTextLength(6, "Ready") - 20 - 20, 528, "MessageBoxes\\Button32A");
                    AButton.SetCaption("Ready", UIPictureWindow.CaptionTypes.Right, 6, Color.LightYellow);
                }
            }
            else
            {
                AButton.SetUp(1004 - UISystem.GetTextLength(6, "Play Again") - 20 - 20, 528, "MessageBoxes\\Button32A");
                AButton.SetCaption("Play Again", UIPictureWindow.CaptionTypes.Right, 6, Color.LightYellow);
            }
            // B uses half of the same kind of offset computed for "Quit", so it sits near the
            // middle of the row; X is pinned at x 20.
            BButton.SetUp((1004 - UISystem.GetTextLength(6, "Quit") - 20 - 20) / 2, 528, "MessageBoxes\\Button32B");
            BButton.SetCaption("Quit", UIPictureWindow.CaptionTypes.Right, 6, Color.LightYellow);
            XButton.SetUp(20, 528, "MessageBoxes\\Button32X");
            XButton.SetCaption("Change Options", UIPictureWindow.CaptionTypes.Right, 6, Color.LightYellow);

            // All three stay hidden until BButtonLockout runs out in Update; the input checks
            // there ignore hidden buttons.
            AButton.SetVisible(false);
            BButton.SetVisible(false);
            XButton.SetVisible(false);

            Background.AddChild(AButton);
            Background.AddChild(BButton);
            Background.AddChild(XButton);

            // Countdown label for online play; hidden until SetTimeLeft first supplies a value.
            NextRound = new UITextLabel();
            NextRound.SetUp(585, 526, "Next Game:", 6, Color.LightYellow);
            Background.AddChild(NextRound);
            NextRound.SetVisible(false);

            #endregion
            
            // Exactly eight slots are copied; a slot may be null, and every later loop skips
            // nulls.
            for (int Loop = 0; Loop < 8; Loop++)
            {
                PlayersInGameInfoSorted.Add(UISystem.PlayersInGameInfo[Loop]);
            }

            // List.Sort uses PlayerInGameInfo's own comparison; the placement logic below only
            // advances a place when a score gets worse, so it relies on this order putting the
            // best score first.
            PlayersInGameInfoSorted.Sort();

            int SortedPlacement = 1;
            int NamePlateCount = 0;
            bool FoundLocalPlayer = false;

            int FirstPlayingPlayer = 0;
            float LastScore = 0f;
            bool FirstPlayer = true;

            // First pass: LastRank is read before the score is merged into the mode's leaderboard,
            // so it holds the standing from before this game. Non-playing or inactive players are
            // left with LastRank -1.
            for (int Sortedplayer = 0; Sortedplayer < 8; Sortedplayer++)
            {
                if (PlayersInGameInfoSorted[Sortedplayer] == null) continue;
                PlayersInGameInfoSorted[Sortedplayer].LastRank = -1;
                if (!PlayersInGameInfoSorted[Sortedplayer].IsPlaying) continue;
                if (!PlayersInGameInfoSorted[Sortedplayer].IsActive) continue;

                if (UISystem.LocationType == Options_GameType.BombDrop)
                {
                    PlayersInGameInfoSorted[Sortedplayer].LastRank = UISystem.RankingData[(int)UIRankingsWindow.RankModes.BombDrop].GetGamertagsRank(PlayersInGameInfoSorted[Sortedplayer].Name);
                    UISystem.RankingData[(int)UIRankingsWindow.RankModes.BombDrop].Update(PlayersInGameInfoSorted[Sortedplayer].Name, PlayersInGameInfoSorted[Sortedplayer].Score);
                }
                if (UISystem.LocationType == Options_GameType.Pickups)
                {
                    PlayersInGameInfoSorted[Sortedplayer].LastRank = UISystem.RankingData[(int)UIRankingsWindow.RankModes.BalloonPop].GetGamertagsRank(PlayersInGameInfoSorted[Sortedplayer].Name);
                    UISystem.RankingData[(int)UIRankingsWindow.RankModes.BalloonPop].Update(PlayersInGameInfoSorted[Sortedplayer].Name, PlayersInGameInfoSorted[Sortedplayer].Score);
                }
                if (UISystem.LocationType == Options_GameType.Race)
                {
                    PlayersInGameInfoSorted[Sortedplayer].LastRank = UISystem.RankingData[(int)UIRankingsWindow.RankModes.Race].GetGamertagsRank(PlayersInGameInfoSorted[Sortedplayer].Name);
                    UISystem.RankingData[(int)UIRankingsWindow.RankModes.Race].Update(PlayersInGameInfoSorted[Sortedplayer].Name, PlayersInGameInfoSorted[Sortedplayer].Score);
                }
            }

            // The leaderboard is sorted and saved once, after all scores are merged, with the
            // mode's enum value passed to Save.
            if (UISystem.LocationType == Options_GameType.Race)
            {
                UISystem.RankingData[(int)UIRankingsWindow.RankModes.Race].Sort();
                UISystem.RankingData[(int)UIRankingsWindow.RankModes.Race].Save((int)UIRankingsWindow.RankModes.Race);
            }
            if (UISystem.LocationType == Options_GameType.Pickups)
            {
                UISystem.RankingData[(int)UIRankingsWindow.RankModes.BalloonPop].Sort();
                UISystem.RankingData[(int)UIRankingsWindow.RankModes.BalloonPop].Save((int)UIRankingsWindow.RankModes.BalloonPop);
            }
            if (UISystem.LocationType == Options_GameType.BombDrop)
            {
                UISystem.RankingData[(int)UIRankingsWindow.RankModes.BombDrop].Sort();
                UISystem.RankingData[(int)UIRankingsWindow.RankModes.BombDrop].Save((int)UIRankingsWindow.RankModes.BombDrop);
            }

            // Second pass must follow the Sort above so CurrentRank includes this game's score;
            // inactive players again get -1.
            for (int Sortedplayer = 0; Sortedplayer < 8; Sortedplayer++)
            {
                if (PlayersInGameInfoSorted[Sortedplayer] == null) continue;
                PlayersInGameInfoSorted[Sortedplayer].CurrentRank = -1;
                if (!PlayersInGameInfoSorted[Sortedplayer].IsPlaying) continue;
                if (!PlayersInGameInfoSorted[Sortedplayer].IsActive) continue;

                if (UISystem.LocationType == Options_GameType.BombDrop)
                {
                    PlayersInGameInfoSorted[Sortedplayer].CurrentRank = UISystem.RankingData[(int)UIRankingsWindow.RankModes.BombDrop].GetGamertagsRank(PlayersInGameInfoSorted[Sortedplayer].Name);
                }
                if (UISystem.LocationType == Options_GameType.Pickups)
                {
                    PlayersInGameInfoSorted[Sortedplayer].CurrentRank = UISystem.RankingData[(int)UIRankingsWindow.RankModes.BalloonPop].GetGamertagsRank(PlayersInGameInfoSorted[Sortedplayer].Name);
                }
                if (UISystem.LocationType == Options_GameType.Race)
                {
                    PlayersInGameInfoSorted[Sortedplayer].CurrentRank = UISystem.RankingData[(int)UIRankingsWindow.RankModes.Race].GetGamertagsRank(PlayersInGameInfoSorted[Sortedplayer].Name);
                }
            }

            // Counts present, playing, active players; the award checks below need more than two.
            int NumberOfActivePlayers = 0;
            for (int Sortedplayer = 0; Sortedplayer < 8; Sortedplayer++)
            {
                if (PlayersInGameInfoSorted[Sortedplayer] == null) continue;
                if (!PlayersInGameInfoSorted[Sortedplayer].IsPlaying) continue;
                if (!PlayersInGameInfoSorted[Sortedplayer].IsActive) continue;
                NumberOfActivePlayers++;
            }

            // Places up to four plates from the top of the sorted list. A place advances only when
            // a score is strictly worse than the previous one (lower, or higher when
            // UIHud.ReverseSort is set), so ties share a place: scores 10, 10, 7 give places 1, 1,
            // 2.
            for (int Sortedplayer = 0; Sortedplayer < 8; Sortedplayer++)
            {
                // Set before the skip checks, so after the loop it holds the index where the loop
                // stopped: the fourth plate's slot if it broke, otherwise 7.
                FirstPlayingPlayer = Sortedplayer;
                if (PlayersInGameInfoSorted[Sortedplayer] == null) continue;
                if (!PlayersInGameInfoSorted[Sortedplayer].IsPlaying) continue;
                if (!PlayersInGameInfoSorted[Sortedplayer].IsActive) continue;

                if (!FirstPlayer)
                {
                    if (!UIHud.ReverseSort)
                    {
                        if (PlayersInGameInfoSorted[Sortedplayer].Score < LastScore) SortedPlacement++;
                    }
                    else
                    {
                        if (PlayersInGameInfoSorted[Sortedplayer].Score > LastScore) SortedPlacement++;
                    }
                }

                // Plates are stacked 115 pixels apart from y 150: 150, 265, 380 and 495.
                NamePlates[NamePlateCount] = new UIRaceEndPlayer(175, 150 + (NamePlateCount * 115), SortedPlacement, PlayersInGameInfoSorted[Sortedplayer].PlayerNumber);
                FirstPlayer = false;

                if (PlayersInGameInfoSorted[Sortedplayer].IsLocalPlayer)
                {
                    FoundLocalPlayer = true;
                    // Winning awards need first place, shared or not, with at least three active
                    // players; which award depends on the game type.
                    if ((SortedPlacement == 1) && (NumberOfActivePlayers > 2))
                    {
                        if (UISystem.LocationType == Options_GameType.Race)
                        {
                            UISystem.IncrementAwardProgress((ushort)Awards_AwardNames.ChampionOfTheRaceTrack);
                        }
                        if (UISystem.LocationType == Options_GameType.Pickups)
                        {
                            UISystem.IncrementAwardProgress((ushort)Awards_AwardNames.ChampionBalloonPopper);
                        }
                        if (UISystem.LocationType == Options_GameType.BombDrop)
                        {
                            UISystem.IncrementAwardProgress((ushort)Awards_AwardNames.BombDefuser);
                        }
                    }
                    // A crash-free local player earns this award in any game with three or more
                    // active players, whatever the placement.
                    if ((NumberOfActivePlayers > 2) && (PlayersInGameInfoSorted[Sortedplayer].Crashes == 0))
                    {
                        UISystem.IncrementAwardProgress((ushort)Awards_AwardNames.MiracleBreaker);
                    }
                }

                LastScore = PlayersInGameInfoSorted[Sortedplayer].Score;

                NamePlates[NamePlateCount].SetVisible(true);
                NamePlateCount++;
                if (NamePlateCount > 3) break;
            }

            // If no local player made the top four, scanning resumes where the first loop stopped,
            // carrying SortedPlacement and LastScore forward so the count continues; the local
            // player's plate replaces slot 3 at y 495. The resumed slot's score equals LastScore,
            // so revisiting it does not advance the place.
            if (!FoundLocalPlayer)
            {
                for (int Sortedplayer = FirstPlayingPlayer; Sortedplayer < 8; Sortedplayer++)
                {
                    if (PlayersInGameInfoSorted[Sortedplayer] == null) continue;
                    if (!PlayersInGameInfoSorted[Sortedplayer].IsPlaying) continue;
                    if (!PlayersInGameInfoSorted[Sortedplayer].IsActive) continue;

                    if (Sortedplayer != 0)
                    {
                        if (!UIHud.ReverseSort)
                        {
                            if (PlayersInGameInfoSorted[Sortedplayer].Score < LastScore) SortedPlacement++;
                        }
                        else
                        {
                            if (PlayersInGameInfoSorted[Sortedplayer].Score > LastScore) SortedPlacement++;
                        }
                    }

                    LastScore = PlayersInGameInfoSorted[Sortedplayer].Score;

                    if (PlayersInGameInfoSorted[Sortedplayer].IsLocalPlayer)
                    {
                        NamePlates[3] = new UIRaceEndPlayer(175, 495, SortedPlacement, PlayersInGameInfoSorted[Sortedplayer].PlayerNumber);
                        NamePlates[3].SetVisible(true);
                        break;
                    }
                }
            }

            UISystem.SavePlayerData();

            FadingIn = true;
            Background.SetWindowAlpha(0f);
        }

        #endregion

        #region UpdateAndDraw

        /// <summary>
        /// Returns false only on the update that finishes the fade-out. Order matters: wizard,
        /// fade-in, lockout, fade-out, B guard, then button input; the lockout, fade-out and B
        /// guard each end the update early.
        /// </summary>
        public override bool Update(float TimePassed)
        {
            // While the options wizard is open, it takes over updating, and Draw hands over to it
            // too. A box it opens goes on the window stack, which alone takes input until it closes.
            if (ChangeOptions != null)
            {
                if (UISystem.Windows.Count > 0) return true;
                return ChangeOptions.Update(TimePassed);
            }

            if (FadingIn)
            {
                // At rate 4 a full fade spans 0.25 in TimePassed's units; plates fade together
                // with the background.
                FadeTimer += TimePassed * 4f;
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
                Background.SetWindowAlpha(FadeTimer);
                for (int Loop = 0; Loop < 8; Loop++)
                {
                    if (NamePlates[Loop] != null) NamePlates[Loop].SetWindowAlpha(FadeTimer);
                }
            }

            // The lockout starts at 0.5 and runs alongside the fade-in, with no input read
            // meanwhile. When it ends A and B appear; X appears only offline or for the host, so
            // online clients never see Change Options.
            if (BButtonLockout > 0f)
            {
                BButtonLockout -= TimePassed;
                if (BButtonLockout <= 0f)
                {
                    BButtonLockout = 0f;
                    BButton.SetVisible(true);
                    AButton.SetVisible(true);
                    if ((!Online) || (Host)) XButton.SetVisible(true); else XButton.SetVisible(false);
                }
                return true;
            }

            // At zero alpha the stored ExitMessage goes to the handler with this window's GUID and
            // UISystem.RaceComplete is cleared.
            if (FadingOut)
            {
                FadeTimer -= TimePassed * 4f;
                if (FadeTimer <= 0f)
                {
                    FadeTimer = 0f;
                    FadingOut = false;
                    Callback(GUID, ExitMessage, 0, 0);
                    UISystem.RaceComplete = null;
                    return false;
                }
                Background.SetWindowAlpha(FadeTimer);
                for (int Loop = 0; Loop < 8; Loop++)
                {
                    if (NamePlates[Loop] != null) NamePlates[Loop].SetWindowAlpha(FadeTimer);
                }
                return true;
            }


            // Input waits until HasBBeenPressedOnAnyController returns false, so a B press still
            // registered when the screen opens cannot trigger Quit.
            if (FirstTimeThrough)
            {
                if (!UISystem.InputSystem.HasBBeenPressedOnAnyController()) FirstTimeThrough = false;
                return true;
            }

            if ((AButton.Visible) && (UISystem.InputSystem.APressed(UISystem.ActiveController)))
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                // Offline players and the host leave with RaceCompletePlayAgain; an online client
                // stays, hides A so readiness is sent once, and tells the handler
                // RaceEndPlayerReady.
                if ((!Online) || (Host))
                {
                    ExitMessage = UIMessages.RaceCompletePlayAgain;
                    FadingOut = true;
                }
                else
                {
                    AButton.SetVisible(false);
                    Callback(GUID, UIMessages.RaceEndPlayerReady, 0, 0);
                }
            }

            if ((BButton.Visible) && (UISystem.InputSystem.BPressed(UISystem.ActiveController)))
            {
                // Quitting drops the online and host flags before the fade-out that sends
                // ExitToTitleRequested.
                Online = false;
                Host = false;
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                ExitMessage = UIMessages.ExitToTitleRequested;
                FadingOut = true;
            }

            if ((XButton.Visible) && (UISystem.InputSystem.XPressed(UISystem.ActiveController)))
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                // Creating the wizard is enough to switch modes: ChangeOptions is static, so while
                // it is set every UIRaceComplete's Update and Draw defer to it.
                ChangeOptions = new UIWizardVenueSetup(Callback, UISystem.ActiveController,
                                        UISystem.Content, UIWizardVenueSetup.VenueSetupMode.RaceEnd);
            }

            base.Update(TimePassed);

            return true;
        }

        public override void Draw(float TimePassed)
        {
            if (ChangeOptions != null)
            {
                ChangeOptions.Draw(TimePassed);
                return;
            }

            // Name plates are not children of Background, so each plate's Background is drawn
            // separately in the same batch.
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            Background.Draw(UISystem.DrawBatch);
            for (int Loop = 0; Loop < 8; Loop++)
            {
                if (NamePlates[Loop] == null) continue;
                NamePlates[Loop].Background.Draw(UISystem.DrawBatch);
            }
            
            UISystem.DrawBatch.End();
        }

        #endregion

        #region SlotHandling

        internal void SetTimeLeft(int HowMany)
        {
            // Clears and refills the reused builder; HowMany 5 gives "Next Game: 5". The label
            // becomes visible on the first call.
            StringToPass.Remove(0, StringToPass.Length);
            StringToPass.Append("Next Game: ");
            StringToPass.Append(HowMany);
            NextRound.SetText(StringToPass.ToString());
            NextRound.SetVisible(true);
        }

        internal void SetAsHost()
        {
            // Assumes host unless an online session exists, in which case the session's IsHost
            // decides. A host gets the Start caption with A and X shown; otherwise only X is
            // hidden and A keeps its state.
            Host = true;
            if ((UISystem.CurrentNetworkSession != null) && (Online))
            {
                Host = UISystem.CurrentNetworkSession.IsHost;
            }

            if (Host)
            {
                AButton.SetCaption("Start", UIPictureWindow.CaptionTypes.Right, 6, Color.LightYellow);
                AButton.SetVisible(true);
                XButton.SetVisible(true);
            }
            else
            {
                XButton.SetVisible(false);
            }
        }

        internal void CloseRaceComplete()
        {
        }

        #endregion

        #region Variables

        private UIPictureWindow Background = null;

        // Player buttons
        private UIPictureWindow AButton = null;
        private UIPictureWindow BButton = null;
        private UIPictureWindow XButton = null;

        private UITextLabel NextRound = null;

        /// <summary>
        /// Static, so it is shared by all instances and stays set until cleared elsewhere; Update
        /// and Draw check it first.
        /// </summary>
        internal static UIWizardVenueSetup ChangeOptions = null;
        /// <summary>
        /// Sent to the handler when the fade-out completes; chosen by the A or B handling.
        /// </summary>
        private UIMessages ExitMessage = UIMessages.None;

        /// <summary>
        /// Eight slots, but the constructor fills at most indices 0 to 3; Update and Draw skip
        /// nulls.
        /// </summary>
        private UIRaceEndPlayer[] NamePlates = new UIRaceEndPlayer[8];

        private bool FirstTimeThrough = true;

        /// <summary>
        /// Delay before buttons appear and input is read, counted down by TimePassed.
        /// </summary>
        private float BButtonLockout = 0.5f;

        private List<PlayerInGameInfo> PlayersInGameInfoSorted = new List<PlayerInGameInfo>();

        /// <summary>
        /// Both start from the constructor; B clears them, and SetAsHost can set Host later.
        /// </summary>
        private bool Online = false;
        private bool Host = false;

        private StringBuilder StringToPass = new StringBuilder(25);

        #endregion
    }
}
