/*
 * Shows a leaderboard for one game mode, fifteen rows per page, read from UISystem.RankingData
 * indexed by RankModes. It opens on the page holding the gamertag signed in on its controller,
 * highlighted in yellow, and each bumper press switches mode and jumps back to that player's page.
 * The D-pad or left stick steps pages with a 15-update repeat delay. A, B, Start or Back fades the
 * window out and pops it from UISystem.Windows, while a sign-in change pops it at once.
 */
using System;
using System.Linq;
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
    public class UIRankingsWindow : UIWindow
    {
        #region Constructors

        internal UIRankingsWindow(UIMessageHandler Handler, PlayerIndex ControllerIndex,RankModes Mode)
        {
            Controller = ControllerIndex;
            RankMode = Mode;
            Callback = Handler;
            Background = new UIPictureWindow();
            Background.SetUp(223, 76, "Rankings\\Rankings");
            Background.SetWindowAlpha(0f);

            Title = new UIPictureWindow();
            // Title must exist before UpdateMode, which only calls SetUp on it.
            UpdateMode();
                
            Background.AddChild(Title);

            PageNumber = new UITextLabel();
            // TotalPages is still 0 here; DisplayPageWithPlayer at the end of the constructor
            // overwrites this text.
            PageNumber.SetUp(180, 503, "Page 1 of " + TotalPages, 4, Color.White);
            PageNumber.Centered = UITextLabel.Center.LeftRight;
            Background.AddChild(PageNumber);

            #region SetupTextLabels

            Color UIC = Color.White;
            // Fifteen rows, 24 pixels apart from y 124, so row 14 sits at 460; odd rows are gray.
            // LineColors keeps each row's base color so a yellow highlight is undone when the page
            // changes.
            for (int Loop = 0; Loop < 15; Loop++)
            {
                UIC = Color.White;
                if ((Loop % 2) == 1) UIC = Color.Gray;

                LineColors[Loop] = UIC;

                RankNumber[Loop] = new UITextLabel();
                RankNumber[Loop].SetUp(72, 124 + (Loop * 24), "#", 4, UIC);
                Background.AddChild(RankNumber[Loop]);
                RankName[Loop] = new UITextLabel();
                RankName[Loop].SetUp(184, 124 + (Loop * 24), "Name", 4, UIC);
                Background.AddChild(RankName[Loop]);
                RankScore[Loop] = new UITextLabel();
                RankScore[Loop].SetUp(546, 124 + (Loop * 24), "Score", 4, UIC);
                Background.AddChild(RankScore[Loop]);
            }

            #endregion

            DimBefore = true;
            FadingIn = true;
            CurrentPage = 1;
            // Opens on the player's page; the CurrentPage of 1 set just above is replaced there.
            DisplayPageWithPlayer();
            UISystem.InputSystem.ResetControllers();
        }

#endregion

        #region UpdateAndDraw

        public void UpdateMode()
        {
            // Each mode's title image has its own x position; MAX matches none and leaves Title as
            // it was.
            if (RankMode == RankModes.Race) Title.SetUp(295, 20, "Rankings\\Race");
            if (RankMode == RankModes.BombDrop) Title.SetUp(242, 20, "Rankings\\Bomb");
            if (RankMode == RankModes.BalloonPop) Title.SetUp(236, 20, "Rankings\\Balloon");
        }

        private void DisplayPageWithPlayer()
        {

            // Ceiling division: 31 entries give 2 full pages plus 1 for the remainder, 3 in all;
            // an empty board gives 0.
            TotalPages = UISystem.RankingData[(int)RankMode].Data.Count / 15;
            if ((UISystem.RankingData[(int)RankMode].Data.Count % 15) != 0) TotalPages++;

            int Location = 0;
            // Falls back to index 0, the first page, when nobody is signed in on this controller,
            // the lookup returns a negative index or the lookup throws.
            if (Gamer.SignedInGamers[Controller] == null)
            {
                Location = 0;
            }
            else
            {
                try
                {
                    Location = UISystem.RankingData[(int)RankMode].GetGamertagsIndex(Gamer.SignedInGamers[Controller].Gamertag);
                    if (Location < 0) Location = 0;
                }
                catch
                {
                    Location = 0;
                }
            }

            // Rounds down to the page start: index 37 gives 30, shown as page 3.
            int FirstOnpage = (Location / 15) * 15;

            Color PlayerColor = Color.White;

            string PlayersName = "";
            try
            {
                if (Gamer.SignedInGamers[Controller] != null) PlayersName = Gamer.SignedInGamers[Controller].Gamertag;
            }
            catch
            {
            }

            for (int Loop = 0; Loop < 15; Loop++)
            {
                PlayerColor = LineColors[Loop];
                // Rows past the end of the board are blanked; only filled rows have their colors
                // reset.
                if ((FirstOnpage + Loop) < UISystem.RankingData[(int)RankMode].Data.Count)
                {
                    if (PlayersName == UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].GamerTag) PlayerColor = Color.Yellow;
                    RankNumber[Loop].SetText(UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].Rank.ToString());
                    RankName[Loop].SetText(UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].GamerTag);
                    // Race scores keep one or two decimals (12 shows as 12.0, 12.5 as 12.5); other
                    // modes show whole numbers.
                    if (RankMode == RankModes.Race) RankScore[Loop].SetText(UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].Score.ToString("###0.0#"));
                    else RankScore[Loop].SetText(UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].Score.ToString("###0"));

                    RankNumber[Loop].NormalColor = PlayerColor;
                    RankName[Loop].NormalColor = PlayerColor;
                    RankScore[Loop].NormalColor = PlayerColor;
                }
                else
                {
                    RankNumber[Loop].SetText("");
                    RankName[Loop].SetText("");
                    RankScore[Loop].SetText("");
                }
            }

            // Recomputed from the page start so the label matches the rows shown.
            CurrentPage = (FirstOnpage / 15) + 1;
            PageNumber.SetText("Page " + CurrentPage + " of " + TotalPages);
        }

        /// <summary>
        /// Fills rows the same way for the page Update has already chosen, reusing TotalPages from
        /// the last DisplayPageWithPlayer; CurrentPage 3 starts at index 30.
        /// </summary>
        private void DisplayCurrentPage()
        {
            int FirstOnpage = (CurrentPage * 15) - 15;

            Color PlayerColor = Color.White;

            string PlayersName = "";
            try
            {
                if (Gamer.SignedInGamers[Controller] != null) PlayersName = Gamer.SignedInGamers[Controller].Gamertag;
            }
            catch
            {
            }

            for (int Loop = 0; Loop < 15; Loop++)
            {
                PlayerColor = LineColors[Loop];
                if ((FirstOnpage + Loop) < UISystem.RankingData[(int)RankMode].Data.Count)
                {
                    if (PlayersName == UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].GamerTag) PlayerColor = Color.Yellow;
                    RankNumber[Loop].SetText(UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].Rank.ToString());
                    RankName[Loop].SetText(UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].GamerTag);
                    if (RankMode == RankModes.Race) RankScore[Loop].SetText(UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].Score.ToString("###0.0#"));
                    else RankScore[Loop].SetText(UISystem.RankingData[(int)RankMode].Data[FirstOnpage + Loop].Score.ToString("###0"));

                    RankNumber[Loop].NormalColor = PlayerColor;
                    RankName[Loop].NormalColor = PlayerColor;
                    RankScore[Loop].NormalColor = PlayerColor;
                }
                else
                {
                    RankNumber[Loop].SetText("");
                    RankName[Loop].SetText("");
                    RankScore[Loop].SetText("");
                }
            }

            CurrentPage = (FirstOnpage / 15) + 1;
            PageNumber.SetText("Page " + CurrentPage + " of " + TotalPages);
        }

        public override bool Update(float TimePassed)
        {
            // A sign-in change closes the window at once, without a fade, and clears the flag.
            if (UISystem.SignInChanged)
            {
                UISystem.SignInChanged = false;
                UISystem.Windows.Pop();
                return false;
            }

            // Input below is still read while the fade-in runs.
            if (FadingIn)
            {
                FadeTimer += TimePassed * 4f;
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
                Background.SetWindowAlpha(FadeTimer);
            }

            // No input is read during fade-out; once alpha reaches 0 the window pops itself.
            if (FadingOut)
            {
                FadeTimer -= TimePassed * 4f;
                if (FadeTimer <= 0f)
                {
                    FadeTimer = 0f;
                    FadingOut = false;
                    UISystem.Windows.Pop();
                }
                Background.SetWindowAlpha(FadeTimer);
                return true;
            }

            // Any of A, B, Start or Back closes the screen. A also redisplays the player's page
            // further down in the same update. FadeTimer 1 also ends a fade-in still running, as
            // the pause menu closes.
            if ((UISystem.InputSystem.APressed(Controller)) || (UISystem.InputSystem.BPressed(Controller)) || (UISystem.InputSystem.StartPressed(Controller)) || (UISystem.InputSystem.BackPressed(Controller)))
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                FadeTimer = 1.0f;
                FadingOut = true;
            }

            if (UISystem.InputSystem.LeftBumperPressed(Controller))
            {
                // Relies on the enum order: left steps back and wraps from Race to BombDrop, right
                // steps forward and wraps to Race, so MAX is never selected. Each switch reloads
                // the title and jumps to the player's page.
                if (RankMode != RankModes.Race) RankMode--;
                else RankMode = RankModes.BombDrop;

                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                UpdateMode();
                DisplayPageWithPlayer();
            }

            if (UISystem.InputSystem.RightBumperPressed(Controller))
            {
                if (RankMode != RankModes.BombDrop) RankMode++;
                else RankMode = RankModes.Race;

                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                UpdateMode();
                DisplayPageWithPlayer();
            }

            if (UISystem.InputSystem.APressed(Controller))
            {
                DisplayPageWithPlayer();
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
            }

            // Counts update calls, not time: after a page step 15 more updates pass before
            // another, so a held direction pages at a steady rate.
            SelectionTimer--;
            if (SelectionTimer < 0) SelectionTimer = 0;
            if (SelectionTimer == 0)
            {
                // Down and right advance, up and left go back; any nonzero stick reading counts,
                // and paging stops at the first and last page.
                if (UISystem.InputSystem.IsDPadDownPressed(Controller) || (UISystem.InputSystem.GetLeftStickYPosition(Controller) < 0f))
                {
                    if (CurrentPage < TotalPages)
                    {
                        CurrentPage++;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        SelectionTimer = 15;
                        DisplayCurrentPage();
                    }
                }

                if (UISystem.InputSystem.IsDPadUpPressed(Controller) || (UISystem.InputSystem.GetLeftStickYPosition(Controller) > 0f))
                {
                    if (CurrentPage > 1)
                    {
                        CurrentPage--;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        SelectionTimer = 15;
                        DisplayCurrentPage();
                    }
                }

                if (UISystem.InputSystem.IsDPadLeftPressed(Controller) || (UISystem.InputSystem.GetLeftStickXPosition(Controller) < 0f))
                {
                    if (CurrentPage > 1)
                    {
                        CurrentPage--;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        SelectionTimer = 15;
                        DisplayCurrentPage();
                    }
                }

                if (UISystem.InputSystem.IsDPadRightPressed(Controller) || (UISystem.InputSystem.GetLeftStickXPosition(Controller) > 0f))
                {
                    if (CurrentPage < TotalPages)
                    {
                        CurrentPage++;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        SelectionTimer = 15;
                        DisplayCurrentPage();
                    }
                }
            }
            return true;
        }

        public override void Draw(float TimePassed)
        {
            // Title, page label and rows are children of Background and are not drawn separately
            // here.
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            Background.Draw(UISystem.DrawBatch);
            UISystem.DrawBatch.End();
        }

        #endregion

        #region Variables

        private UIPictureWindow Background = null;

        private UIPictureWindow Title = null;

        PlayerIndex Controller = PlayerIndex.One;	// Which controller is pressing the buttons

        UITextLabel PageNumber = null;                // Page 1 of 1 text

        private UITextLabel[] RankNumber = new UITextLabel[15];
        private UITextLabel[] RankName = new UITextLabel[15];
        private UITextLabel[] RankScore = new UITextLabel[15];

        private Color[] LineColors = new Color[15];

        RankModes RankMode = RankModes.Race;

        /// <summary>
        /// Values index UISystem.RankingData and set the bumper cycling order, so reordering them
        /// changes both.
        /// </summary>
        internal enum RankModes
        {
            Race,
            BalloonPop,
            BombDrop,
            MAX
        }

        /// <summary>
        /// Recomputed only by DisplayPageWithPlayer: mode changes refresh it, paging reuses it.
        /// </summary>
        int TotalPages = 0;
        int CurrentPage = 0;
        /// <summary>
        /// Paging repeat delay, counted in update calls.
        /// </summary>
        int SelectionTimer = 0;

        #endregion
    }
}
