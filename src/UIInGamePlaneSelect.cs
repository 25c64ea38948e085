/*
 * Runs the in-game plane picker: a row of plane buttons inside a grid frame, a highlight over the
 * chosen one, three stat bars and a "Finished" button. The constructor loads textures through its
 * own content manager and restores the choice from UISystem.TempWizardData.PlaneModel. Each Update
 * fades the screen, reads left/right input, animates button scale and then calls
 * UpdateButtonPositions to recolour the stats and lay out the row again. In trial mode only
 * Bonanza and Stuka can be confirmed. When the fade-out ends, the window pops itself, reports
 * ExitMessage through Callback and unloads its content.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace UILibrary
{
    public class UIInGamePlaneSelect : UIWindow
    {
        /// <summary>
        /// Static, so one manager is shared by every instance and each constructor replaces it; the
        /// fade-out unloads and disposes whichever manager is current at that moment.
        /// </summary>
        internal static Microsoft.Xna.Framework.Content.ContentManager Content;

        /// <summary>
        /// Handler must be non-null, because it is invoked before the constructor returns.
        /// </summary>
        public UIInGamePlaneSelect(UIMessageHandler Handler, PlayerIndex ActiveController, ContentManager cm)
        {
            Callback = Handler;
            Controller = ActiveController;
            // A separate manager built on the caller's service provider, so that Unload at the end
            // of the fade-out frees only the textures this screen loaded.
            Content = new ContentManager(cm.ServiceProvider);
            Content.RootDirectory = "Content\\UILibrary";

            PlaneModel = new UIGridFrameWindow();
            PlaneModel.CreateNoTitle(0, 432, 1280, 170, "MessageBoxes\\Grid");
            PlaneModel.SetVisible(true);

            Locked = new UIPictureWindow();
            // The overlay is a child of PlaneModel, so its coordinates are relative to that frame;
            // UpdateButtonPositions decides whether it is visible.
            Locked.SetUp(447, -72, "Wizard\\Step1\\Locked\\NoTrial");
            PlaneModel.AddChild(Locked);

            Stats = new UIPictureWindow();
            Stats.SetUp(847, 88, "Wizard\\Step1\\Stats");
            Stats_Speed = new UIPictureWindow();
            Stats_Speed.SetUp(178, 48, "Wizard\\Step1\\Red");
            Stats.AddChild(Stats_Speed);
            Stats_Stability = new UIPictureWindow();
            Stats_Stability.SetUp(178, 166, "Wizard\\Step1\\Yellow");
            Stats.AddChild(Stats_Stability);
            Stats_Steering = new UIPictureWindow();
            Stats_Steering.SetUp(178, 107, "Wizard\\Step1\\Green");
            Stats.AddChild(Stats_Steering);
            // The stat bars are children of Stats, so setting their pictures changes colours
            // without moving them; their alpha follows FadeTimer in Update.
            Stats.SetWindowAlpha(1f);

            // Create Button Textures, Positions, and State
            Options_PlaneModels i = Options_PlaneModels.A10;
            // Slot 0 starts at full size. If the restored selection is another slot, Update
            // shrinks slot 0 and grows the chosen one at one scale unit per second. Entries past
            // MaxPlaneModels are set but never read.
            ButtonScale_PlaneModel[0] = 1.0f;
            ButtonScale_PlaneModel[1] = 0.75f;
            ButtonScale_PlaneModel[2] = 0.75f;
            ButtonScale_PlaneModel[3] = 0.75f;
            ButtonScale_PlaneModel[4] = 0.75f;
            ButtonScale_PlaneModel[5] = 0.75f;
            ButtonScale_PlaneModel[6] = 0.75f;
            ButtonScale_PlaneModel[7] = 0.75f;
            ButtonScale_PlaneModel[8] = 0.75f;
            ButtonScale_PlaneModel[9] = 0.75f;
            ButtonScale_PlaneModel[10] = 0.75f;

            // The enum value i advances with Slot, so slot n shows the nth member of
            // Options_PlaneModels. The X positions given here are replaced by
            // UpdateButtonPositions before the first draw.
            for (int Slot = 0; Slot < MaxPlaneModels; Slot++)
            {
                Buttons_PlaneModel[Slot] = new UIPictureWindow();
                if (Guide.IsTrialMode && i != Options_PlaneModels.Bonanza && i != Options_PlaneModels.Stuka)
                    Buttons_PlaneModel[Slot].SetUp(225 + (160 * Slot), 120, Content.Load<Texture2D>("Wizard\\Step1\\Locked\\" + i.ToString()));
                else
                    Buttons_PlaneModel[Slot].SetUp(225 + (160 * Slot), 120, Content.Load<Texture2D>("Wizard\\Step1\\" + i.ToString()));
                
                // Setting the origin moves the pivot away from the top-left corner, so a button
                // scales about that point and SetPosition places that point.
                Buttons_PlaneModel[Slot].Origin = new Vector2(75, 75.5f);
                Buttons_PlaneModel[Slot].Scale = ButtonScale_PlaneModel[Slot];
                PlaneModel.AddChild(Buttons_PlaneModel[Slot]);

                i += 1;
            }

            SelectedPlaneModel = new UIPictureWindow();
            SelectedPlaneModel.SetUp(0, 120, Content.Load<Texture2D>("PauseMenu\\Selected"));
            SelectedPlaneModel.Origin = new Vector2(75, 75.5f);
            SelectedPlaneModel.Scale = 1f;
            PlaneModel.AddChild(SelectedPlaneModel);

            // Overwritten a few lines below by the stored wizard choice.
            SelectedPlaneModelButton = 0;

            PlaneModel.SetWindowAlpha(1f);
            // FadingIn starts the fade that raises the alpha of Next and Stats from zero in
            // Update; PlaneModel itself stays fully opaque.
            FadingIn = true;

            Next = new UIPictureWindow();
            Next.SetUp(1050, 615, Content.Load<Texture2D>("MessageBoxes\\Button32A"));
            Next.SetCaption("Finished", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
            Next.SetWindowAlpha(0f);

            // The stored choice is used both as an Options_PlaneModels value and as the slot
            // index, because the enum members are numbered in slot order.
            SelectedPlaneModelButton = UISystem.TempWizardData.PlaneModel;

            UpdateButtonPositions();

            // Listeners get the start message first, then the current model, so they can set up
            // before the first model change.
            Callback.Invoke(GUID, UIMessages.WizardPlaneSelectionStarted, 0, 0);
            Callback.Invoke(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
        }

        private UIGridFrameWindow PlaneModel = null;
        private UIPictureWindow SelectedPlaneModel = null;
        private UIPictureWindow Locked = null;

        private UIPictureWindow Next = null;
        private UIPictureWindow Stats = null;
        private UIPictureWindow Stats_Speed = null;
        private UIPictureWindow Stats_Steering = null;
        private UIPictureWindow Stats_Stability = null;

        /// <summary>
        /// Matches the eight members of Options_PlaneModels; only this many entries of the two
        /// arrays sized 11 are created and read.
        /// </summary>
        private int MaxPlaneModels = 8;
        private int SelectedPlaneModelButton = 0;
        /// <summary>
        /// Member order is the on-screen order, and each member's integer value is the slot index
        /// sent with WizardPlaneModelChanged.
        /// </summary>
        private enum Options_PlaneModels
        {
            A10,
            Bonanza,
            Stuka,

            Cessna,
            Cherokee,
            G17s,
            P51,
            F16
        };

        private UIPictureWindow[] Buttons_PlaneModel = new UIPictureWindow[11];
        private float[] ButtonScale_PlaneModel = new float[11];

        private PlayerIndex Controller = PlayerIndex.One; // Controller by wich this Screen is controll
        /// <summary>
        /// Stays None unless a confirm sets it; the fade-out always reports whatever value it holds
        /// then.
        /// </summary>
        private UIMessages ExitMessage = UIMessages.None;

        /// <summary>
        /// Called every frame from Update, so it recolours the stat bars, refreshes locked or
        /// normal textures and re-centres the row as the scales animate. Content.Load returns the
        /// cached texture after the first load of each name.
        /// </summary>
        private void UpdateButtonPositions()
        {
            // No default case: a value outside the enum leaves the bars with their previous
            // pictures.
            switch ((Options_PlaneModels)SelectedPlaneModelButton)
            {
                case Options_PlaneModels.A10:
                    {
                        Stats_Speed.SetPicture("Wizard\\Step1\\Yellow");
                        Stats_Steering.SetPicture("Wizard\\Step1\\Red");
                        Stats_Stability.SetPicture("Wizard\\Step1\\Green");
                        break;
                    }
                case Options_PlaneModels.Bonanza:
                    {
                        Stats_Speed.SetPicture("Wizard\\Step1\\Yellow");
                        Stats_Steering.SetPicture("Wizard\\Step1\\Red");
                        Stats_Stability.SetPicture("Wizard\\Step1\\Green");
                        break;
                    }
                case Options_PlaneModels.Cessna:
                    {
                        Stats_Speed.SetPicture("Wizard\\Step1\\Red");
                        Stats_Steering.SetPicture("Wizard\\Step1\\Red");
                        Stats_Stability.SetPicture("Wizard\\Step1\\Yellow");
                        break;
                    }
                case Options_PlaneModels.Cherokee:
                    {
                        Stats_Speed.SetPicture("Wizard\\Step1\\Red");
                        Stats_Steering.SetPicture("Wizard\\Step1\\Red");
                        Stats_Stability.SetPicture("Wizard\\Step1\\Green");
                        break;
                    }
                case Options_PlaneModels.F16:
                    {
                        Stats_Speed.SetPicture("Wizard\\Step1\\Green");
                        Stats_Steering.SetPicture("Wizard\\Step1\\Green");
                        Stats_Stability.SetPicture("Wizard\\Step1\\Red");
                        break;
                    }
                case Options_PlaneModels.G17s:
                    {
                        Stats_Speed.SetPicture("Wizard\\Step1\\Red");
                        Stats_Steering.SetPicture("Wizard\\Step1\\Green");
                        Stats_Stability.SetPicture("Wizard\\Step1\\Yellow");
                        break;
                    }
                case Options_PlaneModels.P51:
                    {
                        Stats_Speed.SetPicture("Wizard\\Step1\\Yellow");
                        Stats_Steering.SetPicture("Wizard\\Step1\\Green");
                        Stats_Stability.SetPicture("Wizard\\Step1\\Yellow");
                        break;
                    }
                case Options_PlaneModels.Stuka:
                    {
                        Stats_Speed.SetPicture("Wizard\\Step1\\Yellow");
                        Stats_Steering.SetPicture("Wizard\\Step1\\Yellow");
                        Stats_Stability.SetPicture("Wizard\\Step1\\Yellow");
                        break;
                    }
            }

            Locked.SetVisible(false);

            // The overlay is hidden first and shown again only for a trial-locked selection, so it
            // never stays on after moving to Bonanza or Stuka.
            if (Guide.IsTrialMode && SelectedPlaneModelButton != (int)Options_PlaneModels.Bonanza && SelectedPlaneModelButton != (int)Options_PlaneModels.Stuka)
                Locked.SetVisible(true);

            // Plane Models
            Options_PlaneModels i = Options_PlaneModels.A10;
            for (int Slot = 0; Slot < MaxPlaneModels; Slot++)
            {
                if (Guide.IsTrialMode && i != Options_PlaneModels.Bonanza && i != Options_PlaneModels.Stuka)
                    Buttons_PlaneModel[Slot].SetPicture(Content.Load<Texture2D>("Wizard\\Step1\\Locked\\" + i.ToString()));
                else
                    Buttons_PlaneModel[Slot].SetPicture(Content.Load<Texture2D>("Wizard\\Step1\\" + i.ToString()));

                i += 1;
            }

            // Each button's centre moves forward by half its scaled width (75 * scale), and the
            // next centre by another half width plus a 10 px gap. The first loop only measures,
            // and the second loop places the buttons.
            int ButtonX = 0;
            int Button1X = 0;
            int Button2X = 0;
            int CenterX = 0;
            int Offset = 0;

            ButtonX = 128;
            Button1X = ButtonX + (int)(75 * ButtonScale_PlaneModel[0]);

            Button2X = ButtonX;
            for (int Slot = 0; Slot < MaxPlaneModels; Slot++)
            {
                ButtonX = ButtonX + (int)(75 * ButtonScale_PlaneModel[Slot]);
                Buttons_PlaneModel[Slot].SetPosition(ButtonX, 85);

                if (Slot == SelectedPlaneModelButton)
                {
                    SelectedPlaneModel.SetPosition(ButtonX, 85);
                }

                Button2X = ButtonX;
                ButtonX = ButtonX + 10 + (int)(75 * ButtonScale_PlaneModel[Slot]);
            }

            // Worked example with slot 0 selected at rest (scales 1 and 0.75): Button1X = 203, and
            // the centres come out at 203, 344, 466, ... 1076, so Button2X = 1076, CenterX = 1280
            // - 1076 - 203 = 1 and Offset = 0.
            CenterX = 1280 - Button2X - Button1X;

            Offset = CenterX / 2;

            ButtonX = 128;
            for (int Slot = 0; Slot < MaxPlaneModels; Slot++)
            {
                ButtonX = ButtonX + (int)(75 * ButtonScale_PlaneModel[Slot]);
                // These final positions replace those from the first loop, so the row is drawn at
                // y 88.
                Buttons_PlaneModel[Slot].SetPosition(ButtonX + Offset, 88);

                if (Slot == SelectedPlaneModelButton)
                {
                    SelectedPlaneModel.SetPosition(ButtonX + Offset, 88);
                }

                ButtonX = ButtonX + 10 + (int)(75 * ButtonScale_PlaneModel[Slot]);
            }
        }

        /// <summary>
        /// An OK only starts the fade-out; Update then does the pop, the callback and the cleanup.
        /// </summary>
        public void QuitMessageBoxHandler(System.Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            if (Message == UIMessages.MB_OK)
            {
                FadingOut = true;
            }
        }
        public void DefaultMessageBoxHandler(System.Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
        }

        /// <summary>
        /// Always returns true. Fading at four units per second takes a quarter of a second for a
        /// full fade.
        /// </summary>
        public override bool Update(float TimePassed)
        {
            if (FadingIn)
            {
                FadeTimer = FadeTimer + (TimePassed * 4.0f);
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
            }
            if (FadingOut)
            {
                FadeTimer = FadeTimer - (TimePassed * 4.0f);
                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                    FadingOut = false;
                    // The window is popped before the callback, so a listener that pushes a new
                    // window puts it on top of the remaining stack. Content is unloaded only after
                    // that.
                    UISystem.Windows.Pop();

                    Callback.Invoke(GUID, ExitMessage, 0, 0);

                    try
                    {
                        //Clean Up
                        Content.Unload();
                        Content.Dispose();
                    }
                    catch { }

                    return true;
                }
            }
            Next.SetWindowAlpha(FadeTimer);
            Stats.SetWindowAlpha(FadeTimer);

            // Input and layout are frozen for the rest of the fade-out.
            if (FadingOut) return true;

            // The timer gives the thumbstick a 0.25 s repeat delay. D-pad presses ignore it,
            // because they are tested without the timer.
            if (ThumbstickTimer > 0f)
            {
                ThumbstickTimer = ThumbstickTimer - TimePassed;
                if (ThumbstickTimer < 0f)
                    ThumbstickTimer = 0f;
            }

            // Right moves one slot and wraps from the last slot to 0. In trial mode
            // WizardPlaneModelChanged is sent only when the new slot is Bonanza or Stuka, but
            // TempWizardData always records the new slot.
            if (UISystem.InputSystem.DPadRightPressed(Controller) || (ThumbstickTimer == 0f && UISystem.InputSystem.GetLeftStickXPosition(Controller) > 0.1f))
            {
                if (SelectedPlaneModelButton < (MaxPlaneModels - 1))
                {
                    SelectedPlaneModelButton++;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                    if (!Guide.IsTrialMode || SelectedPlaneModelButton == (int)Options_PlaneModels.Bonanza || SelectedPlaneModelButton == (int)Options_PlaneModels.Stuka)
                        Callback.Invoke(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
                }
                else
                {
                    SelectedPlaneModelButton = 0;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                    if (!Guide.IsTrialMode || SelectedPlaneModelButton == (int)Options_PlaneModels.Bonanza || SelectedPlaneModelButton == (int)Options_PlaneModels.Stuka)
                        Callback.Invoke(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
                }
                UISystem.TempWizardData.PlaneModel = SelectedPlaneModelButton;
            }

            // Left mirrors right and wraps from slot 0 to MaxPlaneModels - 1.
            if (UISystem.InputSystem.DPadLeftPressed(Controller) || (ThumbstickTimer == 0f && UISystem.InputSystem.GetLeftStickXPosition(Controller) < -0.1f))
            {
                if (SelectedPlaneModelButton > 0)
                {
                    SelectedPlaneModelButton--;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                    if (!Guide.IsTrialMode || SelectedPlaneModelButton == (int)Options_PlaneModels.Bonanza || SelectedPlaneModelButton == (int)Options_PlaneModels.Stuka)
                        Callback.Invoke(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
                }
                else
                {
                    SelectedPlaneModelButton = MaxPlaneModels - 1;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                    if (!Guide.IsTrialMode || SelectedPlaneModelButton == (int)Options_PlaneModels.Bonanza || SelectedPlaneModelButton == (int)Options_PlaneModels.Stuka)
                        Callback.Invoke(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
                }
                UISystem.TempWizardData.PlaneModel = SelectedPlaneModelButton;
            }

            // Scales change by TimePassed per second, so growing from 0.75 to 1 takes 0.25 s. Each
            // scale is clamped to the 0.75 to 1 range, and the highlight copies the scale of the
            // selected slot.
            for (int Slot = 0; Slot < MaxPlaneModels; Slot++)
            {
                if (Slot == SelectedPlaneModelButton)
                {
                    if (ButtonScale_PlaneModel[Slot] < 1)
                    {
                        ButtonScale_PlaneModel[Slot] = ButtonScale_PlaneModel[Slot] + TimePassed;
                        if (ButtonScale_PlaneModel[Slot] > 1)
                            ButtonScale_PlaneModel[Slot] = 1;
                    }
                }
                else
                {
                    if (ButtonScale_PlaneModel[Slot] > 0.75f)
                    {
                        ButtonScale_PlaneModel[Slot] = ButtonScale_PlaneModel[Slot] - TimePassed;
                        if (ButtonScale_PlaneModel[Slot] < 0.75f)
                            ButtonScale_PlaneModel[Slot] = 0.75f;
                    }
                }

                Buttons_PlaneModel[Slot].Scale = ButtonScale_PlaneModel[Slot];
                Buttons_PlaneModel[Slot].ScaleX = ButtonScale_PlaneModel[Slot];
                Buttons_PlaneModel[Slot].ScaleY = ButtonScale_PlaneModel[Slot];

                if (Slot == SelectedPlaneModelButton)
                {
                    SelectedPlaneModel.Scale = ButtonScale_PlaneModel[Slot];
                    SelectedPlaneModel.ScaleX = ButtonScale_PlaneModel[Slot];
                    SelectedPlaneModel.ScaleY = ButtonScale_PlaneModel[Slot];
                }
            }

            // A trial-locked plane only plays the error sound. Otherwise the fade-out starts from
            // full alpha and will report InGamePlaneSelectionFinished.
            if (UISystem.InputSystem.StartPressed(Controller) || UISystem.InputSystem.APressed(Controller))
            {
                if (Guide.IsTrialMode && SelectedPlaneModelButton != (int)Options_PlaneModels.Bonanza && SelectedPlaneModelButton != (int)Options_PlaneModels.Stuka)
                {
                    UISystem.SoundSystem.PlaySound((int)Sounds.BadBeeps);
                }
                else
                {
                    UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);

                    FadeTimer = 1f;
                    FadingOut = true;
                    ExitMessage = UIMessages.InGamePlaneSelectionFinished;
                }
            }

            // Runs every frame because the scales above change the button widths and so the
            // centring offset.
            UpdateButtonPositions();

            return true;
        }

        public override void Draw(float TimePassed)
        {
            // Immediate sorting draws in call order, so the frame and its children come first and
            // Next and Stats are drawn over them.
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            try
            {
                PlaneModel.Draw(UISystem.DrawBatch);

                Next.Draw(UISystem.DrawBatch);
                Stats.Draw(UISystem.DrawBatch);
            }
            catch { }

            UISystem.DrawBatch.End();
        }
    }
}
