/*
 * Runs a wizard screen where the player picks a location from a top row of four icons and a map
 * from a bottom row of five, using the D-pad or left stick, then confirms or backs out. The
 * constructor loads textures through a private ContentManager, restores the last picks from
 * UISystem.TempWizardData and reports them through Callback. Each frame, Update handles input,
 * writes every change back to TempWizardData, animates icon scales and calls UpdateButtonPositions
 * to re-centre both rows. Confirming does one of three things, depending on the mode: it fades out
 * and steps the wizard on, or it sends a host request and waits for the static Command to report
 * the outcome, or it hands control back to the race-complete screen. A sign-in change closes the
 * screen and asks for the title screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace UILibrary
{
    /// <summary>
    /// Only Content and Command are static; all other state is per instance and is rebuilt by the
    /// constructor.
    /// </summary>
    public class UIWizardVenueSetup : UIWindow
    {
        /// <summary>
        /// Each constructor replaces this manager, so only the newest instance's manager is
        /// reachable. It is unloaded and disposed on the sign-in, host-success and fade-out exits.
        /// It is separate from cm, so unloading it releases only the assets loaded through it.
        /// </summary>
        internal static ContentManager Content;
        /// <summary>
        /// Top row for the location icons and their frame; Update dims it to 55% of FadeTimer
        /// whenever the map row is selected.
        /// </summary>
        UIGridFrameWindow LocationWindow = null;
        /// <summary>
        /// Bottom row for the map icons and the SelectedAirfield marker, dimmed the same way when
        /// the location row is selected.
        /// </summary>
        UIGridFrameWindow DifficultyWindow = null;
        /// <summary>
        /// Full-screen background, drawn first so everything else appears over it.
        /// </summary>
        UIPictureWindow LocationPicture = null;
        /// <summary>
        /// Frame kept over the selected location icon; UpdateButtonPositions moves it and Update
        /// scales it.
        /// </summary>
        UIPictureWindow SelectedLocationFrame = null;
        /// <summary>
        /// Back and Next are only drawn as hints; Update reads the controller buttons directly, not
        /// these windows.
        /// </summary>
        UIPictureWindow Back = null;
        UIPictureWindow Next = null;
        /// <summary>
        /// Set only by the cancel path; read when the fade-out ends to pick StepWizard(2) instead
        /// of moving forward.
        /// </summary>
        bool Canceled = false;
        /// <summary>
        /// Up/down handling casts these to int and adds or subtracts 1, so the values must stay 0
        /// and 1.
        /// </summary>
        enum SelectedRows
        {
            Location = 0,
            Difficulty = 1,
        }
        /// <summary>
        /// Only used as a counter that advances with each map button; the map textures are named
        /// from the loop index instead.
        /// </summary>
        enum Options_Difficulty
        {
            Map1 = 0,
            Map2 = 1,
            Map3 = 2,
            Map4 = 3,
            Map5 = 4,
        }
        SelectedRows SelectedRow = SelectedRows.Location;
        /// <summary>
        /// Number of location buttons actually built and laid out; must not exceed the 7 slots in
        /// the arrays below.
        /// </summary>
        int MaxLocations = 4;
        /// <summary>
        /// Number of map buttons; the same limit of 7 applies.
        /// </summary>
        int MaxDifficulty = 5;
        /// <summary>
        /// Index into the location row, kept in 0..MaxLocations-1 by the wrap logic in Update.
        /// </summary>
        int SelectedLocationNumber = 0;
        /// <summary>
        /// Index into the map row, kept in 0..MaxDifficulty-1 by the same wrap logic.
        /// </summary>
        int SelectedDifficultyNumber = 0;
        /// <summary>
        /// Seven slots are allocated, but every loop stops at MaxLocations or MaxDifficulty.
        /// </summary>
        UIPictureWindow[] Buttons_Location = new UIPictureWindow[7];
        UIPictureWindow[] Buttons_Difficulty = new UIPictureWindow[7];
        /// <summary>
        /// Per-button scale, animated between 0.75 for unselected and 1.0 for selected.
        /// </summary>
        float[] ButtonScale_Location = new float[7];
        float[] ButtonScale_Difficulty = new float[7];
        /// <summary>
        /// Only this pad's input is read by Update.
        /// </summary>
        PlayerIndex Controller = PlayerIndex.One;
        /// <summary>
        /// Sent through Callback when the window closes after the fade-out or a host success;
        /// cancel and single-player confirm set it to WizardVenueSelectionFinished.
        /// </summary>
        UIMessages ExitMessage = UIMessages.None;
        /// <summary>
        /// Marker kept over the selected map button, scaled to match it.
        /// </summary>
        UIPictureWindow SelectedAirfield = null;
        /// <summary>
        /// RaceEnd hides Back, ignores cancel and labels Next "Finished". On confirm it only clears
        /// UIRaceComplete.ChangeOptions rather than popping the window.
        /// </summary>
        public enum VenueSetupMode
        {
            SinglePlayer,
            HostPublicGame,
            HostPrivateGame,
            RaceEnd,

        }
        VenueSetupMode SetupMode = VenueSetupMode.SinglePlayer;
        /// <summary>
        /// Outcome of a host request, written from outside through the static Command.
        /// </summary>
        public enum VenueSetupCommands
        {
            None,
            HostSuccess,
            HostFail,
        }
        /// <summary>
        /// Because it is static, host code can report without a reference to the window; Update
        /// reads and resets it only while IsStartingHost is true.
        /// </summary>
        public static VenueSetupCommands Command = VenueSetupCommands.None;
        /// <summary>
        /// While true, Update does nothing but poll Command, so input and fades are frozen.
        /// </summary>
        public bool IsStartingHost = false;

        // CONSTRUCTOR
        public UIWizardVenueSetup(UIMessageHandler Handler, PlayerIndex ActiveController, ContentManager cm, VenueSetupMode Mode)
        {
            Callback = Handler;
            Controller = ActiveController;
            // Shares the service provider of cm, so it can load content while keeping its own
            // asset cache.
            Content = new ContentManager(cm.ServiceProvider);
            Content.RootDirectory = @"Content\UILibrary";
            SetupMode = Mode;

            LocationPicture = new UIPictureWindow();
            LocationPicture.SetUp(0, 0,
                Content.Load<Texture2D>(@"Wizard\Step2\Background"));

            // top picture window
            LocationWindow = new UIGridFrameWindow();
            // Full-width frame at y 244; child positions set later are relative to whatever this
            // frame uses as its origin.
            LocationWindow.CreateNoTitle(0, 244, 1280, 235, @"MessageBoxes\Grid");
            LocationWindow.SetVisible(true);
            // Icon names come from the Options_GameType value names, so button x shows FreeFlight
            // plus x. In trial mode the same name is loaded from the Locked folder.
            Options_GameType locationType = Options_GameType.FreeFlight;
            // Index 0 starts large. If the restored location is another index, Update's scale
            // animation shrinks it and grows the restored one over the first frames.
            ButtonScale_Location[0] = 1.0f;
            ButtonScale_Location[1] = 0.75f;
            ButtonScale_Location[2] = 0.75f;
            ButtonScale_Location[3] = 0.75f;
            ButtonScale_Location[4] = 0.75f;
            ButtonScale_Location[5] = 0.75f;
            ButtonScale_Location[6] = 0.75f;
            for (int x = 0; x < MaxLocations; x++)
            {
                Buttons_Location[x] = new UIPictureWindow();
                // The 225 + 160x positions are replaced by UpdateButtonPositions at the end of the
                // constructor.
                if (Guide.IsTrialMode)
                    Buttons_Location[x].SetUp(225 + (160 * x), 120,
                        Content.Load<Texture2D>(@"Wizard\Step2\Locked\" + locationType.ToString() + "Icon")
                        );
                else
                    Buttons_Location[x].SetUp(225 + (160 * x), 120,
                        Content.Load<Texture2D>(@"Wizard\Step2\" + locationType.ToString() + "Icon")
                        );
                // A centred origin matches UpdateButtonPositions, which computes each icon's
                // centre point.
                Buttons_Location[x].Origin = new Vector2(Buttons_Location[x].DisplayWidth / 2f,
                    Buttons_Location[x].DisplayHeight / 2f);
                Buttons_Location[x].Scale = ButtonScale_Location[x];
                LocationWindow.AddChild(Buttons_Location[x]);
                locationType += 1;
            }
            
            // Added after the buttons, so it is the last child of the top row.
            SelectedLocationFrame = new UIPictureWindow();
            SelectedLocationFrame.SetUp(0, 120,
                Content.Load<Texture2D>(@"TitleScreen\Selected"));
            SelectedLocationFrame.Origin = new Vector2(SelectedLocationFrame.DisplayWidth / 2f,
                SelectedLocationFrame.DisplayHeight / 2f);
            SelectedLocationFrame.Scale = 1.0f;
            LocationWindow.AddChild(SelectedLocationFrame);

            // Restores the last pick, so reopening the screen starts on the previous choice.
            SelectedLocationNumber = UISystem.TempWizardData.Location;

            // Starts invisible; Update raises the alpha with FadeTimer.
            LocationWindow.SetWindowAlpha(0.0f);

            // bottom picture window
            DifficultyWindow = new UIGridFrameWindow();
            // Bottom frame, 80 pixels high at y 533, spanning the full width.
            DifficultyWindow.CreateNoTitle(0, 533, 1280, 80, @"MessageBoxes\Grid");
            DifficultyWindow.SetVisible(true);
            Options_Difficulty difficultyType = Options_Difficulty.Map1;
            ButtonScale_Difficulty[0] = 1.0f;
            ButtonScale_Difficulty[1] = 0.75f;
            ButtonScale_Difficulty[2] = 0.75f;
            ButtonScale_Difficulty[3] = 0.75f;
            ButtonScale_Difficulty[4] = 0.75f;
            ButtonScale_Difficulty[5] = 0.75f;
            ButtonScale_Difficulty[6] = 0.75f;
            for (int x = 0; x < MaxDifficulty; x++)
            {
                // Starting x only; buttons past index 1 start at 0, and UpdateButtonPositions
                // overwrites all of them below.
                int locOffset = 0;
                if (x == 0)
                {
                    locOffset = 480;
                }
                if (x == 1)
                {
                    locOffset = 640;
                }
                if (x == 1)
                {
                    locOffset = 800;
                }
                
                Buttons_Difficulty[x] = new UIPictureWindow();
                // Map textures are named Map0 to Map4 by index, with Locked variants in trial
                // mode.
                if (Guide.IsTrialMode)
                    Buttons_Difficulty[x].SetUp(locOffset, 40,
                        Content.Load<Texture2D>(@"Wizard\Step2\Locked\Map" + x.ToString())
                        );
                else
                    Buttons_Difficulty[x].SetUp(locOffset, 40,
                        Content.Load<Texture2D>(@"Wizard\Step2\Map" + x.ToString())
                        );
                Buttons_Difficulty[x].Origin = new Vector2(Buttons_Difficulty[x].DisplayWidth / 2f,
                    Buttons_Difficulty[x].DisplayHeight / 2f);
                Buttons_Difficulty[x].Scale = ButtonScale_Difficulty[x];
                Buttons_Difficulty[x].ShowSecondImage = false;
                DifficultyWindow.AddChild(Buttons_Difficulty[x]);
                difficultyType += 1;
            }
            SelectedAirfield = new UIPictureWindow();
            SelectedAirfield.SetUp(0, 120,
                Content.Load<Texture2D>(@"Wizard\Step2\Selected"));
            // Fixed origin of (32, 32) rather than half the display size, matching the fixed 32
            // half-width used for the map row layout.
            SelectedAirfield.Origin = new Vector2(32.0f, 32.0f);
            SelectedAirfield.Scale = 1.0f;
            DifficultyWindow.AddChild(SelectedAirfield);
            SelectedDifficultyNumber = UISystem.TempWizardData.Difficulty;

            DifficultyWindow.SetWindowAlpha(0.0f);

            // Starts the fade-in that Update drives through FadeTimer.
            FadingIn = true;

            Back = new UIPictureWindow();
            Back.SetUp(128, 615,
                Content.Load<Texture2D>(@"MessageBoxes\ArrowButton32Back"));
            Back.SetCaption("Back to Select Game Mode", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
            // In RaceEnd mode there is no going back, and Update also ignores Back/B.
            if (Mode == VenueSetupMode.RaceEnd)
                Back.SetVisible(false);
            Next = new UIPictureWindow();
            Next.SetUp(1000, 615,
                Content.Load<Texture2D>(@"MessageBoxes\ArrowButton32Start"));
            // This caption is replaced right below, depending on the mode.
            Next.SetCaption("Next", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
            if (Mode == VenueSetupMode.RaceEnd)
                Next.SetCaption("Finished", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
            else
                Next.SetCaption("Start Game", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
            // Both hints fade in with the rows.
            Back.SetWindowAlpha(0.0f);
            Next.SetWindowAlpha(0.0f);

            SelectedRow = SelectedRows.Location;
            SelectedDifficultyNumber = UISystem.TempWizardData.Difficulty;
            SelectedLocationNumber = UISystem.TempWizardData.Location;

            // Gives every icon and marker its centred position before the first Draw.
            UpdateButtonPositions();

            // Started is sent first, then the current map and location, so a listener has both
            // choices before any input.
            Callback(GUID, UIMessages.WizardVenueSelectionStarted, 0, 0);

            Callback(GUID, UIMessages.WizardLocationLevelChanged, SelectedDifficultyNumber, 0);
            Callback(GUID, UIMessages.WizardLocationChanged, SelectedLocationNumber, 0);

            IsStartingHost = false;
            // Command is static and may still hold an outcome from an earlier instance, so it is
            // cleared here.
            Command = VenueSetupCommands.None;

        }

        /// <summary>
        /// Re-picks the icon textures and re-centres both rows from the current scales; it runs at
        /// the end of the constructor and of each full Update. ContentManager caches assets by
        /// name, so repeated loads return the already loaded textures. Re-picking lets a change in
        /// Guide.IsTrialMode swap locked and unlocked icons.
        /// </summary>
        private void UpdateButtonPositions()
        {

            Options_GameType locationType = Options_GameType.FreeFlight;
            for (int x = 0; x < MaxLocations; x++)
            {
                if (Guide.IsTrialMode)
                    Buttons_Location[x].SetPicture(
                            Content.Load<Texture2D>(@"Wizard\Step2\Locked\" + locationType.ToString() + "Icon")
                            );
                else
                    Buttons_Location[x].SetPicture(
                            Content.Load<Texture2D>(@"Wizard\Step2\" + locationType.ToString() + "Icon")
                            );
                locationType += 1;
            }
            Options_Difficulty difficultyType = Options_Difficulty.Map1;
            for (int x = 0; x < MaxDifficulty; x++)
            {
                if (Guide.IsTrialMode)
                    Buttons_Difficulty[x].SetPicture(
                            Content.Load<Texture2D>(@"Wizard\Step2\Locked\Map" + x.ToString())
                            );
                else
                    Buttons_Difficulty[x].SetPicture(
                            Content.Load<Texture2D>(@"Wizard\Step2\Map" + x.ToString())
                            );
                difficultyType += 1;
            }

            int Start = 0;
            int End = 0;
            int Previous = 0;
            int VLine = 0;

            // Buttons are packed left to right from x 128, each taking its scaled half-width on
            // both sides plus a 30-pixel gap. End is the centre of the first button.
            Start = 128;
            End = Start + (int)((Buttons_Location[0].DisplayWidth / 2f) * ButtonScale_Location[0]);
            Previous = Start;

            // The first pass only measures: Previous ends as the last button's centre, and the y
            // 85 positions are overwritten by the second pass.
            for (int x = 0; x < MaxLocations; x++)
            {
                Start += (int)((Buttons_Location[x].DisplayWidth / 2f) * ButtonScale_Location[x]);
                Buttons_Location[x].SetPosition(Start, 85);
                if (x == SelectedLocationNumber)
                {
                    SelectedLocationFrame.SetPosition(Start, 85);
                }
                Previous = Start;
                Start += 30 + (int)((Buttons_Location[x].DisplayWidth / 2f) * ButtonScale_Location[x]);
            }

            // Shift that moves the midpoint between the first and last centres to x 640. Example:
            // with half-widths 64, 48, 48 and 48, the centres are 192, 334, 460 and 586. VLine is
            // then (1280 - 586 - 192) / 2 = 251, and the midpoint 389 moves to 640.
            VLine = ((1280 - Previous - End) / 2);

            // The second pass repeats the same packing with the shift applied, which places the
            // icons and the frame at y 118.
            Start = 128;
            for (int x = 0; x < MaxLocations; x++)
            {
                Start += (int)((Buttons_Location[x].DisplayWidth / 2f) * ButtonScale_Location[x]);
                Buttons_Location[x].SetPosition(Start + VLine, 118);
                if (x == SelectedLocationNumber)
                {
                    SelectedLocationFrame.SetPosition(Start + VLine, 118);
                }
                Previous = Start;
                Start += 30 + (int)((Buttons_Location[x].DisplayWidth / 2f) * ButtonScale_Location[x]);
            }


            // The map row uses a fixed 32 as the unscaled half-width instead of DisplayWidth.
            Start = 128;
            End = Start + (int)((32) * ButtonScale_Difficulty[0]);
            Previous = Start;

            for (int x = 0; x < MaxDifficulty; x++)
            {
                Start += (int)((32) * ButtonScale_Difficulty[x]);
                Buttons_Difficulty[x].SetPosition(Start, 40);
                if (x == SelectedDifficultyNumber)
                {
                    SelectedAirfield.SetPosition(Start, 40);
                }
                Previous = Start;
                Start += 30 + (int)((32) * ButtonScale_Difficulty[x]);
            }

            // Example: with scales 1.0 and then 0.75 for four buttons, the centres are 160, 246,
            // 324, 402 and 480. VLine is (1280 - 480 - 160) / 2 = 320, which puts the midpoint 320
            // at 640.
            VLine = ((1280 - Previous - End) / 2);

            Start = 128;
            for (int x = 0; x < MaxDifficulty; x++)
            {
                Start += (int)((32) * ButtonScale_Difficulty[x]);
                Buttons_Difficulty[x].SetPosition(Start + VLine, 40);
                if (x == SelectedDifficultyNumber)
                {
                    SelectedAirfield.SetPosition(Start + VLine, 40);
                }
                Previous = Start;
                Start += 30 + (int)((32) * ButtonScale_Difficulty[x]);
            }
        }

        // called when this option windoow gets a messagebox closing message
        public void DefaultMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            
        }

        #region Update and Draw
                
        /// <summary>
        /// Per-frame logic, in this order: sign-in exit, host wait, fades, row alpha, stick timer,
        /// navigation, scale animation, cancel, confirm, layout. It returns false only on the
        /// sign-in exit; every other path returns true.
        /// </summary>
        public override bool Update(float TimePassed)
        {
            // A sign-in change leaves at once to the title screen. This check runs before the host
            // and fade handling, so it wins even while a host start is pending. In RaceEnd mode
            // the window is held by the race-complete screen, not by the window stack, and that
            // screen closes too, as its own Quit does. The content is released, as on the other
            // ways out.
            if (UISystem.SignInChanged == true)
            {
                // Any failure while releasing content is swallowed, so the exit still completes.
                try
                {
                    Content.Unload();
                    Content.Dispose();
                }
                catch
                {
                }
                if (SetupMode == VenueSetupMode.RaceEnd)
                {
                    UIRaceComplete.ChangeOptions = null;
                    UISystem.RaceComplete = null;
                }
                else UISystem.Windows.Pop();
                // The title request is sent after this window is removed or detached.
                Callback(GUID, UIMessages.ExitToTitleRequested, 0, 0);
                return false;
            }

            // Process Commands

            if (IsStartingHost == true)
            {
                // The host started: close the window, report ExitMessage, then release content.
                if (Command == VenueSetupCommands.HostSuccess)
                {
                    Command = VenueSetupCommands.None;
                    UISystem.Windows.Pop();
                    Callback(GUID, ExitMessage, 0, 0);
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

                // Clearing IsStartingHost lets input resume on the next frame with this window
                // still open under the message box. The message box handler makes no changes.
                if (Command == VenueSetupCommands.HostFail)
                {
                    Command = VenueSetupCommands.None;
                    IsStartingHost = false;
                    UIMessageBox mb = new UIMessageBox("Host Game:",
                        "An online session could not be started.", "", "Cancel", DefaultMessageBoxHandler);
                    UISystem.Windows.Push(mb);
                }

                // While waiting, the fades, input, animation and layout are all skipped.
                return true;
            }
            

            // Fades
            if (FadingIn == true)
            {
                // The factor of 4 makes a fade take 0.25 of a TimePassed unit. For example, at 0.1
                // per frame FadeTimer goes 0.4, 0.8, then clamps to 1.0.
                FadeTimer += TimePassed * 4.0f;
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
            }
            // Runs only after cancel or single-player confirm; once it reaches 0, the window
            // closes.
            if (FadingOut == true)
            {
                FadeTimer -= TimePassed * 4.0f;
                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                    FadingOut = false;

                    // exit this window
                    UISystem.Windows.Pop();
                    // The exit message is sent after the pop and before the wizard steps.
                    Callback(GUID, ExitMessage, 0, 0);

                    // show location type window
                    if (Canceled == true)
                    {
                        // Cancel returns to the wizard's step 2 screen.
                        UISystem.StepWizard(2);
                    }
                    else
                    {
                        // A non-cancelled fade-out only starts from the single-player confirm, so
                        // this is where the wizard moves on to step 4. If cancel and confirm fire
                        // in the same frame, Canceled stays true and the wizard steps back even
                        // though the choices were saved.
                        if (SetupMode == VenueSetupMode.SinglePlayer)
                        {
                            UISystem.StepWizard(4);
                        }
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
            // Do Fading in and out
            if (SelectedRow == SelectedRows.Difficulty)
            {
                // The selected row is drawn at full FadeTimer alpha and the other at 55%.
                LocationWindow.SetWindowAlpha(FadeTimer * 0.55f);
                DifficultyWindow.SetWindowAlpha(FadeTimer * 1.0f);
            }
            else
            {
                LocationWindow.SetWindowAlpha(FadeTimer * 1.0f);
                DifficultyWindow.SetWindowAlpha(FadeTimer * 0.55f);
            }
            Next.SetWindowAlpha(FadeTimer * 1.0f);
            Back.SetWindowAlpha(FadeTimer * 1.0f);

            // During the fade-out the alpha keeps updating, but input is ignored.
            if (FadingOut == true)
                return true;

            // Thumbstick timer
            if (ThumbstickTimer > 0.0f)
            {
                // Counts down to exactly 0, and the stick checks below require exactly 0.
                ThumbstickTimer -= TimePassed;
                if (ThumbstickTimer < 0.0f)
                    ThumbstickTimer = 0.0f;
            }

            // A D-pad press acts at once and ignores the timer. The stick acts only when the timer
            // is 0, with a dead zone of 0.1; negative Y is down in XNA. Holding the stick repeats
            // every 0.25.
            if (UISystem.InputSystem.DPadDownPressed(Controller) || (ThumbstickTimer == 0.0f && UISystem.InputSystem.GetLeftStickYPosition(Controller) < -0.1f))
            {
                // select down
                if ((int)SelectedRow < 1)
                {
                    // There are only two rows, so moving down and wrapping both just toggle the
                    // row.
                    SelectedRow = (SelectedRows)((int)SelectedRow + 1);
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                }
                else
                {
                    // wrap
                    SelectedRow = SelectedRows.Location;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                }
            }
            if (UISystem.InputSystem.DPadUpPressed(Controller) || (ThumbstickTimer == 0.0f && UISystem.InputSystem.GetLeftStickYPosition(Controller) > 0.1f))
            {
                // select up
                if ((int)SelectedRow > 0)
                {
                    // Moving up mirrors moving down; with two rows it also toggles.
                    SelectedRow = (SelectedRows)((int)SelectedRow - 1);
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                }
                else
                {
                    // wrap
                    SelectedRow = SelectedRows.Difficulty;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                    ThumbstickTimer = 0.25f;
                }
            }
            if (UISystem.InputSystem.DPadRightPressed(Controller) || (ThumbstickTimer == 0.0f && UISystem.InputSystem.GetLeftStickXPosition(Controller) > 0.1f))
            {
                // change an option to the right
                if (SelectedRow == SelectedRows.Difficulty)
                {
                    // Wraps at the end. For example, from map 4 with MaxDifficulty 5 the next
                    // index is 0.
                    if (SelectedDifficultyNumber < MaxDifficulty - 1)
                    {
                        SelectedDifficultyNumber++;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardLocationLevelChanged, SelectedDifficultyNumber, 0);
                    }
                    else
                    {
                        // wrap
                        SelectedDifficultyNumber = 0;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardLocationLevelChanged, SelectedDifficultyNumber, 0);
                    }
                    // Written at once, so the constructor restores this pick if the screen
                    // reopens.
                    UISystem.TempWizardData.Difficulty = SelectedDifficultyNumber;
                }
                // This is a separate if, but neither branch changes SelectedRow, so only one row
                // responds per press.
                if (SelectedRow == SelectedRows.Location)
                {
                    if (SelectedLocationNumber < MaxLocations - 1)
                    {
                        SelectedLocationNumber++;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardLocationChanged, SelectedLocationNumber, 0);
                    }
                    else
                    {
                        // wrap
                        SelectedLocationNumber = 0;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardLocationChanged, SelectedLocationNumber, 0);
                    }
                    UISystem.TempWizardData.Location = SelectedLocationNumber;
                }
            }
            if (UISystem.InputSystem.DPadLeftPressed(Controller) || (ThumbstickTimer == 0.0f && UISystem.InputSystem.GetLeftStickXPosition(Controller) < -0.1f))
            {
                // change an option to the left
                if (SelectedRow == SelectedRows.Difficulty)
                {
                    // Moving left from index 0 wraps to the last index, e.g. map 4.
                    if (SelectedDifficultyNumber > 0)
                    {
                        SelectedDifficultyNumber--;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardLocationLevelChanged, SelectedDifficultyNumber, 0);
                    }
                    else
                    {
                        // wrap
                        SelectedDifficultyNumber = MaxDifficulty - 1;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardLocationLevelChanged, SelectedDifficultyNumber, 0);
                    }
                    UISystem.TempWizardData.Difficulty = SelectedDifficultyNumber;
                }
                if (SelectedRow == SelectedRows.Location)
                {
                    if (SelectedLocationNumber > 0)
                    {
                        SelectedLocationNumber--;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardLocationChanged, SelectedLocationNumber, 0);
                    }
                    else
                    {
                        // wrap
                        SelectedLocationNumber = MaxLocations - 1;
                        UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                        ThumbstickTimer = 0.25f;
                        Callback(GUID, UIMessages.WizardLocationChanged, SelectedLocationNumber, 0);
                    }
                    // Like the right-hand path, the pick is saved on every change.
                    UISystem.TempWizardData.Location = SelectedLocationNumber;
                }
            }
            // update sizes of buttons
            for (int x = 0; x < MaxLocations; x++)
            {
                // The selected icon grows and the others shrink at 1.0 per TimePassed unit,
                // clamped to 0.75–1.0. For example, 0.75 reaches 1.0 after 0.25 units.
                if (x == SelectedLocationNumber)
                {
                    if (ButtonScale_Location[x] < 1.0f)
                    {
                        ButtonScale_Location[x] += TimePassed;
                        if (ButtonScale_Location[x] > 1.0f)
                            ButtonScale_Location[x] = 1.0f;
                    }
                }
                else
                {
                    if (ButtonScale_Location[x] > 0.75f)
                    {
                        ButtonScale_Location[x] -= TimePassed;
                        if (ButtonScale_Location[x] < 0.75f)
                            ButtonScale_Location[x] = 0.75f;
                    }
                }
                // Scale, ScaleX and ScaleY are kept equal.
                Buttons_Location[x].Scale = ButtonScale_Location[x];
                Buttons_Location[x].ScaleX = ButtonScale_Location[x];
                Buttons_Location[x].ScaleY = ButtonScale_Location[x];
                if (x == SelectedLocationNumber)
                {
                    // The frame stays 0.01 below the icon's scale; it only follows the selected
                    // icon.
                    SelectedLocationFrame.Scale = ButtonScale_Location[x] - 0.01f;
                    SelectedLocationFrame.ScaleX = ButtonScale_Location[x] - 0.01f;
                    SelectedLocationFrame.ScaleY = ButtonScale_Location[x] - 0.01f;
                }
            }
            for (int x = 0; x < MaxDifficulty; x++)
            {
                if (x == SelectedDifficultyNumber)
                {
                    if (ButtonScale_Difficulty[x] < 1.0f)
                    {
                        ButtonScale_Difficulty[x] += TimePassed;
                        if (ButtonScale_Difficulty[x] > 1.0f)
                            ButtonScale_Difficulty[x] = 1.0f;
                    }
                }
                else
                {
                    if (ButtonScale_Difficulty[x] > 0.75f)
                    {
                        ButtonScale_Difficulty[x] -= TimePassed;
                        if (ButtonScale_Difficulty[x] < 0.75f)
                            ButtonScale_Difficulty[x] = 0.75f;
                    }
                }
                Buttons_Difficulty[x].Scale = ButtonScale_Difficulty[x];
                Buttons_Difficulty[x].ScaleX = ButtonScale_Difficulty[x];
                Buttons_Difficulty[x].ScaleY = ButtonScale_Difficulty[x];
                if (x == SelectedDifficultyNumber)
                {
                    // The map marker uses exactly the button's scale.
                    SelectedAirfield.Scale = ButtonScale_Difficulty[x];
                    SelectedAirfield.ScaleX = ButtonScale_Difficulty[x];
                    SelectedAirfield.ScaleY = ButtonScale_Difficulty[x];
                }
            }

            // Back and B are ignored in RaceEnd mode.
            if (UISystem.InputSystem.BackPressed(Controller) || UISystem.InputSystem.BPressed(Controller))
            {
                // cancel out of this window
                if (SetupMode != VenueSetupMode.RaceEnd)
                {
                    UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                    // Forcing FadeTimer to 1 means the fade-out always lasts the full 0.25, even
                    // if the fade-in was still running.
                    FadeTimer = 1.0f;
                    FadingOut = true;
                    ExitMessage = UIMessages.WizardVenueSelectionFinished;
                    Canceled = true;
                }
            }

            // Start or A confirms the current pair of choices.
            if (UISystem.InputSystem.StartPressed(Controller) || UISystem.InputSystem.APressed(Controller))
            {
                if (Guide.IsTrialMode == true)
                {
                    // if player cant play the chosen mode/location, dont start match
                    bool doMB = false;
                    // Trial mode accepts only location indices 0 and 3. Picking 1, for example,
                    // plays the bad beeps, shows the message and returns before anything is saved.
                    if (SelectedLocationNumber != 0 && SelectedLocationNumber != 3)
                    {
                        doMB = true;
                    }
                    if (doMB == true)
                    {
                        UISystem.SoundSystem.PlaySound((int)Sounds.BadBeeps);
                        UIMessageBox mb = new UIMessageBox("Trial Mode", "You must select a mode and an airfield that is unlocked.", "", "Cancel", DefaultMessageBoxHandler);
                        UISystem.Windows.Push(mb);
                        return true;
                    }
                }

                // The picks are saved before the mode-specific exit, so every confirm path
                // persists them.
                UISystem.TempWizardData.Location = SelectedLocationNumber;
                UISystem.TempWizardData.Difficulty = SelectedDifficultyNumber;

                // The location index is stored as GameMode and the map index as GameMap.
                UISystem.CurrentPlayerData.GameMode = UISystem.TempWizardData.Location;
                UISystem.CurrentPlayerData.GameMap = UISystem.TempWizardData.Difficulty;
                UISystem.SavePlayerData();

                // Casts the index directly to Options_GameType.
                UISystem.LocationType = (Options_GameType)SelectedLocationNumber;

                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);

                // Hosting only sends the request and waits. UIWizardVenueSetup.Command is static,
                // so the host code reports the outcome by setting it, and that is read at the top
                // of Update. The wait starts before the request, so an outcome reported from
                // within the handler is kept.
                if (SetupMode == VenueSetupMode.HostPublicGame)
                {
                    IsStartingHost = true;
                    Command = VenueSetupCommands.None;
                    // Only the location index travels in Data1; the map pick is reachable through
                    // the TempWizardData and CurrentPlayerData fields written above.
                    Callback(GUID, UIMessages.StartHostPublic, SelectedLocationNumber, 0);
                    return true;
                }
                else if (SetupMode == VenueSetupMode.HostPrivateGame)
                {
                    IsStartingHost = true;
                    Command = VenueSetupCommands.None;
                    Callback(GUID, UIMessages.StartHostPrivate, SelectedLocationNumber, 0);
                    return true;
                }
                else if (SetupMode == VenueSetupMode.RaceEnd)
                {
                    // There is no fade and no pop here; clearing ChangeOptions returns control to
                    // the race-complete screen.
                    Command = VenueSetupCommands.None;
                    UIRaceComplete.ChangeOptions = null;
                    UISystem.InputSystem.ResetControllers();
                    return true;
                }
                else
                {
                    // Single-player starts the fade-out; the branch at its end then calls
                    // StepWizard(4).
                    FadeTimer = 1.0f;
                    FadingOut = true;
                    ExitMessage = UIMessages.WizardVenueSelectionFinished;
                }
            }

            // Runs every full frame, so the icon spacing follows the animated scales; the early
            // returns above freeze the layout.
            UpdateButtonPositions();

            return true;
        }
        
        /// <summary>
        /// Draws the background, both rows, then Next and Back, so later items appear over earlier
        /// ones.
        /// </summary>
        public override void Draw(float TimePassed)
        {
            // This is the XNA 3 SpriteBatch.Begin; SaveStateMode.SaveState restores the device
            // state at End.
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // Swallowing draw exceptions guarantees End is called after Begin, so the shared
            // DrawBatch is never left open.
            try
            {
                LocationPicture.Draw(UISystem.DrawBatch);
                LocationWindow.Draw(UISystem.DrawBatch);
                DifficultyWindow.Draw(UISystem.DrawBatch);
                Next.Draw(UISystem.DrawBatch);
                Back.Draw(UISystem.DrawBatch);
            }
            catch
            {
            }

            UISystem.DrawBatch.End();
        }
        #endregion
    }


}
