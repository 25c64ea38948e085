/*
 * Runs the plane-model step of a setup wizard: a row of eight plane buttons in a grid frame, a
 * stats panel of three colored bars, and Back and Next arrows. The constructor loads its pictures
 * through its own ContentManager, restores the stored choice from UISystem.TempWizardData and
 * reports it, with each saved player option, through Callback. Update fades the screen in, pushes
 * a flight-style dialog while no flight type is chosen, then handles input, eases button scales
 * and lays out the row. Leaving fades out, pops the window, sends ExitMessage and, except on the
 * way back to the title, steps the wizard to 2.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.IO.IsolatedStorage;

namespace UILibrary
{
    public class UIWizardPlaneSetUp : UIWindow
    {
        /// <summary>
        /// Values double as button indices and texture names: button i loads the picture named
        /// after the member whose value is i, and SelectedPlaneModelButton is cast to this type to
        /// pick the stat colors.
        /// </summary>
        private enum Options_PlaneModels
        {
            A10 = 0,
            Bonanza,
            Stuka,
            Cessna,
            Cherokee,
            G17s,
            P51,
            F16,
        }

        private enum SelectedRows
        {
            PlaneModel = 0,
            PlaneTexture,
        }

        /// <summary>
        /// Static, so all instances share one field; each constructor replaces it with a fresh
        /// manager, and both exit paths unload and dispose it.
        /// </summary>
        internal static ContentManager Content;
        UIGridFrameWindow PlaneModel = null;

        UIPictureWindow SelectedPlaneModel = null;

        UIPictureWindow Locked = null;
        UIPictureWindow Back = null;
        UIPictureWindow Next = null;

        UIPictureWindow Stats = null;
        UIPictureWindow Stats_Speed = null;
        UIPictureWindow Stats_Steering = null;
        UIPictureWindow Stats_Stability = null;

        SelectedRows SelectedRow = SelectedRows.PlaneModel;
        /// <summary>
        /// The arrays have 11 slots, but every loop stops at MaxPlaneModels, so only the first 8
        /// buttons are created, scaled and placed.
        /// </summary>
        int MaxPlaneModels = 8;
        int SelectedPlaneModelButton = 0;
        UIPictureWindow[] Buttons_PlaneModel = new UIPictureWindow[11];
        /// <summary>
        /// Per-button scale, eased between 0.75 for idle buttons and 1.0 for the selected one.
        /// </summary>
        float[] ButtonScale_PlaneModel = new float[11];

        PlayerIndex Controller = PlayerIndex.One;

        /// <summary>
        /// Chosen when a fade-out starts and sent once FadeTimer reaches zero; anything other than
        /// ExitToTitleRequested leads on to wizard step 2.
        /// </summary>
        UIMessages ExitMessage = UIMessages.None;


        public UIWizardPlaneSetUp(UIMessageHandler Handler, PlayerIndex ActiveController, ContentManager cm)
            : base()
        {
            Callback = Handler;

            // A separate manager over the caller's services, so unloading this screen's textures
            // leaves the caller's content loaded.
            Content = new ContentManager(cm.ServiceProvider);
            Content.RootDirectory = "Content\\UILibrary";

            // Only this controller's input is read, and it is handed on to the flight-style
            // dialog.
            Controller = ActiveController;

            PlaneModel = new UIGridFrameWindow();
            PlaneModel.CreateNoTitle(0, 432, 1280, 170, "MessageBoxes\\Grid");
            PlaneModel.SetVisible(true);

            // Locked is a child of PlaneModel, so it fades with the grid; UpdateButtonPositions
            // decides whether it shows.
            Locked = new UIPictureWindow();
            Locked.SetUp(447, -72, "Wizard\\Step1\\Locked\\NoTrial");
            PlaneModel.AddChild(Locked);

            // Stats, Back and Next are not children of PlaneModel, so Update sets their alpha next
            // to the grid's and Draw draws each one itself.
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

            // Stats starts fully transparent; from here its alpha follows FadeTimer.
            Stats.SetWindowAlpha(0.0f);

            Options_PlaneModels SelectedPlaneModelButtonType = Options_PlaneModels.A10;
            // Index 0 starts at full size and the rest at 0.75; if the restored choice is another
            // index, Update grows that button and shrinks button 0.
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
            // In trial mode, every model but Bonanza and Stuka takes its picture from the Locked
            // folder. The x of 225 + 160 * i is replaced as soon as UpdateButtonPositions runs at
            // the end of the constructor.
            for (int i = 0; i < MaxPlaneModels; i++)
            {
                Buttons_PlaneModel[i] = new UIPictureWindow();

                if (Guide.IsTrialMode && SelectedPlaneModelButtonType != Options_PlaneModels.Bonanza && SelectedPlaneModelButtonType != Options_PlaneModels.Stuka)
                    Buttons_PlaneModel[i].SetUp(225 + (160 * i), 120, Content.Load<Texture2D>("Wizard\\Step1\\Locked\\" + SelectedPlaneModelButtonType.ToString()));
                else
                    Buttons_PlaneModel[i].SetUp(225 + (160 * i), 120, Content.Load<Texture2D>("Wizard\\Step1\\" + SelectedPlaneModelButtonType.ToString()));
                // The layout treats the position as the button's center, with a half width of 75
                // times its scale, and this origin is the point placed there.
                Buttons_PlaneModel[i].Origin = new Vector2(75.0f, 75.5f);
                Buttons_PlaneModel[i].Scale = ButtonScale_PlaneModel[i];
                PlaneModel.AddChild(Buttons_PlaneModel[i]);
                SelectedPlaneModelButtonType = (Options_PlaneModels)((int)SelectedPlaneModelButtonType + 1);
            }

            SelectedPlaneModel = new UIPictureWindow();
            // The highlight shares the button origin, and the layout and Update move and scale it
            // to match the selected button.
            SelectedPlaneModel.SetUp(0, 120, Content.Load<Texture2D>("PauseMenu\\Selected")); SelectedPlaneModel.Origin = new Vector2(75.0f, 75.5f);
            SelectedPlaneModel.Scale = 1.0f;
            PlaneModel.AddChild(SelectedPlaneModel);
            SelectedPlaneModelButton = 0;

            // The grid starts transparent and FadingIn makes Update raise FadeTimer until it
            // reaches 1.
            PlaneModel.SetWindowAlpha(0.0f);
            FadingIn = true;

            Back = new UIPictureWindow();
            Back.SetUp(128, 615, Content.Load<Texture2D>("MessageBoxes\\ArrowButton32Back"));
            Back.SetCaption("Back to Title", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);

            Next = new UIPictureWindow();
            Next.SetUp(1050, 615, Content.Load<Texture2D>("MessageBoxes\\ArrowButton32Start"));
            Next.SetCaption("Next", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);

            Back.SetWindowAlpha(0.0f);
            Next.SetWindowAlpha(0.0f);
            SelectedRow = SelectedRows.PlaneModel;

            SelectedPlaneModelButton = UISystem.TempWizardData.PlaneModel;
            // A10 (index 0) is locked in the trial, so a stored choice of 0 is moved to Bonanza,
            // and TempWizardData follows so step 2 saves the plane the game is told about. Other
            // locked indices are not remapped here; they show the Locked overlay and cannot be
            // confirmed.
            if (Guide.IsTrialMode && SelectedPlaneModelButton == 0)
                SelectedPlaneModelButton = 1;
            UISystem.TempWizardData.PlaneModel = SelectedPlaneModelButton;
            UpdateButtonPositions();

            // Announces the step, then the restored model, so the handler knows the starting
            // choice before any input arrives.
            Callback(GUID, UIMessages.WizardPlaneSelectionStarted, 0, 0);
            Callback(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);

            // Each saved player option is replayed as an On or Off message so the handler starts
            // in step with the stored settings.
            if (UISystem.CurrentPlayerData.VibrateOn)
            {
                Callback(GUID, UIMessages.OptionsScreenVibrateOn, 0, 0);
            }
            else
            {
                Callback(GUID, UIMessages.OptionsScreenVibrateOff, 0, 0);
            }

            if (UISystem.CurrentPlayerData.SwapSticks)
                Callback(GUID, UIMessages.OptionsScreenSwapSticksOn, 0, 0);
            else
                Callback(GUID, UIMessages.OptionsScreenSwapSticksOff, 0, 0);

            if (UISystem.CurrentPlayerData.SwapY)
                Callback(GUID, UIMessages.OptionsScreenSwapRightYAxisOn, 0, 0);
            else
                Callback(GUID, UIMessages.OptionsScreenSwapRightYAxisOff, 0, 0);


            if (UISystem.CurrentPlayerData.SimpleChaseCamera)
                Callback(GUID, UIMessages.OptionsScreenPilotViewOn, 0, 0);
            else
                Callback(GUID, UIMessages.OptionsScreenPilotViewOff, 0, 0);

            if (UISystem.CurrentPlayerData.EasyFly)
                Callback(GUID, UIMessages.OptionsEasyFlightOn, 0, 0);
            else
                Callback(GUID, UIMessages.OptionsEasyFlightOff, 0, 0);


            if (UISystem.CurrentPlayerData.ShowBombView)
                Callback(GUID, UIMessages.OptionsBombViewOn, 0, 0);
            else
                Callback(GUID, UIMessages.OptionsBombViewOff, 0, 0);

            if (UISystem.CurrentPlayerData.FlapsDownOnStart)
                Callback(GUID, UIMessages.OptionsFlapsDownOnStartOn, 0, 0);
            else
                Callback(GUID, UIMessages.OptionsFlapsDownOnStartOff, 0, 0);

            // Sensitivity goes out as an int ten times larger, truncated by the cast: 0.5 becomes
            // 5.
            Callback(GUID, UIMessages.OptionsScreenSensitivityChanged, (int)(UISystem.CurrentPlayerData.Sensitivity * 10), 0);
        }

        private void UpdateButtonPositions()
        {
            // Sets the three stat bar colors for the selected model; an index outside the enum
            // matches no case and leaves the colors as they were.
            switch ((Options_PlaneModels)SelectedPlaneModelButton)
            {
                case Options_PlaneModels.A10:
                    Stats_Speed.SetPicture("Wizard\\Step1\\Yellow");
                    Stats_Steering.SetPicture("Wizard\\Step1\\Red");
                    Stats_Stability.SetPicture("Wizard\\Step1\\Green");
                    break;
                case Options_PlaneModels.Bonanza:
                    Stats_Speed.SetPicture("Wizard\\Step1\\Yellow");
                    Stats_Steering.SetPicture("Wizard\\Step1\\Red");
                    Stats_Stability.SetPicture("Wizard\\Step1\\Green");
                    break;
                case Options_PlaneModels.Cessna:
                    Stats_Speed.SetPicture("Wizard\\Step1\\Red");
                    Stats_Steering.SetPicture("Wizard\\Step1\\Red");
                    Stats_Stability.SetPicture("Wizard\\Step1\\Yellow");
                    break;
                case Options_PlaneModels.Cherokee:
                    Stats_Speed.SetPicture("Wizard\\Step1\\Red");
                    Stats_Steering.SetPicture("Wizard\\Step1\\Red");
                    Stats_Stability.SetPicture("Wizard\\Step1\\Green");
                    break;
                case Options_PlaneModels.F16:
                    Stats_Speed.SetPicture("Wizard\\Step1\\Green");
                    Stats_Steering.SetPicture("Wizard\\Step1\\Green");
                    Stats_Stability.SetPicture("Wizard\\Step1\\Red");
                    break;
                case Options_PlaneModels.G17s:
                    Stats_Speed.SetPicture("Wizard\\Step1\\Red");
                    Stats_Steering.SetPicture("Wizard\\Step1\\Green");
                    Stats_Stability.SetPicture("Wizard\\Step1\\Yellow");
                    break;
                case Options_PlaneModels.P51:
                    Stats_Speed.SetPicture("Wizard\\Step1\\Yellow");
                    Stats_Steering.SetPicture("Wizard\\Step1\\Green");
                    Stats_Stability.SetPicture("Wizard\\Step1\\Yellow");
                    break;
                case Options_PlaneModels.Stuka:
                    Stats_Speed.SetPicture("Wizard\\Step1\\Yellow");
                    Stats_Steering.SetPicture("Wizard\\Step1\\Yellow");
                    Stats_Stability.SetPicture("Wizard\\Step1\\Yellow");
                    break;
            }

            // Locked shows only in trial mode, and only while a model other than Bonanza or Stuka
            // is selected.
            Locked.SetVisible(false);
            if (Guide.IsTrialMode && SelectedPlaneModelButton != (int)Options_PlaneModels.Bonanza && SelectedPlaneModelButton != (int)Options_PlaneModels.Stuka)
                Locked.SetVisible(true);

            Options_PlaneModels SelectedPlaneModelButtonType = Options_PlaneModels.A10;
            // Button pictures are assigned again on every call, so a change in trial state shows
            // on the next Update.
            for (int i = 0; i < MaxPlaneModels; i++)
            {
                if (Guide.IsTrialMode && SelectedPlaneModelButtonType != Options_PlaneModels.Bonanza && SelectedPlaneModelButtonType != Options_PlaneModels.Stuka)
                    Buttons_PlaneModel[i].SetPicture(Content.Load<Texture2D>("Wizard\\Step1\\Locked\\" + SelectedPlaneModelButtonType.ToString()));
                else
                    Buttons_PlaneModel[i].SetPicture(Content.Load<Texture2D>("Wizard\\Step1\\" + SelectedPlaneModelButtonType.ToString()));
                SelectedPlaneModelButtonType = (Options_PlaneModels)((int)SelectedPlaneModelButtonType + 1);
            }

            // Two passes: the first measures where the last button's center falls (RightSide), and
            // the second shifts every button by Offset. With button 7 selected at 1.0 and the rest
            // at 0.75, half widths are 56 and 75, Width is 128 + 56 = 184, RightSide ends at 1057,
            // and Offset is (1280 - 1057 - 184) / 2 = 19.
            int FitPosition = 0;
            int Width = 0;
            int RightSide = 0;
            int Offset = 0;

            FitPosition = 128;
            Width = FitPosition + (int)(75.0f * ButtonScale_PlaneModel[0]);
            RightSide = FitPosition;
            // Each button advances FitPosition by its half width to reach its center and then by
            // 10 plus its half width to reach the next edge; these y 85 positions are only
            // provisional.
            for (int i = 0; i < MaxPlaneModels; i++)
            {
                FitPosition += (int)(75.0f * ButtonScale_PlaneModel[i]);
                Buttons_PlaneModel[i].SetPosition(FitPosition, 85);
                if (i == SelectedPlaneModelButton)
                {
                    SelectedPlaneModel.SetPosition(FitPosition, 85);
                }
                RightSide = FitPosition;
                FitPosition += 10 + (int)(75.0f * ButtonScale_PlaneModel[i]);
            }

            // Integer division drops a leftover odd pixel: with button 0 selected, RightSide 1076
            // and Width 203 give (1280 - 1076 - 203) / 2 = 0.
            Offset = (1280 - RightSide - Width) / 2;

            FitPosition = 128;
            // Final placement at y 88; the highlight is moved together with the selected button.
            for (int i = 0; i < MaxPlaneModels; i++)
            {
                FitPosition += (int)(75.0f * ButtonScale_PlaneModel[i]);
                Buttons_PlaneModel[i].SetPosition(FitPosition + Offset, 88);
                if (i == SelectedPlaneModelButton)
                {
                    SelectedPlaneModel.SetPosition(FitPosition + Offset, 88);
                }
                FitPosition += 10 + (int)(75.0f * ButtonScale_PlaneModel[i]);
            }

        }

        public void DefaultMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {

        }

        public override bool Update(float TimePassed)
        {
            UIFlightStyleSelect Dialog;

            // If the sign-in changes, the screen closes at once with no fade, releases its content
            // and reports a return to the title.
            if (UISystem.SignInChanged)
            {
                try
                {
                    Content.Unload();
                    Content.Dispose();
                }
                catch
                {
                }
                UISystem.Windows.Pop();
                Callback(GUID, UIMessages.ExitToTitleRequested, 0, 0);
                return false;
            }

            // FadeTimer rises at four times TimePassed, so the fade-in ends once TimePassed adds
            // up to 0.25; no input is read until then.
            if (FadingIn)
            {
                FadeTimer += (TimePassed * 4.0f);
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
                PlaneModel.SetWindowAlpha(FadeTimer);
                Next.SetWindowAlpha(FadeTimer);
                Back.SetWindowAlpha(FadeTimer);
                Stats.SetWindowAlpha(FadeTimer);

                return true;
            }

            // Until a flight type is chosen, the style dialog is pushed and the rest of this
            // Update is skipped.
            if (!UISystem.CurrentPlayerData.SelectedFlightType)
            {
                Dialog = new UIFlightStyleSelect(Callback, Controller, Content);
                UISystem.Windows.Push(Dialog);
                return true;
            }

            // When the fade-out reaches zero, the window pops itself and then sends ExitMessage;
            // only a confirmed model steps the wizard to 2, and the content is released last.
            if (FadingOut == true)
            {
                FadeTimer -= (TimePassed * 4.0f);
                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                    FadingOut = false;

                    UISystem.Windows.Pop();
                    Callback(GUID, ExitMessage, 0, 0);
                    if (ExitMessage != UIMessages.ExitToTitleRequested)
                    {
                        UISystem.StepWizard(2);
                    }

                    try
                    {
                        Content.Unload();
                        Content.Dispose();
                    }
                    catch
                    {

                    }

                    return true;
                }
            }

            // The grid is drawn at 55% of FadeTimer when a row other than the plane model is
            // selected.
            if (SelectedRow == SelectedRows.PlaneModel)
            {
                PlaneModel.SetWindowAlpha(FadeTimer);
            }
            else
            {
                PlaneModel.SetWindowAlpha(FadeTimer * 0.55f);
            }
            Next.SetWindowAlpha(FadeTimer);
            Back.SetWindowAlpha(FadeTimer);
            Stats.SetWindowAlpha(FadeTimer);

            // During a fade-out only the alphas above change; input, scaling and layout wait.
            if (FadingOut)
                return true;

            // Stick repeat delay: each move sets it to 0.25, and the stick is read again only once
            // the delay counts down to 0. D-pad presses ignore it.
            if (ThumbstickTimer > 0.0f)
            {
                ThumbstickTimer -= TimePassed;
                if (ThumbstickTimer < 0.0f)
                    ThumbstickTimer = 0.0f;
            }

            // Right wraps from the last model (7) to 0. Each change plays a blip, is reported, and
            // is written to TempWizardData so the stored choice follows the cursor.
            if (UISystem.InputSystem.DPadRightPressed(Controller) ||
                (ThumbstickTimer == 0.0f && UISystem.InputSystem.GetLeftStickXPosition(Controller) > 0.1f))
            {
                if (SelectedRow == SelectedRows.PlaneModel)
                {
                    if (SelectedPlaneModelButton < MaxPlaneModels - 1)
                    {
                        SelectedPlaneModelButton++;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
                    }
                    else
                    {
                        SelectedPlaneModelButton = 0;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
                    }

                    UISystem.TempWizardData.PlaneModel = SelectedPlaneModelButton;
                }
            }

            // Without parentheses this still groups as D-pad or (delay and stick), because &&
            // binds tighter than ||; left wraps from 0 to 7.
            if (UISystem.InputSystem.DPadLeftPressed(Controller) ||
                ThumbstickTimer == 0.0f && UISystem.InputSystem.GetLeftStickXPosition(Controller) < -0.1f)
            {
                if (SelectedRow == SelectedRows.PlaneModel)
                {
                    if (SelectedPlaneModelButton > 0)
                    {
                        SelectedPlaneModelButton--;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
                    }
                    else
                    {
                        SelectedPlaneModelButton = MaxPlaneModels - 1;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardPlaneModelChanged, SelectedPlaneModelButton, 0);
                    }

                    UISystem.TempWizardData.PlaneModel = SelectedPlaneModelButton;
                }
            }


            // The selected button grows, and every other button shrinks, by TimePassed per update,
            // clamped to 1.0 and 0.75, so the 0.25 change takes 0.25 of TimePassed; the highlight
            // copies the selected scale.
            for (int i = 0; i < MaxPlaneModels; i++)
            {
                if (i == SelectedPlaneModelButton)
                {
                    if (ButtonScale_PlaneModel[i] < 1.0f)
                    {
                        ButtonScale_PlaneModel[i] += TimePassed;
                        if (ButtonScale_PlaneModel[i] > 1.0f)
                            ButtonScale_PlaneModel[i] = 1.0f;
                    }
                }
                else
                {
                    if (ButtonScale_PlaneModel[i] > 0.75f)
                    {
                        ButtonScale_PlaneModel[i] -= TimePassed;
                        if (ButtonScale_PlaneModel[i] < 0.75f)
                            ButtonScale_PlaneModel[i] = 0.75f;
                    }
                }
                Buttons_PlaneModel[i].Scale = ButtonScale_PlaneModel[i];
                Buttons_PlaneModel[i].ScaleX = ButtonScale_PlaneModel[i];
                Buttons_PlaneModel[i].ScaleY = ButtonScale_PlaneModel[i];
                if (i == SelectedPlaneModelButton)
                {
                    SelectedPlaneModel.Scale = ButtonScale_PlaneModel[i];
                    SelectedPlaneModel.ScaleX = ButtonScale_PlaneModel[i];
                    SelectedPlaneModel.ScaleY = ButtonScale_PlaneModel[i];
                }
            }

            // Back or B starts the fade toward the title; if Start or A comes in the same frame on
            // an unlocked model, the check below overwrites ExitMessage with the finish message.
            if (UISystem.InputSystem.BackPressed(Controller) ||
                UISystem.InputSystem.BPressed(Controller))
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                FadeTimer = 1.0f;
                FadingOut = true;
                ExitMessage = UIMessages.ExitToTitleRequested;
            }

            if (UISystem.InputSystem.StartPressed(Controller) ||
                UISystem.InputSystem.APressed(Controller))
            {
                // In trial mode only Bonanza and Stuka can be confirmed; any other model plays an
                // error sound and the screen stays.
                if (Guide.IsTrialMode && SelectedPlaneModelButton != (int)Options_PlaneModels.Bonanza && SelectedPlaneModelButton != (int)Options_PlaneModels.Stuka)
                {
                    UISystem.SoundSystem.PlaySound((int)Sounds.BadBeeps);
                }
                else
                {
                    UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                    FadeTimer = 1.0f;
                    FadingOut = true;
                    ExitMessage = UIMessages.WizardPlaneSelectionFinished;
                }
            }

            // Layout runs every update because the scales that drive the spacing change as they
            // ease.
            UpdateButtonPositions();

            return true;
        }

        public override void Draw(float TimePassed)
        {
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // The try makes sure End is reached even if one of the draws throws, so the shared
            // batch is not left open.
            try
            {
                PlaneModel.Draw(UISystem.DrawBatch);

                Next.Draw(UISystem.DrawBatch);
                Back.Draw(UISystem.DrawBatch);

                Stats.Draw(UISystem.DrawBatch);
            }
            catch
            {

            }
            UISystem.DrawBatch.End();
        }
    }
}
