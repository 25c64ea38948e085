/*
 * Queues award notices and plays each one as an animated banner: an icon fades in, a box grows out
 * from it to fit the text, the text fades in and out, then the box shrinks and the icon fades
 * away. ShowAward only appends to a static queue shared by every instance. Update takes the next
 * entry whenever the state machine is Done, builds its two text lines from the static AwardData
 * table, sizes the box, and then advances one or more phases per call. Draw renders whatever the
 * current phase needs from the positions, widths and alphas that Update sets. Award numbers index
 * both AwardData and AwardImages, which the constructor fills for numbers 1 to 12.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
    /// <summary>
    /// One table row per award, stored in AwardData at the award's number; Update reads Name,
    /// Required and Description2 to build the banner text.
    /// </summary>
    internal struct AwardDataStruct
    {
        public string Name;
        public string Description;
        /// <summary>
        /// Words appended after "Progress X of Y" in the progress line, e.g. "races won."; empty
        /// for single-step awards.
        /// </summary>
        public string Description2;
        /// <summary>
        /// Target count; an incoming Progress equal to this counts as achieving the award, and any
        /// other value shows a progress line.
        /// </summary>
        public int Required;
        public int Display;
    }

    /// <summary>
    /// Award numbers, as CreateAwardData numbers the table, for the awards that are granted by
    /// name.
    /// </summary>
    internal enum Awards_AwardNames
    {
        ChampionOfTheRaceTrack = 1,     // Speed Racer: win races
        BombDefuser = 2,                // Bomb Squad: win bomb drops
        ChampionBalloonPopper = 3,      // Sharp Shot: win balloon pops
        MiracleBreaker = 12             // Safty Marshal: top two without crashing
    }

    /// <summary>
    /// Phases of one banner. Update moves through them in declaration order from IconAppearing to
    /// Done, and Done doubles as the idle state in which the next queued award is taken.
    /// </summary>
    enum AwardState
    {
        None,
        IconAppearing,
        WaitingForGrow,
        Growing,
        Showing,
        FadingText,
        Shrinking,
        WaitingForDisappear,
        IconDisappearing,
        Done
    }

    public class UIAwardProgress : UIWindow
    {
        /// <summary>
        /// Indexed by award number; the constructor loads entries 1 to 12.
        /// </summary>
        public static Texture2D[] AwardImages = new Texture2D[21];
        /// <summary>
        /// Static, so awards queued through any instance share one first-in first-out queue.
        /// </summary>
        private static List<AwardItem> AwardQueue = new List<AwardItem>();
        /// <summary>
        /// Entries 1 to 12 are filled by CreateAwardData, matching the award numbers.
        /// </summary>
        internal static AwardDataStruct[] AwardData = new AwardDataStruct[13];

        /// <summary>
        /// The award being shown; set when Update dequeues it, and its Line1, Line2 and Got are
        /// filled at that point.
        /// </summary>
        private AwardItem CurrentAward;
        private Texture2D BoxLeft;
        private Texture2D BoxRight;
        private Texture2D BoxMiddle;
        private Texture2D BoxSquare;
        private bool DisplayingAward = false;
        /// <summary>
        /// Starts at Done so the first Update call can pick up a queued award.
        /// </summary>
        private AwardState State = AwardState.Done;
        /// <summary>
        /// Icon and box opacity from 0 to 1, mirrored into DrawColor.A.
        /// </summary>
        private float AlphaAmount = 0.0f;
        private float TextAlphaAmount = 0.0f;
        /// <summary>
        /// Left edge of the banner; Growing moves it left and Shrinking moves it back by the same
        /// number of steps, so it returns to 593 after each award.
        /// </summary>
        private Vector2 SquarePosition = new Vector2(593, 73);
        private Vector2 IconPosition = Vector2.Zero;
        private float WaitTimer = 0.0f;        // a length of time to wait between states
        private Color DrawTextColor = Color.White;
        /// <summary>
        /// Full width the box grows to: square plus right cap plus the longer text line.
        /// </summary>
        private int BoxWidth = 0;
        /// <summary>
        /// Animated width, from BoxSquare.Width up to BoxWidth and back down.
        /// </summary>
        private int CurrentWidth = 0;
        private Color DrawColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        private Vector2 MiddlePosition = Vector2.Zero;
        private Vector2 RightPosition = Vector2.Zero;
        /// <summary>
        /// Source rectangle for the middle texture; its height stays 100 from here, while Draw
        /// resets its width to the texture width.
        /// </summary>
        private Rectangle MiddleBoxSize = new Rectangle(0, 0, 10, 100);
        private Rectangle MiddleBoxPosition = new Rectangle(0, 0, 10, 100);
        private Vector2 Line1Position = Vector2.Zero;
        private Vector2 Line2Position = Vector2.Zero;
        private Vector2 WellPosition = Vector2.Zero;
        //--------------------------------------------------
        // Constructor
        //--------------------------------------------------
        public UIAwardProgress()
        {
            // Load award images
            for ( int i = 1; i <= 12; i++ )
            {
                // Loads Award1 to Award12 so that the image index matches the award number.
                AwardImages[i] = UISystem.Content.Load<Texture2D>( "Awards\\Award" + i.ToString() );
            }
            BoxLeft = UISystem.Content.Load<Texture2D>("Awards\\AwardBoxLeft");
            BoxMiddle = UISystem.Content.Load<Texture2D>("Awards\\AwardBoxMiddle");
            BoxRight = UISystem.Content.Load<Texture2D>("Awards\\AwardBoxRight");
            BoxSquare = UISystem.Content.Load<Texture2D>("Awards\\AwardSquare");

            // Rewrites the static table on every construction; the values are the same each time.
            CreateAwardData();
        }

        public override void Draw(float TimePassed)
        {
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Icon-only phases draw just the square backing and the icon, faded by DrawColor.
            if ((State == AwardState.IconAppearing) || (State == AwardState.WaitingForGrow) || (State == AwardState.WaitingForDisappear) || ( State == AwardState.IconDisappearing ))
            {
                UISystem.DrawBatch.Draw(BoxSquare, SquarePosition, DrawColor);
                WellPosition.X = IconPosition.X - 4.0f;
                WellPosition.Y = IconPosition.Y - 4.0f;
                UISystem.DrawBatch.Draw( AwardImages[CurrentAward.Number], IconPosition, DrawColor);
            }

            // Box phases draw three pieces: the left cap at SquarePosition, the middle texture
            // stretched over CurrentWidth minus both caps, then the right cap. With CurrentWidth
            // 300, a 40-wide left cap and a 20-wide right cap, the middle spans 240 from X+40 and
            // the right cap starts at X+280.
            if ((State == AwardState.Growing) || (State == AwardState.Showing) || (State == AwardState.FadingText) || (State == AwardState.Shrinking))
            {
                UISystem.DrawBatch.Draw(BoxLeft, SquarePosition, DrawColor);
                MiddlePosition.X = SquarePosition.X + BoxLeft.Width;
                MiddlePosition.Y = SquarePosition.Y;
                MiddleBoxSize.Width = BoxMiddle.Width;
                MiddleBoxPosition.X = (int)MiddlePosition.X;
                MiddleBoxPosition.Y = (int)MiddlePosition.Y;
                MiddleBoxPosition.Width = CurrentWidth - BoxLeft.Width - BoxRight.Width;
                MiddleBoxPosition.Height = BoxMiddle.Height;
                UISystem.DrawBatch.Draw(BoxMiddle, MiddleBoxPosition, MiddleBoxSize, DrawColor);
                RightPosition = SquarePosition;
                RightPosition.X += BoxLeft.Width + MiddleBoxPosition.Width;
                UISystem.DrawBatch.Draw(BoxRight, RightPosition, DrawColor);
                WellPosition.X = IconPosition.X - 4.0f;
                WellPosition.Y = IconPosition.Y - 4.0f;
                UISystem.DrawBatch.Draw( AwardImages[CurrentAward.Number], IconPosition, DrawColor);
                // Text is drawn only while showing or fading; DrawTextColor.A carries the fade.
                if ((State == AwardState.Showing) || (State == AwardState.FadingText))
                {
                    // Both lines start just past the square's width, 14 and 48 below the banner's
                    // top edge.
                    Line1Position = SquarePosition;
                    Line1Position.X += BoxSquare.Width;
                    Line1Position.Y += 14.0f;
                    Line2Position = SquarePosition;
                    Line2Position.X += BoxSquare.Width;
                    Line2Position.Y += 48;
                    // Uses font 2, the same font Update measures with GetTextLength to size the
                    // box, so the text fits inside it.
                    UISystem.DrawBatch.DrawString(UISystem.FontGlyphs[ 2 ], CurrentAward.Line1, Line1Position, DrawTextColor);
                    UISystem.DrawBatch.DrawString(UISystem.FontGlyphs[ 2 ], CurrentAward.Line2, Line2Position, DrawTextColor);
                }
            }
            UISystem.DrawBatch.End();
        }

        public override bool Update(float TimePassed)
        {
            int Line1 = 0;
            int Line2 = 0;

            // do we start
            if (State == AwardState.Done)
            {
                // anything to do?
                if (AwardQueue.Count > 0)
                {
                    // Takes the oldest queued award only once the previous banner has fully
                    // finished.
                    CurrentAward = AwardQueue[0];
                    AwardQueue.RemoveAt(0);
                    State = AwardState.IconAppearing;
                    AlphaAmount = 0;
                    // The icon sits 15 right and 18 down from the square's corner and moves with
                    // it during grow and shrink.
                    IconPosition.X = SquarePosition.X + 15;
                    IconPosition.Y = SquarePosition.Y + 18;
                    // Starts as the square plus the right cap; the longer text line is added
                    // below.
                    BoxWidth = BoxSquare.Width + BoxRight.Width;
                    CurrentWidth = BoxSquare.Width;

                    Line1 = 0;
                    Line2 = 0;
                    // Any Progress other than Required, including one above it, gives a progress
                    // line. For award 6 with Progress 40 the lines read "<player>: A-10 Bomber"
                    // and "Progress 40 of 100 targets hit."
                    if (CurrentAward.Progress != AwardData[CurrentAward.Number].Required)
                    {
                        CurrentAward.Line1 = CurrentAward.PlayerName + ": " + AwardData[CurrentAward.Number].Name;
                        CurrentAward.Line2 = "Progress " + CurrentAward.Progress.ToString() + " of " + AwardData[CurrentAward.Number].Required.ToString() + " " + AwardData[CurrentAward.Number].Description2;
                    }
                    else
                    {
                        CurrentAward.Line1 = CurrentAward.PlayerName + " Achieved the";
                        CurrentAward.Line2 = AwardData[CurrentAward.Number].Name + " Award!";
                        // Got makes the Growing phase play the AwardGot sound once the box reaches
                        // full width.
                        CurrentAward.Got = true;
                    }
                    Line1 = UISystem.GetTextLength(2, CurrentAward.Line1);
                    Line2 = UISystem.GetTextLength(2, CurrentAward.Line2);
                    // The box fits the longer of the two lines.
                    if (Line1 > Line2)
                    {
                        BoxWidth += Line1;
                    }
                    else
                    {
                        BoxWidth += Line2;
                    }

                    // Played at the start of every banner, whether it shows progress or an
                    // achievement.
                    UISystem.SoundSystem.PlaySound( (int)Sounds.AwardProgress );
                }
            }

            // Icon Appearing
            if (State == AwardState.IconAppearing)
            {
                // The phase checks are separate ifs, not else-ifs, so a phase that finishes falls
                // straight into the next one in the same call; a freshly dequeued award already
                // gains alpha here. The fade completes once TimePassed totals 0.5.
                AlphaAmount += TimePassed * 2.0f;
                DrawColor.A = (byte)(AlphaAmount * 255.0f);
                if (AlphaAmount >= 1.0f)
                {
                    State = AwardState.WaitingForGrow;
                    WaitTimer = 0.25f;
                    // AlphaAmount can overshoot 1, putting the byte cast above out of range, so
                    // the alpha is pinned to 255.
                    DrawColor.A = 255;
                }
            }

            // Box grows from Icon to length
            if (State == AwardState.WaitingForGrow)
            {
                // A 0.25 pause between the icon appearing and the box growing.
                WaitTimer -= TimePassed;
                if (WaitTimer <= 0)
                {
                    State = AwardState.Growing;
                    WaitTimer = 0;
                }
            }

            if (State == AwardState.Growing)
            {
                // Growth is per call, not scaled by TimePassed: 10 wider and 5 further left each
                // call, so the box widens 5 on each side. Going from 100 to 300 takes 20 calls and
                // moves the banner 100 left.
                CurrentWidth += 10;
                SquarePosition.X -= 5;
                IconPosition.X -= 5;
                // Clamping the width does not undo the last 5-unit shift, but shrinking needs the
                // same ceil(difference / 10) calls, so the position still returns exactly.
                if (CurrentWidth >= BoxWidth)
                {
                    CurrentWidth = BoxWidth;
                    State = AwardState.Showing;
                    if (CurrentAward.Got)
                        UISystem.SoundSystem.PlaySound( (int)Sounds.AwardGot );
                    // Text shows for a WaitTimer of 3.0 counted from full width, while the fade-in
                    // runs alongside it.
                    WaitTimer = 3.0f;
                    TextAlphaAmount = 0.0f;
                }
            }

            // display text, wait timer to stop showing, prevent from locking
            if (State == AwardState.Showing)
            {
                // The fade-in stops at full opacity, but the timer below counts down regardless,
                // so Showing always ends.
                if (TextAlphaAmount < 1.0f)
                {
                    TextAlphaAmount += TimePassed * 2;
                    DrawTextColor.A = (byte)(TextAlphaAmount * 255.0f);
                    if (TextAlphaAmount >= 1.0f)
                    {
                        DrawTextColor.A = 255;
                    }
                }
                WaitTimer -= TimePassed;
                if (WaitTimer <= 0.0f)
                {
                    WaitTimer = 0.0f;
                    State = AwardState.FadingText;
                }
            }

            if (State == AwardState.FadingText)
            {
                if (TextAlphaAmount > 0.0f)
                {
                    // Below 0 the byte cast is out of range, but Shrinking no longer draws text,
                    // so that value is never seen.
                    TextAlphaAmount -= TimePassed * 2;
                    DrawTextColor.A = (byte)(TextAlphaAmount * 255.0f);
                    if (TextAlphaAmount <= 0)
                    {
                        State = AwardState.Shrinking;
                    }
                }
            }

            // Box shrink, icon moves right
            if (State == AwardState.Shrinking)
            {
                // Mirror of Growing: 10 narrower and 5 right per call until it is back to the
                // square's width.
                CurrentWidth -= 10;
                SquarePosition.X += 5;
                IconPosition.X += 5;
                if (CurrentWidth <= BoxSquare.Width)
                {
                    CurrentWidth = BoxSquare.Width;
                    State = AwardState.WaitingForDisappear;
                    // A 0.25 pause before the icon fades.
                    WaitTimer = 0.25f;
                }
            }

            // waiting for icon to disappear
            if (State == AwardState.WaitingForDisappear)
            {
                WaitTimer -= TimePassed;
                if (WaitTimer <= 0)
                {
                    WaitTimer = 0;
                    State = AwardState.IconDisappearing;
                }
            }

            // fade icon
            if (State == AwardState.IconDisappearing)
            {
                // Once AlphaAmount reaches 0 the state is Done and nothing is drawn; the next
                // award resets AlphaAmount to 0 before fading in.
                AlphaAmount -= TimePassed * 2.0f;
                DrawColor.A = (byte)(AlphaAmount * 255.0f);
                if (AlphaAmount <= 0.0f)
                {
                    State = AwardState.Done;
                }
            }

            return false;
        }

        /// <summary>
        /// Only queues the award; its banner starts on a later Update once earlier awards finish.
        /// Which must be 1 to 12, since it indexes AwardData and AwardImages.
        /// </summary>
        public void ShowAward(int Which, string ForWho, int Progress)
        {
            AwardItem NewItem;

            NewItem = new AwardItem();
            NewItem.Number = Which;
            NewItem.PlayerName = ForWho;
            NewItem.Progress = Progress;
            AwardQueue.Add(NewItem);
        }

        /// <summary>
        /// Fills entries 1 to 12. The numbers match Awards_AwardNames where an award is named, and
        /// match the image index loaded in the constructor.
        /// </summary>
        private void CreateAwardData()
        {
            // initilaze all awards
            AwardData[1].Name = "Speed Racer";
            AwardData[1].Description = "Win 10 Races in Multiplayer. There must be at least two other players.";
            AwardData[1].Description2 = "races won.";
            AwardData[1].Required = 10;
            AwardData[1].Display = 1;

            // bomb squad
            AwardData[2].Name = "Bomb Squad";
            AwardData[2].Description = "Win 10 Bomb Drop runs in Multiplayer. There must be at least two other players.";
            AwardData[2].Description2 = "wins.";
            AwardData[2].Required = 10;
            AwardData[2].Display = 1;

            // pickup award
            AwardData[3].Name = "Sharp Shot";
            AwardData[3].Description = "Win 10 Balloon Pop competitions in Multiplayer. There must be at least two other players.";
            AwardData[3].Description2 = "wins.";
            AwardData[3].Required = 10;
            AwardData[3].Display = 1;

            // made all the other awards
            AwardData[4].Name = "Air Master Supreme";
            AwardData[4].Description = "Achieve all three competition awards. ( Speed Racer, Bomb Squad, and Sharp Shot )";
            AwardData[4].Description2 = "";
            AwardData[4].Required = 1;
            AwardData[4].Display = 1;

            // hit target in BD race
            AwardData[5].Name = "Good Shot!";
            AwardData[5].Description = "Hit one target with a bomb in Bomb Drop.";
            AwardData[5].Description2 = "";
            AwardData[5].Required = 1;
            AwardData[5].Display = 1;

            // 100 targets hit in Bomb Drop Mode
            AwardData[6].Name = "A-10 Bomber";
            AwardData[6].Description = "Hit 100 targets in Bomb Drop.";
            AwardData[6].Description2 = "targets hit.";
            AwardData[6].Required = 100;
            AwardData[6].Display = 10;
            
            // 100 targets hit in Balloon Pop Mode
            AwardData[7].Name = "Pop goes the Balloon";
            AwardData[7].Description = "Pop 100 balloons in Balloon Pop.";
            AwardData[7].Description2 = "balloons popped.";
            AwardData[7].Required = 100;
            AwardData[7].Display = 10;

            // Hit target in center in Bomb Drop
            AwardData[8].Name = "Bull's Eye!";
            AwardData[8].Description = "Hit a target in Bomb Drop in the center of the target.";
            AwardData[8].Description2 = "";
            AwardData[8].Required = 1;
            AwardData[8].Display = 1;

            // Landing award
            AwardData[9].Name = "Cleared for Landing";
            AwardData[9].Description = "Land on the runway in any game mode.";
            AwardData[9].Description2 = "";
            AwardData[9].Required = 1;
            AwardData[9].Display = 1;

            // Landing award
            AwardData[10].Name = "Happy Landings";
            AwardData[10].Description = "Land on the runway 10 times in any mode.";
            AwardData[10].Description2 = "";
            AwardData[10].Required = 10;
            AwardData[10].Display = 2;

            // Landing award
            AwardData[11].Name = "RC Landing";
            AwardData[11].Description = "Land on the runway in any mode while in Avatar view. Press Y to change views while flying.";
            AwardData[11].Description2 = "";
            AwardData[11].Required = 1;
            AwardData[11].Display = 1;

            // Safety first award
            AwardData[12].Name = "Safty Marshal";
            AwardData[12].Description = "Place in the top two in any mulitplayer competitive mode when there are at least three players without crashing once.";
            AwardData[12].Description2 = "";
            AwardData[12].Required = 1;
            AwardData[12].Display = 1;
        }
    }
}
