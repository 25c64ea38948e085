/*
 * Builds and runs the in-flight heads-up display: a full-screen frame holding flight meters, flap
 * and bonus indicators, lap, time and score text, a start countdown, timed notifications and a
 * ranked column of up to eight pilot nameplates. The constructor creates every control as a child
 * of one background frame, then shows, hides or moves them according to UISystem.LocationType.
 * Game code pushes values in through the internal setters, which build captions in one shared
 * StringBuilder and, for players and scores, also write into the shared UISystem.PlayersInGameInfo
 * table. Update runs the window fade, countdown shrink and notification timers, then re-sorts and
 * lays out the nameplates every frame, and Draw renders the whole control tree in one sprite
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace UILibrary
{
/// <summary>
/// Holds and displays the hud during normal gameplay.  Displays information like time to the player.
/// </summary>
    class UIHud : UIWindow
    {
        //-------------------------//
        // Heads Up Display Window //
        //-------------------------//
        UIGridFrameWindow Background = null;
        /// <summary>
        /// Text for the score; it sits at the same height as the lap and time text, further right,
        /// and is hidden in FreeFlight and Race.
        /// </summary>
        UITextLabel ScoreWindow = null;
        UIPictureWindow MeterBackground=null;
        /// <summary>
        /// The three vertical meters sit side by side over MeterBackground; each setter below
        /// clamps its fill to the range 0 to 1 before passing it on.
        /// </summary>
        UIFlightSimVerticalMeter AirSpeedMeter=null;
        UIFlightSimVerticalMeter AltitudeMeter=null;
        UIFlightSimVerticalMeter ThrottleMeter=null;
        /// <summary>
        /// Flaps is the indicator housing and Flap the needle inside it; SetFlaps turns the needle,
        /// and Update hides both whenever EasyFly is on.
        /// </summary>
        UIPictureWindow Flaps = null;
        UIPictureWindow Flap = null;
        /// <summary>
        /// Bomb counter, shown only in BombDrop, where it takes the spot that Flaps holds in other
        /// game types.
        /// </summary>
        UIPictureWindow Bombs = null;
        UIPictureWindow BonusSpeed = null;
        UIPictureWindow BonusHeight = null;
        
        //---------------//
        // Notifications //
        //---------------//
        UIPictureWindow BalloonNotification = null;
        /// <summary>
        /// Balloon and target popups share NotificationWaitTimer and NotificationFadeTimer, so
        /// showing one restarts the timing of the other as well.
        /// </summary>
        UIPictureWindow TargetNotification = null;
        /// <summary>
        /// Seconds the balloon or target popup stays fully opaque before it starts fading; Update
        /// counts it down.
        /// </summary>
        float NotificationWaitTimer = 0;
        /// <summary>
        /// Alpha of the balloon or target popup while it fades; it starts at 1 and drops by 2 per
        /// second, so the fade takes half a second.
        /// </summary>
        float NotificationFadeTimer = 0;
        /// <summary>
        /// One window serves both the out-of-range warning and the lost-control message; only the
        /// caption and timings differ.
        /// </summary>
        UIPictureWindow Notification_TooFar = null;
        /// <summary>
        /// Seconds the too-high warning stays fully opaque before fading.
        /// </summary>
        float NotificationTooHighWaitTimer = 0;
        /// <summary>
        /// Alpha of the too-high warning during its fade, from 1 down to 0.
        /// </summary>
        float NotificationTooHighFadeTimer = 0;
        UIPictureWindow Notification_TooHigh = null;
        /// <summary>
        /// Hold and fade timers for Notification_TooFar, set by both the out-of-range and the
        /// lost-control calls.
        /// </summary>
        float NotificationRangeWaitTimer = 0;
        float NotificationRangeFadeTimer = 0;

        /// <summary>
        /// Time and laps text; both are hidden in FreeFlight, and laps appear only in Race.
        /// </summary>
        UITextLabel TimeWindow = null;
        UITextLabel LapsWindow = null;
        

        /// <summary>
        /// One nameplate per player slot; the index matches PlayerInGameInfo.PlayerNumber, which
        /// AddPlayer sets to the slot number.
        /// </summary>
        UIFlightSimNamePlate[] NamePlates = new UIFlightSimNamePlate[8];
        /// <summary>
        /// Reset to false by each constructor and set to true only for Race, so it holds the value
        /// for the most recently built HUD.
        /// </summary>
        public static bool ReverseSort = false;
        /// <summary>
        /// Flipped by the Back button: true lays out every playing pilot, false shows only the
        /// local pilot's plate, and none in FreeFlight.
        /// </summary>
        bool ShowAllNamePlates = true;
        /// <summary>
        /// References to the eight shared player entries, re-copied and sorted each frame so the
        /// order can change without touching the shared array.
        /// </summary>
        List<PlayerInGameInfo> PlayersInGameInfoSorted = new List<PlayerInGameInfo>();
        /// <summary>
        /// Rank shown on the current plate while Update walks the sorted list; reset to 1 each
        /// frame.
        /// </summary>
        int RankToDisplay = 1;
        /// <summary>
        /// Left edge of the nameplate column, recomputed each frame from the widest name.
        /// </summary>
        int NameplatesX = 0;
        

        /// <summary>
        /// Index 0 holds the Go image and indexes 1 to 3 the Ready images; SetCounter shows one of
        /// them.
        /// </summary>
        UIPictureWindow[] Countdown = new UIPictureWindow[4];
        /// <summary>
        /// Seconds a newly shown countdown image stays at full size before Update starts shrinking
        /// it.
        /// </summary>
        float CountdownWaitTimer = 0;

        /// <summary>
        /// Shared scratch buffer for every caption this class builds; each setter clears it first,
        /// and ToString copies the result out, so earlier captions are left as they were.
        /// </summary>
        StringBuilder StringToPass = new StringBuilder(25); // Used to pass strings

        /// <summary>
        /// Sets up all of the controls in the HUD window.
        /// </summary>
        /// <param name="Handler">The message handler / parent window.</param>
        /// <param name="Location">The location list in use.</param>
        public UIHud(UIMessageHandler Handler, int Location)
        {
            // Full 1280 by 720 frame with no title; every HUD control becomes its child, so Draw
            // and the fade in Update work through this one window.
            Background = new UIGridFrameWindow();
            Background.CreateNoTitle(0, 0, 1280, 720, "");
            Callback = Handler;
            // Fills the sorted list with eight entries up front so Update can assign to it by
            // index; this relies on UISystem.PlayersInGameInfo having at least eight entries.
            for (int i = 0; i < 8; i++)
                PlayersInGameInfoSorted.Add(UISystem.PlayersInGameInfo[i]);

            // Screen height of the top text row; the laps, time and score labels are placed from
            // it.
            int BarY = 72;
            MeterBackground = new UIPictureWindow();
            MeterBackground.SetUp(128, 473, "HUD\\Meters\\Background");
            Background.AddChild(MeterBackground);
            // The three meters are spaced about 62 to 63 pixels apart over MeterBackground.
            AltitudeMeter = new UIFlightSimVerticalMeter(161, 475);
            Background.AddChild(AltitudeMeter);
            AirSpeedMeter = new UIFlightSimVerticalMeter(224, 475);
            Background.AddChild(AirSpeedMeter);
            ThrottleMeter = new UIFlightSimVerticalMeter(286, 475);
            Background.AddChild(ThrottleMeter);
            Flaps = new UIPictureWindow();
            Flaps.SetUp(308, 584, "HUD\\Flaps");
            Background.AddChild(Flaps);
            // The needle's position is relative to Flaps, and its origin of (0, 3) is the point it
            // turns around when SetFlaps changes Rotation.
            Flap = new UIPictureWindow();
            Flap.SetUp(7, 15, "HUD\\Flap");
            Flap.Origin = new Vector2(0, 3);
            Flap.Rotation = 0;
            Flaps.AddChild(Flap);
            Bombs = new UIPictureWindow();
            Bombs.SetUp(308, 584, "HUD\\Bombs");
            Background.AddChild(Bombs);
            BonusHeight = new UIPictureWindow();
            BonusHeight.SetUp(433, 584, "HUD\\HeightBonus");
            // These starting captions are replaced with "x0" by the SetHeightBonus and
            // SetSpeedBonus calls at the end of the constructor.
            BonusHeight.SetCaption("x1.0", UIPictureWindow.CaptionTypes.Right, 6, Color.White);
            Background.AddChild(BonusHeight);
            BonusSpeed = new UIPictureWindow();
            BonusSpeed.SetUp(433, 518, "HUD\\SpeedBonus");
            BonusSpeed.SetCaption("x1.0", UIPictureWindow.CaptionTypes.Right, 6, Color.White);
            Background.AddChild(BonusSpeed);    

            //----------------------//
            // Pilot Nameplates
            //----------------------//
            for (int i = 0; i < 8; i++)
            {
                // Plates start at (0, 0) because Update positions and shows them every frame.
                NamePlates[i] = new UIFlightSimNamePlate(0, 0);                
                NamePlates[i].SetName(UISystem.PlayersInGameInfo[i].Name);
                NamePlates[i].SetGamerTagIcon(UISystem.PlayersInGameInfo[i].GamerIcon);
                NamePlates[i].SetFavoriteIcon(UISystem.PlayersInGameInfo[i].FavoriteIcon);
                NamePlates[i].SetScore(0);
                // Copies the active flag now; Update copies it again every frame from the shared
                // table.
                NamePlates[i].Active = UISystem.PlayersInGameInfo[i].IsActive;
                Background.AddChild(NamePlates[i]);
            }

            //-------------------//
            // Laps, time and score
            //-------------------//
            BarY = 72;
            LapsWindow = new UITextLabel();

            // Centred on x = 640, the middle of the 1280-wide frame.
            LapsWindow.SetUp(640, BarY, " ", 1, Color.Yellow);
            LapsWindow.Centered = UITextLabel.Center.LeftRight;
            Background.AddChild(LapsWindow);
            // In Race the time goes one row down, at y = 122, under the lap counter; in other game
            // types it shares the y = 72 row.
            if (UISystem.LocationType == Options_GameType.Race)
                BarY += 50;

            TimeWindow = new UITextLabel();
            TimeWindow.SetUp(575, BarY, " ", 7, Color.LightGray);            
            Background.AddChild(TimeWindow);
            if (UISystem.LocationType != Options_GameType.FreeFlight)
                BarY += 45;

            // The score always sits on the top row, at y = 72, whatever the game type.
            BarY = 72;
            ScoreWindow = new UITextLabel();
            ScoreWindow.SetUp(800, BarY, " ", 6, Color.White);
            Background.AddChild(ScoreWindow);
            
            //---------------- 
            // Intro and Notification messages
            //----------------
            FadingIn = true;
            // Bombs and both bonus windows start hidden; only the game-type block below shows them
            // again.
            Bombs.SetVisible(false);
            BonusHeight.SetVisible(false);
            BonusSpeed.SetVisible(false);

            // For start of game countdown.
            Countdown[0] = new UIPictureWindow();
            Countdown[0].SetUp(640, 360, "HUD\\Countdown\\Go");
            // Centring the origin makes the image sit at the middle of the screen, (640, 360), and
            // shrink around its centre when Update reduces its scale.
            Countdown[0].Origin = new Vector2(Countdown[0].PictureBuffer.Width / 2f, Countdown[0].PictureBuffer.Height / 2f);
            Countdown[0].ScaleX = 1f;
            Countdown[0].ScaleY = 1f;
            Countdown[0].SetVisible(false);
            Background.AddChild(Countdown[0]);
            Countdown[1] = new UIPictureWindow();
            Countdown[1].SetUp(640, 360, "HUD\\Countdown\\Ready1");
            Countdown[1].Origin = new Vector2(Countdown[1].PictureBuffer.Width / 2f, Countdown[1].PictureBuffer.Height / 2f);
            Countdown[1].ScaleX = 1f;
            Countdown[1].ScaleY = 1f;
            Countdown[1].SetVisible(false);
            Background.AddChild(Countdown[1]);
            Countdown[2] = new UIPictureWindow();
            Countdown[2].SetUp(640, 360, "HUD\\Countdown\\Ready2");
            Countdown[2].Origin = new Vector2(Countdown[2].PictureBuffer.Width / 2f, Countdown[2].PictureBuffer.Height / 2f);
            Countdown[2].ScaleX = 1f;
            Countdown[2].ScaleY = 1f;
            Countdown[2].SetVisible(false);
            Background.AddChild(Countdown[2]);
            Countdown[3] = new UIPictureWindow();
            Countdown[3].SetUp(640, 360, "HUD\\Countdown\\Ready3");
            Countdown[3].Origin = new Vector2(Countdown[3].PictureBuffer.Width / 2f, Countdown[3].PictureBuffer.Height / 2f);
            Countdown[3].ScaleX = 1f;
            Countdown[3].ScaleY = 1f;
            Countdown[3].SetVisible(false);
            Background.AddChild(Countdown[3]);
            
            // Notification Messages
            BalloonNotification = new UIPictureWindow();
            // The "S" caption is only a starting value; ShowBalloonNotification and
            // ShowTargetNotification replace it before the popups are shown.
            BalloonNotification.SetUp(500, 500, "HUD\\Balloon");
            BalloonNotification.SetCaption("S", UIPictureWindow.CaptionTypes.Right, 4, Color.White);
            BalloonNotification.SetVisible(false);
            Background.AddChild(BalloonNotification);

            TargetNotification = new UIPictureWindow();
            TargetNotification.SetUp(500, 450, "HUD\\Target");
            TargetNotification.SetCaption("S", UIPictureWindow.CaptionTypes.Right, 4, Color.White);
            TargetNotification.SetVisible(false);
            Background.AddChild(TargetNotification);

            Notification_TooFar = new UIPictureWindow();
            Notification_TooFar.SetUp(500, 450, "HUD\\OutOfRange");
            // This caption is replaced by whichever of the out-of-range or lost-control calls
            // shows the window.
            Notification_TooFar.SetCaption("Going Out of Range", UIPictureWindow.CaptionTypes.Right, 4, Color.Red);
            Notification_TooFar.SetVisible(false);
            Background.AddChild(Notification_TooFar);

            Notification_TooHigh = new UIPictureWindow();
            Notification_TooHigh.SetUp(500, 385, "HUD\\TooHigh");
            Notification_TooHigh.SetCaption("Too High!", UIPictureWindow.CaptionTypes.Right, 4, Color.Red);
            Notification_TooHigh.SetVisible(false);
            Background.AddChild(Notification_TooHigh);
            
            
            // Game Type / Location specific Tweaks
            ReverseSort = false;
            // FreeFlight hides all three text labels, leaving only the meters, flap indicator and
            // nameplates.
            if (UISystem.LocationType == Options_GameType.FreeFlight)
            {
                TimeWindow.SetVisible(false);
                LapsWindow.SetVisible(false);
                ScoreWindow.SetVisible(false);                
            }
            // In Race the height bonus takes the spot Flaps was built in, (308, 584), and Flaps
            // moves up to y = 518; the lap counter shows only when a local player is active.
            if (UISystem.LocationType == Options_GameType.Race)
            {
                ScoreWindow.SetVisible(false);
                LapsWindow.SetVisible(IsLocalPlayerActive());
                BonusHeight.SetXY(308, 584);
                BonusHeight.SetVisible(true);
                Flaps.SetXY(308, 518);                
                ReverseSort = true;
            }
            if (UISystem.LocationType == Options_GameType.Pickups)
            {
                LapsWindow.SetVisible(false);
            }
            // BombDrop puts the bomb counter at (308, 584), moves Flaps up to y = 518 and shows
            // both bonus windows.
            if (UISystem.LocationType == Options_GameType.BombDrop)
            {
                LapsWindow.SetVisible(false);
                Bombs.SetVisible(true);
                Bombs.SetCaption("0", UIPictureWindow.CaptionTypes.Right, 6, Color.White);
                Flaps.SetXY(308, 518);
                BonusHeight.SetVisible(true);
                BonusSpeed.SetVisible(true);
            }
            // Replaces the "x1.0" starting captions with the "x0" form the setters produce.
            SetHeightBonus(0);
            SetSpeedBonus(0);
            // The frame starts fully transparent; with FadingIn set, Update raises it to full
            // alpha.
            Background.SetWindowAlpha(0);
        }

        /// <summary>
        /// Updates the HUD window.
        /// </summary>
        /// <param name="TimePassed">How much time has passed.</param>
        /// <returns>Whether the update was successful.</returns>
        public override bool Update(float TimePassed)
        {
            //---------------------//
            // Undo our childs work
            //---------------------//
            if (UISystem.CurrentPlayerData.EasyFly)
            {
                // Runs every frame, so this visibility overrides any set elsewhere for the flap
                // indicator.
                Flaps.SetVisible(false);
                Flap.SetVisible(false);
            }
            else
            {
                Flaps.SetVisible(true);
                Flap.SetVisible(true);
            }

            //-------------------//
            // Fadded messages
            //-------------------//
            if (FadingIn)
            {
                // At TimePassed * 4, a fade from 0 to 1 takes a quarter of a second; the value is
                // clamped at 1 and fading in stops.
                FadeTimer += TimePassed * 4;
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
                Background.SetWindowAlpha(FadeTimer);
            }
            if (FadingOut)
            {
                // Fades out at the same quarter-second rate; on reaching 0 the HUD clears
                // UISystem.HUD.
                FadeTimer -= TimePassed * 4;
                if (FadeTimer <= 0)
                {
                    FadeTimer = 0.0f;
                    FadingOut = false;
                    // The HUD is not on the window stack; it unregisters itself, as CloseHUD
                    // does, only once fully faded. Starting FadingOut is enough to close the HUD.
                    UISystem.HUD = null;
                }
                Background.SetWindowAlpha(FadeTimer);
            }

            // A countdown image holds at full size while this timer runs; SetCounter resets it to
            // 0.5 seconds each time it shows one.
            if (CountdownWaitTimer > 0)
            {
                CountdownWaitTimer -= TimePassed;
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    if (Countdown[i].Visible)
                    {
                        // Scale drops by 2 per second, so an image goes from 1 to 0 in half a
                        // second and is hidden once its scale reaches 0.
                        Countdown[i].ScaleX -= TimePassed * 2.0f;
                        Countdown[i].ScaleY -= TimePassed * 2.0f;
                        Countdown[i].FadeWindowAlpha(TimePassed * 2.0f);
                        if (Countdown[i].ScaleX <= 0)
                        {
                            Countdown[i].SetVisible(false);
                        }
                    }
                }
            }
            // Balloon and target popups stay opaque for the hold time, then fade; they use the
            // same fade timer, so both fade together when both are visible.
            if (NotificationWaitTimer > 0)
            {
                NotificationWaitTimer -= TimePassed;
            }
            else
            {
                if (BalloonNotification.Visible)
                {
                    // From 1 at 2 per second the fade lasts half a second; a balloon popup is gone
                    // about 2.5 seconds after it is shown.
                    NotificationFadeTimer -= TimePassed * 2.0f;
                    if (NotificationFadeTimer <= 0)
                    {
                        BalloonNotification.SetVisible(false);
                    }
                    else
                    {
                        BalloonNotification.SetWindowAlpha(NotificationFadeTimer);
                    }
                }
                if (TargetNotification.Visible)
                {
                    NotificationFadeTimer -= TimePassed * 2.0f;
                    if (NotificationFadeTimer <= 0)
                    {
                        TargetNotification.SetVisible(false);
                    }
                    else
                    {
                        TargetNotification.SetWindowAlpha(NotificationFadeTimer);
                    }
                }
            }
            // Too-high warning: one second of hold, then a half-second fade, after which
            // ShowTooHighNotification can show it again.
            if (NotificationTooHighWaitTimer > 0)
            {
                NotificationTooHighWaitTimer -= TimePassed;
            }
            else
            {
                if (Notification_TooHigh.Visible)
                {
                    NotificationTooHighFadeTimer -= TimePassed * 2.0f;
                    if (NotificationTooHighFadeTimer <= 0)
                    {
                        Notification_TooHigh.SetVisible(false);
                    }
                    else
                    {
                        Notification_TooHigh.SetWindowAlpha(NotificationTooHighFadeTimer);
                    }
                }
            }
            // Same hold-then-fade cycle for the out-of-range window; the hold is 1 second for the
            // range warning and 5 seconds for lost control.
            if (NotificationRangeWaitTimer > 0)
            {
                NotificationRangeWaitTimer -= TimePassed;
            }
            else
            {
                if (Notification_TooFar.Visible)
                {
                    NotificationRangeFadeTimer -= TimePassed * 2.0f;
                    if (NotificationRangeFadeTimer <= 0)
                    {
                        Notification_TooFar.SetVisible(false);
                    }
                    else
                    {
                        Notification_TooFar.SetWindowAlpha(NotificationRangeFadeTimer);
                    }
                }
            }

            // Back on any controller toggles between the full nameplate column and the local plate
            // only, with a click sound.
            if (UISystem.InputSystem.HasBackBeenPressedOnAnyController())
            {
                ShowAllNamePlates = !ShowAllNamePlates;
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
            }

            for (int i = 0; i < 8; i++)
            {
                // Re-copies the slot order from the shared table each frame, so entries replaced
                // there are picked up; every plate is hidden here and shown again below only if
                // laid out.
                PlayersInGameInfoSorted[i] = UISystem.PlayersInGameInfo[i];
                NamePlates[i].SetVisible(false);
                NamePlates[i].Active = UISystem.PlayersInGameInfo[i].IsActive;
            }
            // List.Sort orders the entries by PlayerInGameInfo's own comparison; the rank logic
            // below relies on that same CompareTo.
            PlayersInGameInfoSorted.Sort();

            RankToDisplay = 1;
            // 205 is the narrowest width the column allows; any playing pilot whose name is wider
            // in font 6 widens it.
            NameplatesX = 205;
            for (int i = 0; i < 8; i++)
            {
                if (PlayersInGameInfoSorted[i].IsPlaying == false)
                    continue;
                if (UISystem.FontGlyphs[6].MeasureString(NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].NameText.Text).X > NameplatesX)
                    NameplatesX = (int)UISystem.FontGlyphs[6].MeasureString(NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].NameText.Text).X;
            }
            // Right-aligns the column so the widest name ends at x = 1152; for example a widest
            // name of 260 pixels gives x = 892, while names all under 205 give x = 947.
            NameplatesX = 1152 - NameplatesX;
            
            // Counts plates laid out so far; the next one in full view goes at y = 70 +
            // CurNamePlate * 75, so the third plate lands at 220.
            int CurNamePlate = 0;
            PlayerInGameInfo LastRanked = null;
            // First pass: only playing pilots who are active, in sorted order, so they fill the
            // top of the column.
            for (int i = 0; i < 8; i++)
            {                    
                if (PlayersInGameInfoSorted[i].IsPlaying == false)
                    continue;
                if (PlayersInGameInfoSorted[i].IsActive == false)
                    continue;

                // The rank goes up only when this player sorts strictly after the last ranked
                // one, so ties share a rank and the players skipped in between count for nothing.
                // For example, scores 50, 50, 30 get ranks 1, 1, 2.
                if (LastRanked != null && PlayersInGameInfoSorted[i].CompareTo(LastRanked) > 0)
                    RankToDisplay++;
                // Remembered so the next pilot can be compared with it for a tie.
                LastRanked = PlayersInGameInfoSorted[i];
                NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetRank(RankToDisplay);
                
                // In full view each plate takes the next slot down; otherwise only the local
                // pilot's plate shows, always at the top, y = 70, and not in FreeFlight.
                if (ShowAllNamePlates)
                {
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetVisible(true);
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetXY(NameplatesX, 70 + (CurNamePlate * 75));
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].UpdateForLocation();                         
                }
                else if (PlayersInGameInfoSorted[i].IsLocalPlayer && UISystem.LocationType != Options_GameType.FreeFlight)
                {
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetVisible(true);
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetXY(NameplatesX, 70);
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].UpdateForLocation();                         
                }
                // Counted even when the plate stays hidden, which only matters in full view, where
                // every plate is shown.
                CurNamePlate++;
            }
            // Moves ranks past the active group so the first inactive pilot ranks one below the
            // last active one; for example active ranks 1 and 2 put the first inactive pilot at 3.
            if (LastRanked != null)
                RankToDisplay++;
            // Cleared so the first inactive pilot is not compared with the last active one.
            LastRanked = null;

            // Second pass: playing pilots who are not active, ranked and stacked below the active
            // group using the same tie rule.
            for (int i = 0; i < 8; i++)
            {
                if (PlayersInGameInfoSorted[i].IsPlaying == false)
                    continue;
                if (PlayersInGameInfoSorted[i].IsActive == true)
                    continue;

                if (LastRanked != null && PlayersInGameInfoSorted[i].CompareTo(LastRanked) > 0)
                    RankToDisplay++;
                LastRanked = PlayersInGameInfoSorted[i];
                NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetRank(RankToDisplay);
              
                if (ShowAllNamePlates)
                {
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetVisible(true);
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetXY(NameplatesX, 70 + (CurNamePlate * 75));
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].UpdateForLocation();
                }
                else if (PlayersInGameInfoSorted[i].IsLocalPlayer && UISystem.LocationType != Options_GameType.FreeFlight)
                {
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetVisible(true);
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].SetXY(NameplatesX, 70);
                    NamePlates[PlayersInGameInfoSorted[i].PlayerNumber].UpdateForLocation();                         
                }
                CurNamePlate++;
            }
            base.Update(TimePassed);
            return true;
        }

        /// <summary>
        /// Draws the HUD window.
        /// </summary>
        /// <param name="TimePassed">How much time has passed.</param>
        public override void Draw(float TimePassed)
        {
            // One batch draws the frame and every child in order; SaveState keeps the device's
            // render state as it was after End.
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            Background.Draw(UISystem.DrawBatch);

            UISystem.DrawBatch.End();
        }

        /// <summary>
        /// Gets whether the local player is in the game.
        /// </summary>
        /// <returns>Whether the local player in the game.</returns>
        private bool IsLocalPlayerActive()
        {
            // Scans all eight slots and returns true as soon as one is both the local player and
            // active; with none, the lap counter stays hidden.
            for (int i = 0; i < 8; i++)
            {
                if (UISystem.PlayersInGameInfo[i].IsLocalPlayer && UISystem.PlayersInGameInfo[i].IsActive)
                {
                    return true;
                }
            }
            return false;
        }

        #region Message Functions
        /// <summary>
        /// Sets the player's score on the score display.
        /// </summary>
        /// <param name="NewScore">The new score.</param>
        internal void SetScore(int NewScore)
        {
            // Clears the shared buffer first so text left over from an earlier caption is not
            // included.
            StringToPass.Remove(0, StringToPass.Length);
            StringToPass.Append("Score: ");
            StringToPass.Append(NewScore);
            ScoreWindow.SetText(StringToPass.ToString());
        }

        /// <summary>
        /// Sets the lap that the player is currently on.
        /// </summary>
        /// <param name="CurrentLap">The lap the player is on.</param>
        /// <param name="MaxLaps">The max number of laps.</param>
        internal void SetLaps(int CurrentLap, int MaxLaps)
        {
            // Outside Race the lap counter is hidden whatever values are passed in.
            if (UISystem.LocationType == Options_GameType.Race)
            {            
                StringToPass.Remove(0, StringToPass.Length);
                StringToPass.Append("Lap: ");
                StringToPass.Append(CurrentLap);
                StringToPass.Append(" of ");
                StringToPass.Append(MaxLaps);
                LapsWindow.SetText(StringToPass.ToString());            
                // With MaxLaps at 0 the text is updated but visibility is left as it was;
                // otherwise the counter shows only if a local player is active.
                if (MaxLaps != 0)
                    LapsWindow.SetVisible(IsLocalPlayerActive());
            }
            else
            {
                LapsWindow.SetVisible(false);
            }
        }

        /// <summary>
        /// Builds the bonus item count text.
        /// </summary>
        /// <param name="HowMany">The number of bonus items.</param>
        internal void SetOldSpiceCount(int HowMany)
        {
            StringToPass.Remove(0, StringToPass.Length);
            StringToPass.Append("x ");
            StringToPass.Append(HowMany);            
        }

        /// <summary>
        /// Sets the bomb count.
        /// </summary>
        /// <param name="HowMany">The number to set.</param>
        internal void SetBombCount(int HowMany)
        {
            // The bomb counter's caption is replaced each call with the plain number.
            Bombs.SetCaption(HowMany.ToString(), UIPictureWindow.CaptionTypes.Right, 6, Color.White);
        }

        /// <summary>
        /// Sets how many speed bonus points to show.
        /// </summary>
        /// <param name="HowMany">How many speed bonus points to show.</param>
        internal void SetSpeedBonus(float HowMany)
        {
            StringToPass.Remove(0, StringToPass.Length);
            StringToPass.Append("x");
            // The "#0" format rounds to a whole number with no decimals, so 1.6 shows as "x2" and
            // 0 as "x0".
            StringToPass.Append(HowMany.ToString("#0"));
            BonusSpeed.SetCaption(StringToPass.ToString(), UIPictureWindow.CaptionTypes.Right, 6, Color.White);
        }

        /// <summary>
        /// Sets how many height bonus points to show.
        /// </summary>
        /// <param name="HowMany">How many height bonus points to show.</param>
        internal void SetHeightBonus(float HowMany)
        {
            StringToPass.Remove(0, StringToPass.Length);
            StringToPass.Append("x");
            // Rounded the same way as the speed bonus, for example 2.4 becomes "x2".
            StringToPass.Append(HowMany.ToString("#0"));
            BonusHeight.SetCaption(StringToPass.ToString(), UIPictureWindow.CaptionTypes.Right, 6, Color.White);
        }

        /// <summary>
        /// Sets the race time.
        /// </summary>
        /// <param name="Minutes">The minutes left.</param>
        /// <param name="Seconds">The seconds left.</param>
        /// <param name="SubSeconds">The sub seconds left.</param>
        internal void SetTime(int Minutes, int Seconds, int SubSeconds)
        {
            StringToPass.Remove(0, StringToPass.Length);
            // Minutes and sub-seconds print with no padding and seconds always with two digits, so
            // 1, 5, 3 becomes "1:05:3".
            StringToPass.Append(Minutes.ToString("0"));
            StringToPass.Append(":");
            StringToPass.Append(Seconds.ToString("00"));
            StringToPass.Append(":");
            StringToPass.Append(SubSeconds.ToString("0"));
            TimeWindow.SetText(StringToPass.ToString());            
        }
        
        /// <summary>
        /// Sets the air speed meter amount and fill amount.
        /// </summary>
        /// <param name="Amount">The amount for MPH.</param>
        /// <param name="Size">The bar fill amount.</param>
        internal void SetAirSpeedMeter(int Amount, float Size)
        {            
            // Clamping keeps the bar fill between 0 and 1; the number shown is passed through
            // unchanged.
            if (Size < 0) Size = 0;
            if (Size > 1) Size = 1;            
            AirSpeedMeter.SetAmount(Amount, Size);
        }

        /// <summary>
        /// Sets the altitude meter amount and fill amount.
        /// </summary>
        /// <param name="Amount">The amount for feet.</param>
        /// <param name="Size">The bar fill amount.</param>
        internal void SetAltitudeMeter(int Amount, float Size)
        {
            if (Size < 0) Size = 0;
            if (Size > 1) Size = 1;                        
            AltitudeMeter.SetAmount(Amount, Size);
        }

        /// <summary>
        /// Sets the throttle meter amount and fill amount.
        /// </summary>
        /// <param name="Size">The bar fill amount.</param>
        internal void SetThrottleMeter(float Size)
        {
            // The displayed number is the clamped fill as a whole percent, truncated: 0.756 shows
            // 75 and an input of 1.3 shows 100.
            if (Size < 0) Size = 0;
            if (Size > 1) Size = 1;
            ThrottleMeter.SetAmount((int)(Size * 100), Size);
        }
        
        /// <summary>
        /// Sets the flap indicator.
        /// </summary>
        /// <param name="Amount">How much flap is down.</param>
        internal void SetFlaps(float Amount)
        {
            // Maps Amount 0 to 1 onto 0 to 30 degrees and converts to radians; 0.5 gives 15
            // degrees, about 0.262 radians, and values outside 0 to 1 are not clamped.
            Flap.Rotation = MathHelper.ToRadians(MathHelper.Lerp(0, 30, Amount));
        }

        /// <summary>
        /// Sets the player's score.
        /// </summary>
        /// <param name="Player">Which player.</param>
        /// <param name="Amount">The score.</param>
        internal void SetPlayerScore(int Player, float Amount)
        {
            // Written to both the plate and the shared player table, and the shared table is what
            // Update copies and sorts every frame.
            NamePlates[Player].SetScore(Amount);
            UISystem.PlayersInGameInfo[Player].Score = Amount;
        }

        /// <summary>
        /// Removes the player from the HUD.
        /// </summary>
        /// <param name="Player">Which player to remove.</param>
        internal void RemovePlayer(int Player)
        {
            // Only the flag changes; the next Update skips pilots who are not playing, so the
            // plate stays hidden from then on.
            UISystem.PlayersInGameInfo[Player].IsPlaying = false;
        }

        /// <summary>
        /// Adds a player to the HUD, can only add in used slots.
        /// </summary>
        /// <param name="Player">The slot to add to.</param>
        /// <param name="Gamertag">The player's gamertag.</param>
        /// <param name="GamerIcon">The player's gamertag icon.</param>        
        /// <param name="AwardNumber">The number of the favorite award.</param>
        /// <param name="LocalPlayer">Whether the player is the local user.</param>
        internal void AddPlayer(int Player, string Gamertag, Texture2D GamerIcon, int AwardNumber, bool LocalPlayer)
        {
            // Fills the shared entry for the slot; PlayerNumber is set to the slot number so
            // Update can find this pilot's plate after sorting.
            UISystem.PlayersInGameInfo[Player].IsPlaying = true;
            UISystem.PlayersInGameInfo[Player].IsLocalPlayer = LocalPlayer;
            UISystem.PlayersInGameInfo[Player].PlayerNumber = Player;
            UISystem.PlayersInGameInfo[Player].Name = Gamertag;
            // A missing gamer picture is stored as the "HUD\NoIcon" texture in the shared table.
            if (GamerIcon == null)
                UISystem.PlayersInGameInfo[Player].GamerIcon = UISystem.Content.Load<Texture2D>("HUD\\NoIcon");
            else
                UISystem.PlayersInGameInfo[Player].GamerIcon = GamerIcon;
            // Award number 0 means no favourite award and also maps to "HUD\NoIcon"; any other
            // number indexes UIAwardProgress.AwardImages.
            if (AwardNumber == 0)
                UISystem.PlayersInGameInfo[Player].FavoriteIcon = UISystem.Content.Load<Texture2D>("HUD\\NoIcon");
            else
                UISystem.PlayersInGameInfo[Player].FavoriteIcon = UIAwardProgress.AwardImages[AwardNumber];
            // The plate is shown at once, but the next Update decides its visibility and position
            // again.
            NamePlates[Player].SetVisible(true);
            NamePlates[Player].SetGamerTagIcon(GamerIcon);
            NamePlates[Player].SetFavoriteIcon(AwardNumber);
            NamePlates[Player].SetName(Gamertag);
            NamePlates[Player].SetScore(0);
        }

        /// <summary>
        /// Updates a player's favorite icon.
        /// </summary>
        /// <param name="PlayerNumber">The player number.</param>
        /// <param name="AwardNumber">The award number.</param>
        internal void UpdatePlayersAwardIcon(int PlayerNumber, int AwardNumber)
        {
            NamePlates[PlayerNumber].SetFavoriteIcon(AwardNumber);
        }

        /// <summary>
        /// Sets whether the nameplate is active or not.
        /// </summary>
        /// <param name="Player">The nameplate to set.</param>
        /// <param name="Active">Active or not.</param>
        internal void SetPlayActive(int Player, bool Active)
        {
            // Only the plate is changed here; Update overwrites this flag each frame from the
            // shared table's IsActive.
            NamePlates[Player].Active = Active;
        }
        
        /// <summary>
        /// Whether to show the lap counter
        /// </summary>
        /// <param name="Show">Show the lap counter</param>
        internal void ShowLapCounter(bool Show)
        {
            LapsWindow.SetVisible(Show);
        }
        
        /// <summary>
        /// Sets a countdown number to show.
        /// </summary>
        /// <param name="Which">Which number to show.</param>
        internal void SetCounter(int Which)
        {
            // Hides all four images first so only one is ever shown; a value outside 0 to 3 leaves
            // them all hidden.
            Countdown[0].SetVisible(false);
            Countdown[1].SetVisible(false);
            Countdown[2].SetVisible(false);
            Countdown[3].SetVisible(false);
            switch (Which)
            {
                case 0:
                    Countdown[0].SetVisible(true);
                    Countdown[0].ScaleX = 1;
                    Countdown[0].ScaleY = 1;
                    // Resetting scale and colour undoes the shrink and fade left over from the
                    // image's last showing.
                    Countdown[0].DrawColor = Color.White;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Go);
                    break;
                case 1:
                    Countdown[1].SetVisible(true);
                    Countdown[1].ScaleX = 1;
                    Countdown[1].ScaleY = 1;
                    Countdown[1].DrawColor = Color.White;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Ready);
                    break;
                case 2:
                    Countdown[2].SetVisible(true);
                    Countdown[2].ScaleX = 1;
                    Countdown[2].ScaleY = 1;
                    Countdown[2].DrawColor = Color.White;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Ready);
                    break;
                case 3:
                    Countdown[3].SetVisible(true);
                    Countdown[3].ScaleX = 1;
                    Countdown[3].ScaleY = 1;
                    Countdown[3].DrawColor = Color.White;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Ready);
                    break;
                default:
                    break;
            }
            // Set even when nothing is shown; each shown image then holds for half a second before
            // Update shrinks it away.
            CountdownWaitTimer = 0.5f;
        }
        
        /// <summary>
        /// Shows a balloon popped notification.
        /// </summary>
        /// <param name="ScoreAmount">The score obtained.</param>
        internal void ShowBalloonNotification(int ScoreAmount)
        {
            StringToPass.Remove(0, StringToPass.Length);
            StringToPass.Append("+ ");
            StringToPass.Append(ScoreAmount);            
            BalloonNotification.SetCaption(StringToPass.ToString(), UIPictureWindow.CaptionTypes.Right, 4, Color.White);
            BalloonNotification.SetVisible(true);
            BalloonNotification.SetWindowAlpha(1.0f);
            // Two seconds fully opaque, then Update fades the popup from 1 over half a second.
            NotificationWaitTimer = 2.0f;
            NotificationFadeTimer = 1.0f;
        }
        
        /// <summary>
        /// Shows a target notification.
        /// </summary>
        /// <param name="ScoreAmount">The score for completing the target.</param>
        internal void ShowTargetNotification(int ScoreAmount)
        {
            // A score of zero or below shows "Missed!" instead of a points figure.
            if (ScoreAmount > 0)
            {
                StringToPass.Remove(0, StringToPass.Length);
                StringToPass.Append("+ ");
                StringToPass.Append(ScoreAmount);
            }
            else
            {
                StringToPass.Remove(0, StringToPass.Length);
                StringToPass.Append("Missed!");
            }
            TargetNotification.SetCaption(StringToPass.ToString(), UIPictureWindow.CaptionTypes.Right, 4, Color.White);
            TargetNotification.SetVisible(true);
            TargetNotification.SetWindowAlpha(1.0f);
            NotificationWaitTimer = 2.0f;
            NotificationFadeTimer = 1.0f;
        }
        
        /// <summary>
        /// Shows a too high notification.
        /// </summary>
        internal void ShowTooHighNotification()
        {
            // Ignored while the warning is already on screen, so repeated calls neither restart
            // its timers nor repeat the beeps.
            if (Notification_TooHigh.Visible == false)
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.BadBeeps);
                Notification_TooHigh.SetVisible(true);
                Notification_TooHigh.SetWindowAlpha(1.0f);
                NotificationTooHighWaitTimer = 1.0f;
                NotificationTooHighFadeTimer = 1.0f;
            }
        }

        /// <summary>
        /// Shows an out of range notification.
        /// </summary>
        internal void ShowOutOfRangeWarningNotification()
        {
            // Also ignored while the window shows "Lost Control!", so that message is not replaced
            // by the range warning before it clears.
            if (Notification_TooFar.Visible == false)
            {   
                UISystem.SoundSystem.PlaySound((int)Sounds.BadBeeps);
                // The caption is set on every showing because the same window may last have shown
                // the red lost-control text.
                Notification_TooFar.SetCaption("Going Out of Range", UIPictureWindow.CaptionTypes.Right, 4, Color.Orange);
                Notification_TooFar.SetVisible(true);
                Notification_TooFar.SetWindowAlpha(1.0f);
                NotificationRangeWaitTimer = 1.0f;
                NotificationRangeFadeTimer = 1.0f;
            }
        }

        /// <summary>
        /// Shows a lost control notification.
        /// </summary>
        internal void ShowLostControlNotification()
        {
            // Has no visibility check, so it always replaces a showing range warning, and its
            // 5-second hold keeps the message up longer.
            UISystem.SoundSystem.PlaySound((int)Sounds.BadBeeps);
            Notification_TooFar.SetCaption("Lost Control!", UIPictureWindow.CaptionTypes.Right, 4, Color.Red);
            Notification_TooFar.SetVisible(true);
            Notification_TooFar.SetWindowAlpha(1.0f);
            NotificationRangeWaitTimer = 5.0f;
            NotificationRangeFadeTimer = 1.0f;            
        }
        #endregion
    }
}
