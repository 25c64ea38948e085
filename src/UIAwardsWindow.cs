/*
 * Shows a window of twelve award icons in two rows of six, with the name, description and progress
 * of the selected award, and lets the player mark a completed award as their favorite. The
 * constructor builds every widget as a child of one background picture and then calls
 * UpdateAwardData, which refreshes the text, the selection highlight and the favorite marker from
 * Selected. Update first runs a fade-in, then reads input, and pops the window once its fade-out
 * ends. Award tables are read at Selected + 1, so entries 1 to 12 belong to the icons.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
    public class UIAwardsWindow : UIWindow
    {
        private UITextLabel Name;
        private UITextBox Description;
        private UITextLabel Progress;
        private UIPictureWindow Selection;
        private UIPictureWindow Favorite;
        private UIPictureWindow FavoriteButton;

        private UIPictureWindow Background = null;
        /// <summary>
        /// Index of the highlighted icon, kept in 0 to 11; 0 to 5 is the top row and 6 to 11 the
        /// bottom row.
        /// </summary>
        private int Selected = 0;
        private UIPictureWindow[] Awards = new UIPictureWindow[12];
        private Color TextColor = new Color(231, 224, 206);

        public UIAwardsWindow(UIMessageHandler Handler)
        {
            Callback = Handler;
            Background = new UIPictureWindow();
            // Draw draws only Background, so every other widget must be added to it as a child to
            // appear.
            Background.SetUp(119, 61, "AwardsWindow\\Background");
            // The window starts fully transparent, and the fade-in in Update raises the alpha to
            // 1.
            Background.SetWindowAlpha(0);

            //Award Name
            Name = new UITextLabel();
            Name.SetUp(521, 232, UIAwardProgress.AwardData[Selected + 1].Name, 3, TextColor);
            Name.Centered = UITextLabel.Center.LeftRight;
            Background.AddChild(Name);
                        
            //Achievment progress
            Progress = new UITextLabel();
            // This text is replaced by UpdateAwardData at the end of the constructor.
            Progress.SetUp(259, 506, "1 of 100", 3, TextColor);
            Progress.Centered = UITextLabel.Center.LeftRight;
            Background.AddChild(Progress);

            //Description
            Description = new UITextBox();
            Description.Setup(90, 300, 0, 0, 820, UIAwardProgress.AwardData[Selected + 1].Description, 3, TextColor, 5, "");
            Background.AddChild(Description);

            //Brag button if complete on gamerscore
            FavoriteButton = new UIPictureWindow();
            FavoriteButton.SetUp(585, 521, "AwardsWindow\\BragButton");
            FavoriteButton.SetVisible(false);
            Background.AddChild(FavoriteButton);

            //Create award icons
            for (int C = 0; C < 12; C++)
            {
                Awards[C] = new UIPictureWindow();
                // Icons sit 159 pixels apart. For example, C = 8 is column 2 of the bottom row,
                // giving (85 + 2 * 159, 145) = (403, 145).
                if (C < 6) Awards[C].SetUp(85 + (C * 159), 50, UIAwardProgress.AwardImages[C + 1]);
                else Awards[C].SetUp(85 + ((C - 6) * 159), 145, UIAwardProgress.AwardImages[C + 1]);
                // The gray tint for unfinished awards is set only here, so it is not refreshed
                // while the window stays open.
                if (!UISystem.CurrentPlayerData.AwardsComplete[C + 1]) Awards[C].DrawColor = Color.Gray;
                Background.AddChild(Awards[C]);
            }

            //Favorite award marker
            Favorite = new UIPictureWindow();
            // It starts at the brag button's spot but hidden; UpdateAwardData moves it onto the
            // favorite icon.
            Favorite.SetUp(585, 521, "AwardsWindow\\AwardChecked");
            Favorite.SetVisible(false);
            Background.AddChild(Favorite);

            //Selection Highlight
            Selection = new UIPictureWindow();
            Selection.SetUp(85, 50, "AwardsWindow\\Selection2");            
            Background.AddChild(Selection);

            DimBefore = true;
            FadingIn = true;
            UISystem.InputSystem.ResetControllers();
            Background.SetWindowAlpha(0);

            // Fills the progress text and places the highlight and marker for Selected = 0.
            UpdateAwardData();

        }

        private void UpdateAwardData()
        {
            Name.SetText(UIAwardProgress.AwardData[Selected + 1].Name);
            // The description is rebuilt with the full Setup call, using the same arguments as the
            // constructor, rather than changing only its text.
            Description.Setup(90, 300, 0, 0, 820, UIAwardProgress.AwardData[Selected + 1].Description, 3, TextColor, 5, "");

            FavoriteButton.SetVisible(false);
            if (UISystem.CurrentPlayerData.AwardsComplete[Selected + 1])
            {
                Progress.SetText("Complete");

                //Allow bragging
                if (Selected + 1!= UISystem.CurrentPlayerData.FavoriteAward)
                    FavoriteButton.SetVisible(true);
            }
            else
            {
                // For example, this reads "Progress: 3 of 10" when the player has 3 and the award
                // requires 10.
                Progress.SetText("Progress: " + UISystem.CurrentPlayerData.AwardProgress[Selected + 1] + " of " + UIAwardProgress.AwardData[Selected + 1].Required.ToString());
                FavoriteButton.SetVisible(false);
            }

            // Uses the same grid as the icons. For example, Selected = 7 puts the highlight at (85
            // + 159, 145) = (244, 145).
            if (Selected < 6) Selection.SetPosition(85 + (Selected * 159), 50);
            else Selection.SetPosition(85 + ((Selected - 6) * 159), 145);

            
            // The marker is hidden first, so it stays hidden when FavoriteAward does not match any
            // award from 1 to 12. Otherwise it sits 11 pixels right of that icon.
            Favorite.SetVisible(false);
            for (int I = 0; I < 12; I++)
            {
                if (I + 1 == UISystem.CurrentPlayerData.FavoriteAward)
                {
                    if (I < 6) Favorite.SetPosition(85 + (I * 159) + 11, 50);
                    else Favorite.SetPosition(85 + ((I - 6) * 159) + 11, 145);
                    Favorite.SetVisible(true);
                }
            }



        }


        /// <summary>
        /// Returns false only after popping itself on a sign-in change, which also skips
        /// base.Update; every other path returns true.
        /// </summary>
        public override bool Update(float TimePassed)
        {
            //Check to see if someone changed the save games
            if (UISystem.SignInChanged)
            {
                UISystem.SignInChanged = false;
                UISystem.Windows.Pop();
                return false;
            }

            if (FadingIn)
            {
                // At 4 per second, a full fade takes a quarter of a second. Returning during a
                // fade means input is ignored until it ends.
                FadeTimer += TimePassed * 4.0f;
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
                Background.SetWindowAlpha(FadeTimer);
                return true;
            }

            if (FadingOut)
            {
                FadeTimer -= TimePassed * 4.0f;
                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                    FadingOut = false;

                    // The window removes itself only when the fade-out reaches zero.
                    UISystem.Windows.Pop();
                }
                Background.SetWindowAlpha(FadeTimer);
                return true;
            }

            // Any of these four buttons starts the fade-out. Input below is still read during this
            // frame, because there is no return here.
            if (UISystem.InputSystem.APressed(UISystem.ActiveController) || UISystem.InputSystem.BPressed(UISystem.ActiveController) || UISystem.InputSystem.StartPressed(UISystem.ActiveController) || UISystem.InputSystem.BackPressed(UISystem.ActiveController))
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                FadingOut = true;
            }            

            //Brag to Gamertag
            if (UISystem.InputSystem.YPressed(UISystem.ActiveController))
            {
                // Y changes the favorite only for a completed award, but the display is refreshed
                // either way.
                if (UISystem.CurrentPlayerData.AwardsComplete[Selected + 1])
                {
                    UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                    UISystem.CurrentPlayerData.FavoriteAward = Selected + 1;

                    // Tells the owner which award, from 1 to 12, is now the favorite.
                    Callback(GUID, UIMessages.FavoriteAwardChanged, Selected + 1, 0);
                }

                UpdateAwardData();
            }

            //Reducte the thumbstick Timer.            
            if (ThumbstickTimer > 0)
            {
                // The stick moves the selection only when this timer is zero, so holding it
                // repeats every 0.25 seconds. D-pad presses ignore the timer.
                ThumbstickTimer -= TimePassed;
                if (ThumbstickTimer < 0)
                {
                    ThumbstickTimer = 0;
                }
            }

            //Left Thumbstick or DPAD moving down
            if (UISystem.InputSystem.DPadDownPressed(UISystem.ActiveController) || (ThumbstickTimer == 0 && UISystem.InputSystem.GetLeftStickYPosition(UISystem.ActiveController) < -0.1f))
            {
                // With two rows, up and down both switch rows in the same column. For example, 2
                // becomes 8 and 8 becomes 2.
                if (Selected < 6) Selected += 6;
                else Selected -= 6;
                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                ThumbstickTimer = 0.25f;
                UpdateAwardData();
            }

            //Left Thumbstick or DPAD moving Up
            if (UISystem.InputSystem.DPadUpPressed(UISystem.ActiveController) || (ThumbstickTimer == 0 && UISystem.InputSystem.GetLeftStickYPosition(UISystem.ActiveController) > 0.1f))
            {
                if (Selected > 5) Selected -= 6;
                else Selected += 6;
                UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                ThumbstickTimer = 0.25f;
                UpdateAwardData();
            }

            //Left Thumbstick or DPAD moving Right
            if (UISystem.InputSystem.DPadRightPressed(UISystem.ActiveController) || (ThumbstickTimer == 0 && UISystem.InputSystem.GetLeftStickXPosition(UISystem.ActiveController) > 0.1f))
            {
                // Right steps through all twelve in order and wraps: 5 goes to 6, the start of the
                // bottom row, and 11 goes to 0.
                if (Selected < 11) 
                {
                    Selected++;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                }
                else
                {
                    Selected = 0;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                }
                UpdateAwardData();
            }

            //Left Thumbstick or DPAD moving Left
            if (UISystem.InputSystem.DPadLeftPressed(UISystem.ActiveController) || (ThumbstickTimer == 0 && UISystem.InputSystem.GetLeftStickXPosition(UISystem.ActiveController) < -0.1f))
            {
                // Left is the reverse of right: 0 wraps to 11.
                if (Selected > 0)
                {
                    Selected--;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                }
                else
                {
                    Selected = 11;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                }
                UpdateAwardData();
            }


            // Reached only when no fade is running.
            base.Update(TimePassed);
            return true;
        }

        public override void Draw(float TimePassed)
        {
            // Draw opens and closes its own sprite batch around the background tree.
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            Background.Draw(UISystem.DrawBatch);
            UISystem.DrawBatch.End();
        }
    }

}
