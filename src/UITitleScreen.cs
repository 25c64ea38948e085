/*
 * Runs the title menu: six picture buttons in Options order sit on a grid strip, the screen fades
 * in, and any controller moves a wrapping selection whose button grows to full size. A or Start
 * acts on the choice; Options, Awards and Start first check sign-in and a storage device, chaining
 * a message box, UISignIn, a sign-in handler, UIGetStorageDevice and a device handler before the
 * target window opens or the fade-out begins. The fade-out ends by unloading this screen's
 * content, popping it and sending StartGameRequested. In trial mode Ranks, Back and Exit lead to
 * the marketplace.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;

namespace UILibrary
{
    public class UITitleScreen : UIWindow
    {
        /// <summary>
        /// Static, so every title screen shares it; it is a separate manager built on the caller's
        /// services, so Unload in QuitMessageBoxHandler and at the end of the fade-out releases
        /// only the assets loaded through it.
        /// </summary>
        internal static ContentManager Content;
        private UIGridFrameWindow Background = null;
        private UIPictureWindow Picture = null;
        private UIPictureWindow Selected = null;
        private UIPictureWindow Title = null;

        /// <summary>
        /// Index 0 to 5 into Buttons, in the order of the Options enum; Update wraps it at both
        /// ends.
        /// </summary>
        private int SelectedButton = 0;
        private UIPictureWindow[] Buttons = new UIPictureWindow[6];
        /// <summary>
        /// Per-button scale, animated between 0.75 and 1.0 in Update; it sets both the drawn size
        /// and the spacing computed in UpdateButtonPositions.
        /// </summary>
        private float[] ButtonScale = new float[6];

        public UITitleScreen(UIMessageHandler Handler, ContentManager cm)
        {
            Callback = Handler;

            Content = new ContentManager(cm.ServiceProvider);
            Content.RootDirectory = "Content\\UILibrary";

            Title = new UIPictureWindow();
            Title.SetUp(0, 0, Content.Load<Texture2D>("TitleScreen\\Title"));

            Background = new UIGridFrameWindow();
            // A 1280 by 240 strip at y 400; the buttons and the highlight are added as its
            // children, and Draw calls no button directly, so they appear only through Background.
            Background.CreateNoTitle(0, 400, 1280, 240, "MessageBoxes\\Grid");
            Background.SetVisible(true);

            Picture = new UIPictureWindow();
            Picture.SetUp(0, 0, Content.Load<Texture2D>("TitleScreen\\Bkg"));

            // B walks the Options enum in step with i and its name picks the texture, so enum
            // order, button index and file name stay aligned.
            Options B = Options.Start;
            // Button 0 (Start) begins selected at full size, the rest at the resting scale of
            // 0.75.
            ButtonScale[0] = 1.0f;
            ButtonScale[1] = .75f;
            ButtonScale[2] = .75f;
            ButtonScale[3] = .75f;
            ButtonScale[4] = .75f;
            ButtonScale[5] = .75f;

            for (int i = 0; i < 6; i++)
            {
                Buttons[i] = new UIPictureWindow();
                // The x values 225 + 160 * i are only a start, replaced by UpdateButtonPositions
                // below; the y of 720 / 6 is 120.
                Buttons[i].SetUp(225 + (160 * i), (720 / 6), Content.Load<Texture2D>("TitleScreen\\Big\\" + B.ToString()));
                // The origin uses the same 106 that UpdateButtonPositions treats as a half-width,
                // so each position set there is the button's centre for layout.
                Buttons[i].Origin = new Vector2(106.0f, 106.5f);
                Buttons[i].Scale = ButtonScale[i];
                Background.AddChild(Buttons[i]);
                B++;
            }

            // Trial mode shows the Unlock picture on button 2 (Ranks); UpdateButtonPositions puts
            // the Ranks picture back on any call made outside trial mode.
            if(Guide.IsTrialMode == true)
            {
                Buttons[2].SetPicture(Content.Load<Texture2D>("TitleScreen\\Big\\Unlock"));
                UISystem.ErrorMessage = "In Trial Mode";
            }
            
            // The highlight takes the selected button's position and scale each frame, so it
            // follows both the selection and the grow animation.
            Selected = new UIPictureWindow();
            Selected.SetUp(0, 720/6, Content.Load<Texture2D>("TitleScreen\\Selected"));
            Selected.Origin = new Vector2(106, 106.5f);
            Selected.Scale = 1;
            Background.AddChild(Selected);

            UpdateButtonPositions();
            SelectedButton = 0;
            // Everything starts transparent; FadingIn makes Update raise the alpha to 1.
            Background.SetWindowAlpha(0.0f);
            Title.SetWindowAlpha(0.0f);
            Picture.SetWindowAlpha(0.0f);
            FadingIn = true;

            // The saved global audio settings are passed to the callback as messages; volumes go
            // as whole tenths, so 0.5 becomes 5.
            if (UISystem.CurrentGlobalGameData.MusicOn == true)
                Callback(GUID, UIMessages.OptionsScreenMusicOn, 0, 0);
            else
                Callback(GUID, UIMessages.OptionsScreenMusicOff, 0, 0);

            if (UISystem.CurrentGlobalGameData.SoundOn == true)
                Callback(GUID, UIMessages.OptionsScreenSoundOn, 0, 0);
            else
                Callback(GUID, UIMessages.OptionsScreenSoundOff, 0, 0);

            Callback(GUID, UIMessages.OptionsScreenSoundVolumeChanged, (int)(UISystem.CurrentGlobalGameData.SoundEffectVolume * 10.0f), 0);
            Callback(GUID, UIMessages.OptionsScreenMusicVolumeChanged, (int)(UISystem.CurrentGlobalGameData.MusicVolume * 10.0f), 0);
        }

        /// <summary>
        /// Lays out the row in two passes with the same stepping: each button moves ahead by its
        /// scaled half-width (106 times scale, truncated) to its centre, then by a 10-pixel gap
        /// plus that half-width again. The first pass only finds RightSide, the last centre; the
        /// second repeats the walk shifted by Offset.
        /// </summary>
        private void UpdateButtonPositions()
        {
            int Position, Width, RightSide, i;
            int Offset;
            // Outside trial mode the Ranks picture is set on every call, which also replaces the
            // Unlock picture once trial mode ends.
            if(Guide.IsTrialMode == false)
            {
                Buttons[2].SetPicture(Content.Load<Texture2D>("TitleScreen\\Big\\Ranks"));
            }

            Position = 128;

            // Width: the left margin plus the first button's half-width; with scale 1.0 this
            // is 128 + 106 = 234.
            Width = Position + (int)(106.0f * ButtonScale[0]);

            RightSide = Position;
            for (i = 0; i < 6; i++)
            {
                Position += (int)(106.0f * ButtonScale[i]);

                Buttons[i].SetPosition(Position, 720 / 6);
                if(i == SelectedButton)
                {
                    Selected.SetPosition(Position, 720 / 6);
                }

                RightSide = Position;
                Position += 10 + (int)(106.0f * ButtonScale[i]);
            }

            // With Start at 1.0 and the rest at 0.75 (half-width 79), the first pass gives centres
            // 234, 429, 597, 765, 933 and 1101 and Width is 234, so Offset = (1280 - 1101 - 234) /
            // 2 = -27 by integer division, moving every centre 27 pixels left.
            Offset = (1280 - (RightSide) - Width) / 2;

            Position = 128;
            for (i = 0; i < 6; i++)
            {
                Position += (int)(106.0f * ButtonScale[i]);

                Buttons[i].SetPosition(Position + Offset, 720 / 6);
                if (i == SelectedButton)
                {
                    Selected.SetPosition(Position + Offset, 720 / 6);
                }

                RightSide = Position;
                Position += 10 + (int)(106.0f * ButtonScale[i]);
            }
        }

        /// <summary>
        /// Answer to the quit box: on MB_OK (Yes) it frees this screen's content, pops the top of
        /// the window stack, saves player data and sends ExitGameRequested; any other answer leaves
        /// the menu running.
        /// </summary>
        public void QuitMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            if (Message == UIMessages.MB_OK)
            {
                // Unload and Dispose errors are ignored so the save and the exit request still go
                // out.
                try
                {
                    Content.Unload();
                    Content.Dispose();
                }
                catch
                {
                }
                UISystem.Windows.Pop();
                UISystem.SavePlayerData();
                Callback(GUID, UIMessages.ExitGameRequested, 0,0);
            }
        }

        /// <summary>
        /// Ignores the result; used when the marketplace is opened from Ranks in trial mode, so
        /// nothing follows it.
        /// </summary>
        public void DefaultMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
        }

        /// <summary>
        /// Sign-in result for Awards; Data1 is 1 when UISignIn found a signed-in gamer, and any
        /// other value returns to the menu with nothing opened.
        /// </summary>
        public void AwardSignInHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            UIGetStorageDevice GSD;
            UIAwardsWindow AW;

            if (Data1 == 1)
            {
                // Without a device, and unless the player already cancelled the device choice, the
                // picker comes first; after a cancel the awards window opens with no device.
                if (UISystem.CurrentPlayerData.Device == null)
                {
                    if (UISystem.CurrentPlayerData.SaveCancelled == false)
                    {
                        // The device handler opens the awards window once a device is chosen.
                        GSD = new UIGetStorageDevice(StorageDeviceHandler, UISystem.ActiveController);
                        UISystem.Windows.Push(GSD);
                        return;
                    }
                }

                AW = new UIAwardsWindow(Callback);
                UISystem.Windows.Push(AW);
            }
        }


        /// <summary>
        /// MB_OK is the Sign In button and starts UISignIn with the Awards result handler; Cancel
        /// leaves the menu as it is.
        /// </summary>
        public void AwardSignInMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            UISignIn SI;

            if (Message == UIMessages.MB_OK)
            {
                SI = new UISignIn(AwardSignInHandler, UISystem.ActiveController);
                UISystem.Windows.Push(SI);
            }
        }

        //Options Sign In First
        public void OptionsSignInHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            UIGetStorageDevice GSD;
            UIOptionsWindow OW;

            // Same steps as AwardSignInHandler, but ending in the options window through
            // OptionsStorageDeviceHandler.
            if (Data1 == 1)
            {
                if (UISystem.CurrentPlayerData.Device == null)
                {
                    if (UISystem.CurrentPlayerData.SaveCancelled == false)
                    {
                        GSD = new UIGetStorageDevice(OptionsStorageDeviceHandler, UISystem.ActiveController);
                        UISystem.Windows.Push(GSD);
                        return;
                    }
                }

                OW = new UIOptionsWindow(Callback, UISystem.ActiveController);
                UISystem.Windows.Push(OW);
            }
        }

        /// <summary>
        /// Sign-in result for the Start path; a signed-in player goes on as the Start button takes
        /// one: the device is asked for where there is none, else the fade-out starts the game.
        /// </summary>
        public void StartSignInHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            UIGetStorageDevice GSD;
            if (Data1 == 1)
            {
                if (UISystem.CurrentPlayerData.Device == null)
                {
                    if (UISystem.CurrentPlayerData.SaveCancelled == false)
                    {
                        GSD = new UIGetStorageDevice(StartStorageDeviceHandler, UISystem.ActiveController);
                        UISystem.Windows.Push(GSD);
                        return;
                    }
                }

                // Setting FadeTimer to 1 with FadingOut makes Update fade the screen out and, at
                // zero, send StartGameRequested.
                FadeTimer = 1.0f;
                FadingOut = true;
            }
        }

        public void OptionsSignInMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            UISignIn SI;
            UIOptionsWindow OW;

            // Sign In goes through UISignIn; Don't Save, or any other answer, opens the options
            // window at once, with no sign-in or device step.
            if (Message == UIMessages.MB_OK)
            {
                SI = new UISignIn(OptionsSignInHandler, UISystem.ActiveController);
                UISystem.Windows.Push(SI);
            }
            else
            {
                OW = new UIOptionsWindow(Callback, UISystem.ActiveController);
                UISystem.Windows.Push(OW);
            }
        }

        public void StartSignInMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            UISignIn SI;

            // Sign In goes through UISignIn; Don't Save starts the fade-out straight away, so the
            // game starts with whatever device the player data holds.
            if (Message == UIMessages.MB_OK)
            {
                SI = new UISignIn(StartSignInHandler, UISystem.ActiveController);
                UISystem.Windows.Push(SI);
            }
            else
            {
                FadeTimer = 1.0f;
                FadingOut = true;
            }
        }

        /// <summary>
        /// Runs after the marketplace closes: if the game is still in trial mode the quit box is
        /// offered; once bought, nothing follows and the menu stays.
        /// </summary>
        public void BuyMeHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            UIMessageBox MB;

            if (Guide.IsTrialMode == true)
            {
                MB = new UIMessageBox("Quit Game:", "Are you sure you want to exit to the dashboard?", "Yes", "No", QuitMessageBoxHandler);
                UISystem.Windows.Push(MB);
            }
        }

        //Awards
        public void StorageDeviceHandler(StorageDevice NewDevice)
        {
            UIAwardsWindow AW;

            // Device result for Awards. A null device means the choice was cancelled, and
            // SaveCancelled then stops later Awards, Options and Start presses from asking again.
            // Otherwise the player data is replaced by what Load reads from the device, and Device
            // is set again because the loaded object never carries it, the field being left out of
            // the XML. The awards window opens in both cases.
            UISystem.CurrentPlayerData.Device = NewDevice;
            if (NewDevice == null)
            {
                UISystem.CurrentPlayerData.SaveCancelled = true;
            }
            else
            {
                UISystem.CurrentPlayerData = PlayerData.Load(NewDevice);
                UISystem.CurrentPlayerData.Device = NewDevice;
            }

            AW = new UIAwardsWindow(Callback);
            UISystem.Windows.Push(AW);
        }

        //Options
        public void OptionsStorageDeviceHandler(StorageDevice NewDevice)
        {
            // Same as StorageDeviceHandler, but opening the options window.
            UISystem.CurrentPlayerData.Device = NewDevice;
            if (NewDevice == null)
            {
                UISystem.CurrentPlayerData.SaveCancelled = true;
            }
            else
            {
                UISystem.CurrentPlayerData = PlayerData.Load(NewDevice);
                UISystem.CurrentPlayerData.Device = NewDevice;
            }

            UIOptionsWindow OW = new UIOptionsWindow(Callback, UISystem.ActiveController);
            UISystem.Windows.Push(OW);
        }

        //Start
        public void StartStorageDeviceHandler(StorageDevice NewDevice)
        {
            // Unlike the other device handlers, a null device does not set SaveCancelled: the
            // picker is pushed again, so the Start path goes on only once a device is chosen,
            // after which the data is loaded and the fade-out begins.
            UISystem.CurrentPlayerData.Device = NewDevice;
            if (NewDevice == null)
            {
                UIGetStorageDevice GSD = new UIGetStorageDevice(StartStorageDeviceHandler, UISystem.ActiveController);
                UISystem.Windows.Push(GSD);
            }
            else
            {
                UISystem.CurrentPlayerData = PlayerData.Load(NewDevice);
                UISystem.CurrentPlayerData.Device = NewDevice;
                    
                FadeTimer = 1.0f;
                FadingOut = true;
            }
        }

        /// <summary>
        /// Values double as indices into Buttons and as texture names under TitleScreen\Big, so
        /// their order sets the button order on screen.
        /// </summary>
        private enum Options
        {
            Start,
            Awards,
            Ranks,
            Options,
            Help,
            Exit
        }

        /// <summary>
        /// Per frame: fade, selection input, scale animation, the A/Start action, then layout. It
        /// returns false only on the frame the fade-out finishes and the screen has popped itself;
        /// early returns after pushing a window skip that frame's layout.
        /// </summary>
        public override bool Update(float TimePassed)
        {
            if (FadingIn == true)
            {
                // FadeTimer moves by 4 times TimePassed, so a fade spans a TimePassed total of
                // 0.25 and ends clamped at 1.
                FadeTimer += TimePassed * 4.0f;
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
                Background.SetWindowAlpha(FadeTimer);
                Title.SetWindowAlpha(FadeTimer);
                Picture.SetWindowAlpha(FadeTimer);
            }

            // While fading out, the method returns before any input is read, so the menu cannot be
            // used during the fade.
            if (FadingOut == true)
            {
                FadeTimer -= TimePassed * 4.0f;
                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                    FadingOut = false;

                    // Content errors are ignored so the pop and StartGameRequested, which carries
                    // the active controller index, still follow.
                    try
                    { 
                        Content.Unload(); 
                        Content.Dispose();
                    }
                    catch 
                    { 
                    }
                    UISystem.Windows.Pop();
                    Callback(GUID, UIMessages.StartGameRequested, (int)UISystem.ActiveController,0);
                    
                    return false;
                }
                else
                {
                    Background.SetWindowAlpha(FadeTimer);
                    Title.SetWindowAlpha(FadeTimer);
                    Picture.SetWindowAlpha(FadeTimer);
                    return true;
                }
            }

            // The D-pad wraps: right from 5 goes to 0 and left from 0 goes to 5, with a blip each
            // time.
            if (UISystem.InputSystem.HasDPadRightBeenPressedOnAnyController() == true)
            {
                if (SelectedButton < 5)
                {
                    SelectedButton++;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                }
                else
                {
                    SelectedButton = 0;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                }
            }

            if (UISystem.InputSystem.HasDPadLeftBeenPressedOnAnyController() == true)
            {
                if (SelectedButton > 0)
                {
                    SelectedButton--;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                }
                else
                {
                    SelectedButton = 5;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                }
            }

            //Left Stick X Direction
            if (ThumbstickTimer > 0.0f)
            {
                // ThumbstickTimer counts down to exactly 0 and the stick is read only at 0; each
                // stick move resets it to 0.25, giving a repeat delay while the stick is held.
                ThumbstickTimer -= TimePassed;
                if (ThumbstickTimer < 0.0f)
                    ThumbstickTimer = 0.0f;
            }

            if (ThumbstickTimer == 0.0f)
            {
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    // A move needs the stick beyond 0.10 either way, and all four controllers are
                    // read.
                    if (UISystem.InputSystem.GetLeftStickXPosition(i) > .10f)
                    {
                        if (SelectedButton < 5)
                        {
                            SelectedButton++;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            ThumbstickTimer = .25f;
                        }
                        else
                        {
                            SelectedButton = 0;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            ThumbstickTimer = .25f;
                        }
                    }
                    if (UISystem.InputSystem.GetLeftStickXPosition(i) < -.10f)
                    {
                        if (SelectedButton >  0)
                        {
                            SelectedButton--;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            ThumbstickTimer = .25f;
                        }
                        else
                        {
                            SelectedButton = 5;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            ThumbstickTimer = .25f;
                        }
                    }
                }
            }

            // The selected button grows and the others shrink by TimePassed each frame, clamped at
            // 1.0 and 0.75, so a full swing of 0.25 takes a TimePassed total of 0.25.
            for (int i = 0; i < 6; i++)
            {
                if (i == SelectedButton)
                {
                    if (ButtonScale[i] < 1.0f)
                    {
                        ButtonScale[i] += TimePassed;
                        if (ButtonScale[i] > 1.0f)
                            ButtonScale[i] = 1.0f;
                    }
                }
                else
                {
                    if (ButtonScale[i] > .75f)
                    {
                        ButtonScale[i] -= TimePassed;
                        if (ButtonScale[i] < .75f)
                            ButtonScale[i] = .75f;
                    }
                }
                Buttons[i].Scale = ButtonScale[i];
                Buttons[i].ScaleX = ButtonScale[i];
                Buttons[i].ScaleY = ButtonScale[i];
                // The highlight copies the selected button's scale so both grow together.
                if (i == SelectedButton)
                {
                    Selected.Scale = ButtonScale[i];
                    Selected.ScaleX = ButtonScale[i];
                    Selected.ScaleY = ButtonScale[i];
                }
            }

            // Back asks to quit in the full game; in trial mode it opens the marketplace, and
            // BuyMeHandler offers the quit box if the game is still not bought.
            if (UISystem.InputSystem.HasBackBeenPressedOnAnyController() == true)
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                if (Guide.IsTrialMode == false)
                {
                    UIMessageBox MB = new UIMessageBox("Quit Game:", "Are you sure you want to exit to the dashboard?", "Yes", "No", QuitMessageBoxHandler);
                    UISystem.Windows.Push(MB);
                }
                else
                {
                    UIShowMarketPlace BUY = new UIShowMarketPlace(BuyMeHandler, UISystem.InputSystem.LastControllerPressed);
                    UISystem.Windows.Push(BUY);
                }
            }
            if (UISystem.InputSystem.HasStartBeenPressedOnAnyController() == true ||
                UISystem.InputSystem.HasABeenPressedOnAnyController() == true)
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                // The controller that pressed becomes UISystem.ActiveController, which every
                // window and sign-in check below uses.
                UISystem.ActiveController = UISystem.InputSystem.LastControllerPressed;
                UISystem.InputSystem.ResetControllers();
                // Options: a missing gamer on that controller, or a lookup that throws, leads to
                // the sign-in box; a signed-in player with no device who has not cancelled the
                // choice gets the device picker first; otherwise the options window opens.
                if (SelectedButton == (int)Options.Options)
                {
                    try
                    {
                        SignedInGamer GT = Gamer.SignedInGamers[UISystem.ActiveController];
                        if (GT == null)
                        {
                            UIMessageBox MB = new UIMessageBox(UISystem.ActiveController, "Options:", "Only signed in gamers can save their options.", "Sign In", "Don't Save", OptionsSignInMessageBoxHandler);
                            UISystem.Windows.Push(MB);
                            return true;
                        }
                    }
                    catch
                    {
                        UIMessageBox MB = new UIMessageBox(UISystem.ActiveController, "Options:", "Only signed in gamers can save their options.", "Sign In", "Don't Save", OptionsSignInMessageBoxHandler);
                        UISystem.Windows.Push(MB);
                        return true;
                    }

                    if (UISystem.CurrentPlayerData.Device == null)
                    {
                        if (UISystem.CurrentPlayerData.SaveCancelled == false)
                        {
                            UIGetStorageDevice GSD = new UIGetStorageDevice(OptionsStorageDeviceHandler, UISystem.ActiveController);
                            UISystem.Windows.Push(GSD);
                            return true;
                        }
                    }

                    UIOptionsWindow OW = new UIOptionsWindow(Callback, UISystem.ActiveController);
                    UISystem.Windows.Push(OW);
                }
                if (SelectedButton == (int)Options.Help)
                {
                    UIInstructions MGI = new UIInstructions();
                    UISystem.Windows.Push(MGI);
                }
                // In trial mode Ranks opens the marketplace with a handler that does nothing
                // afterwards.
                if (SelectedButton == (int)Options.Ranks)
                {
                    if (Guide.IsTrialMode == false)
                    {
                        UIRankingsWindow RW = new UIRankingsWindow(Callback, UISystem.ActiveController, UIRankingsWindow.RankModes.Race);
                        UISystem.Windows.Push(RW);
                    }
                    else
                    {
                        UIShowMarketPlace BUY = new UIShowMarketPlace(DefaultMessageBoxHandler, UISystem.ActiveController);
                        UISystem.Windows.Push(BUY);
                    }
                }

                // Awards runs the same checks as Options, with Cancel in place of Don't Save.
                if (SelectedButton == (int)Options.Awards)
                {
                    UISystem.InputSystem.ResetControllers();
                    try
                    {
                        SignedInGamer GT = Gamer.SignedInGamers[UISystem.ActiveController];
                        if (GT == null)
                        {
                            UIMessageBox MB = new UIMessageBox(UISystem.ActiveController, "Awards:", "Only signed in gamers have awards.", "Sign In", "Cancel", AwardSignInMessageBoxHandler);
                            UISystem.Windows.Push(MB);
                            return true;
                        }
                    }
                    catch
                    {
                        UIMessageBox MB = new UIMessageBox(UISystem.ActiveController, "Awards:", "Only signed in gamers have awards.", "Sign In", "Cancel", AwardSignInMessageBoxHandler);
                        UISystem.Windows.Push(MB);
                        return true;
                    }

                    if (UISystem.CurrentPlayerData.Device == null)
                    {
                        if (UISystem.CurrentPlayerData.SaveCancelled == false)
                        {
                            UIGetStorageDevice GSD = new UIGetStorageDevice(StorageDeviceHandler, UISystem.ActiveController);
                            UISystem.Windows.Push(GSD);
                            return true;
                        }
                    }

                    UIAwardsWindow AW = new UIAwardsWindow(Callback);
                    UISystem.Windows.Push(AW);
                }
                // In the full game Exit asks to quit; in trial mode a signed-in player is sent to
                // the marketplace first, while a player not signed in, or a failed lookup, gets
                // the quit box directly.
                if (SelectedButton == (int)Options.Exit)
                {
                    if (Guide.IsTrialMode == false)
                    {
                        UIMessageBox MB = new UIMessageBox("Quit Game:", "Are you sure you want to exit to the dashboard?", "Yes", "No", QuitMessageBoxHandler);
                        UISystem.Windows.Push(MB);
                    }
                    else
                    {
                        try
                        {
                            SignedInGamer GT = Gamer.SignedInGamers[UISystem.ActiveController];
                            if (GT != null)
                            {
                                UISystem.InputSystem.ResetControllers();
                                UIShowMarketPlace BUY = new UIShowMarketPlace(BuyMeHandler, UISystem.ActiveController);
                                UISystem.Windows.Push(BUY);
                            }
                            else
                            {
                                UIMessageBox MB = new UIMessageBox("Quit Game:", "Are you sure you want to exit to the dashboard?", "Yes", "No", QuitMessageBoxHandler);
                                UISystem.Windows.Push(MB);
                            }
                        }
                        catch
                        {
                            UIMessageBox MB = new UIMessageBox("Quit Game:", "Are you sure you want to exit to the dashboard?", "Yes", "No", QuitMessageBoxHandler);
                            UISystem.Windows.Push(MB);
                        }
                    }
                }
                // Start checks sign-in, then the device unless the choice was cancelled, and only
                // then begins the fade-out that hands over to the game.
                if (SelectedButton == (int)Options.Start)
                {
                        try
                        {
                            SignedInGamer GT = Gamer.SignedInGamers[UISystem.ActiveController];
                            if (GT == null)
                            {
                                UIMessageBox MB = new UIMessageBox(UISystem.ActiveController, "Start Game:", "Only signed in gamers can save their data and earn awards.", "Sign In", "Don't Save", StartSignInMessageBoxHandler);
                                UISystem.Windows.Push(MB);
                                return true;
                            }
                        }
                        catch
                        {
                            UIMessageBox MB = new UIMessageBox(UISystem.ActiveController, "Start Game:", "Only signed in gamers can save their data and earn awards.", "Sign In", "Don't Save", StartSignInMessageBoxHandler);
                            UISystem.Windows.Push(MB);
                            return true;
                        }
                    

                        if (UISystem.CurrentPlayerData.Device == null)
                        {
                            if (UISystem.CurrentPlayerData.SaveCancelled == false)
                            {
                                UIGetStorageDevice GSD = new UIGetStorageDevice(StartStorageDeviceHandler, UISystem.ActiveController);
                                UISystem.Windows.Push(GSD);
                                return true;
                            }
                        }

                        FadeTimer = 1.0f;
                        FadingOut = true;
                }
            }

            // Layout runs every frame because the scales, and so the spacing, change during the
            // grow animation.
            UpdateButtonPositions();
            return true;
        }

        /// <summary>
        /// With deferred sorting the calls draw in order, so Picture is behind Title and the grid
        /// strip with its buttons is on top; drawing errors are swallowed so End is still called on
        /// the shared batch.
        /// </summary>
        public override void Draw(float TimePassed)
        {
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            try
            {
                Picture.Draw(UISystem.DrawBatch);
                Title.Draw(UISystem.DrawBatch);
                Background.Draw(UISystem.DrawBatch);
            }
            catch
            {
            }
            UISystem.DrawBatch.End();

        }
    }
}
