/*
 * Runs the wizard step that chooses between single player, quick match, hosting and joining, drawn
 * as four animated buttons with a highlight. Update first polls the static Command, which the
 * message-box handler and the A-press path set. Command drives the quick-match, host and join
 * results, then blocks input while a search, host or join is pending. While a join is in progress,
 * both Update and Draw are handed to a UIMultiplayerJoin. Otherwise Update fades the window, moves
 * and scales the selection, and toggles between Xbox LIVE and System Link. When the fade-out
 * finishes, it pops itself and steps the wizard by an amount that depends on how it was left.
 * Every exit path unloads and disposes this window's ContentManager before popping.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace UILibrary
{
    public class UIPlayGameMenu : UIWindow
    {
        internal static ContentManager Content;
        PlayerIndex Controller = PlayerIndex.One;
        /// <summary>
        /// Static so it can be set without a reference to the menu. Update reads it at the start of
        /// the next frame, acts on it, and resets it to None.
        /// </summary>
        public enum MultiplayerCommands { None, QuickMatchSuccess, QuickMatchFail, HostSuccess, HostFail, JoinClose, JoinFailed, JoinSuccess, TriggerQuickMatch}
        public static MultiplayerCommands Command = MultiplayerCommands.None;
        /// <summary>
        /// QuickMatchSearching and HostStarted make Update return early until a Command arrives.
        /// JoinStarted routes Update and Draw to MultiplayerJoin.
        /// </summary>
        public enum States { None, QuickMatchSearching, HostStarted, JoinStarted}

        UIMessages ExitMessage = UIMessages.None;
        States State = States.None;
        UIGridFrameWindow Background = null;
        UIPictureWindow Selected = null;
        UIPictureWindow Title = null;
        UIPictureWindow YButton = null;
        /// <summary>
        /// Static, so the LIVE or System Link choice made with Y carries over to later instances of
        /// the menu. The constructor re-announces it through the callback.
        /// </summary>
        static bool UsePlayerMatch = true;
        int SelectedButton = 0;
        UIPictureWindow[] Buttons = new UIPictureWindow[6];
        /// <summary>
        /// Target scales per button: the selected one grows to 1 and the others shrink to 0.75.
        /// Only indexes 0–3 are used by the layout and animation.
        /// </summary>
        float[] ButtonScale = new float[6];
        UIPictureWindow Back = null;
        UIPictureWindow Next = null;
        bool Canceled = false;

        public static UIMultiplayerJoin MultiplayerJoin = null;
        public static bool Joining = false;

        public UIPlayGameMenu(UIMessageHandler Handler, PlayerIndex ActiveController, ContentManager cm)
        {
            Callback = Handler;
            Controller = ActiveController;
            Content = new ContentManager(cm.ServiceProvider);
            Content.RootDirectory = "Content\\UILibrary";

            Title = new UIPictureWindow();
            Title.SetUp(0, 0, Content.Load<Texture2D>("Wizard\\PlayGameModes\\Background"));

            Background = new UIGridFrameWindow();
            Background.CreateNoTitle(0, 370, 1280, 240, "MessageBoxes\\Grid");
            Background.SetVisible(true);

            PlayGameModes Mode = PlayGameModes.SinglePlayer;
            ButtonScale[0] = 1;
            ButtonScale[1] = 0.75f;
            ButtonScale[2] = 0.75f;
            ButtonScale[3] = 0.75f;
            ButtonScale[4] = 0.75f;
            ButtonScale[5] = 0.75f;
            // Button i gets the texture named after the mode SinglePlayer + i, so the button order
            // follows the enumeration order of PlayGameModes.
            for (int i = 0; i < 4; i++)
            {
                Buttons[i] = new UIPictureWindow();
                Buttons[i].SetUp(225 + i * 160, 120, Content.Load<Texture2D>("Wizard\\PlayGameModes\\" + Mode.ToString()));
                // The origin is set at the centre of the texture, so SetPosition places the centre
                // of each button and the highlight, and scaling grows them about that centre.
                Buttons[i].Origin = new Vector2(106, 106.5f);
                Buttons[i].Scale = ButtonScale[i];
                Background.AddChild(Buttons[i]);
                Mode = (PlayGameModes)((int)Mode + 1);
            }

            Selected = new UIPictureWindow();
            Selected.SetUp(0, 120, Content.Load<Texture2D>("TitleScreen\\Selected"));
            Selected.Origin = new Vector2(106, 106.5f);
            Selected.Scale = 1;
            Background.AddChild(Selected);

            // Runs before SelectedButton is restored, so the first layout puts the highlight on
            // button 0. The next Update re-lays it out for the saved selection.
            UpdateButtonPositions();
            SelectedButton = UISystem.CurrentPlayerData.PlayGameSelection;

            Back = new UIPictureWindow();
            Back.SetUp(128, 615, Content.Load<Texture2D>("MessageBoxes\\ArrowButton32Back"));
            Back.SetCaption("Back to Plane Selection", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);

            Next = new UIPictureWindow();
            Next.SetUp(1050, 615, Content.Load<Texture2D>("MessageBoxes\\ArrowButton32Start"));
            Next.SetCaption("Next", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);

            YButton = new UIPictureWindow();
            YButton.SetUp(550, 615, Content.Load<Texture2D>("MessageBoxes\\Button32Y"));
            if (UsePlayerMatch) YButton.SetCaption("Change to System Link", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
            else YButton.SetCaption("Change to Xbox LIVE", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);

            Back.SetWindowAlpha(0);
            Next.SetWindowAlpha(0);
            YButton.SetWindowAlpha(0);
            Background.SetWindowAlpha(0);
            FadingIn = true;

            if (!UsePlayerMatch)
            {
                // Tells the handler which network mode is current, so the handler's setting
                // matches the static choice every time the menu opens.
                Callback(this.GUID, UIMessages.UseSystemLink, 0, 0);
            }
            else
            {
                Callback(this.GUID, UIMessages.UsePlayerMatch, 0, 0);
            }

            Callback(this.GUID, UIMessages.WizardGameModeSelectionStarted, 0, 0);

            // Initial Join State:
            Joining = false;
        }

        /// <summary>
        /// Lays out the four buttons centred across 1280 pixels in two passes. The first pass walks
        /// left to right, advancing by each button's half-width (106 × scale), then by 10 plus the
        /// half-width again, and records the last centre. The second pass repeats the walk with an
        /// offset. Example with scales 1, 0.75, 0.75, 0.75: the centres come to 234, 429, 597 and
        /// 765, Width is 234, and the offset is (1280 − 765 − 234) / 2 = 140, giving final centres
        /// of 374, 569, 737 and 905.
        /// </summary>
        void UpdateButtonPositions()
        {
            int X = 128;
            // Width is the starting X plus the first button's half-width, so the offset formula
            // balances the left margin against the right.
            int Width = X + (int)(106 * ButtonScale[0]);
            int LastWidth = X;
            for (int i = 0; i < 4; i++)
            {
                X += (int)(106 * ButtonScale[i]);
                Buttons[i].SetPosition(X, 120);
                if (i == SelectedButton)
                {
                    Selected.SetPosition(X, 120);
                }
                LastWidth = X;
                X += 10 + (int)(106 * ButtonScale[i]);
            }
            int Offset = (1280 - LastWidth - Width) / 2;
            X = 128;
            for (int i = 0; i < 4; i++)
            {
                X += (int)(106 * ButtonScale[i]);
                Buttons[i].SetPosition(X + Offset, 120);
                if (i == SelectedButton)
                {
                    Selected.SetPosition(X + Offset, 120);
                }
                LastWidth = X;
                X += 10 + (int)(106 * ButtonScale[i]);
            }
        }

        public void DefaultMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {
            // Nothing
        }
        /// <summary>
        /// Handler for the "Search Again / Cancel" box. MB_OK re-arms TriggerQuickMatch, so the
        /// next Update starts another search. Any other answer closes the timed message.
        /// </summary>
        public void QuickMatchMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
        {

            if (Message == UIMessages.MB_OK)
            {
                Command = UIPlayGameMenu.MultiplayerCommands.TriggerQuickMatch;
            }
            else
            {
                UISystem.CloseTimedMessageBox();
            }
        }

        public override bool Update(float TimePassed)
        {
            UIMessageBox MessageBox;

            // A sign-in change drops straight back to the title, whatever state the menu is in,
            // and releases the window's content as every other way out does.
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
                Callback(this.GUID, UIMessages.ExitToTitleRequested, 0, 0);
                return false;
            }

            // The Command is handled before the fade and input logic, so a network result takes
            // effect on the frame after it is set, whatever the menu is doing.
            switch (Command)
            {
                case MultiplayerCommands.TriggerQuickMatch:
                    // Returning false here means no fade or input is processed on the frame the
                    // search starts. On the following frames, the QuickMatchSearching check below
                    // keeps returning false until a success or fail Command arrives.
                    UISystem.ShowTimedMessage("Quick Match", "Searching for a game to join...", 500, TimedMessagePosition.Middle);
                    State = States.QuickMatchSearching;
                    Command = MultiplayerCommands.None;
                    Callback(GUID, UIMessages.QuickMatchStartSearch, 0, 0);
                    return false;
                case MultiplayerCommands.QuickMatchSuccess:
                    Command = MultiplayerCommands.None;
                    UISystem.CloseTimedMessageBox();
                    try
                    {
                        Content.Unload();
                        Content.Dispose();
                    }
                    catch
                    {
                    }
                    UISystem.Windows.Pop();
                    Callback(GUID, UIMessages.QuickMatchStartGame, 0, 0);
                    return false;
                case MultiplayerCommands.QuickMatchFail:
                    Command = MultiplayerCommands.None;
                    State = States.None;
                    UISystem.CloseTimedMessageBox();
                    // Failure resets State so the menu takes input again. It then pushes a box
                    // whose OK answer triggers a fresh search through QuickMatchMessageBoxHandler.
                    MessageBox = new UIMessageBox("Quick Match:", "No online games were found.", "Search Again", "Cancel", QuickMatchMessageBoxHandler);
                    UISystem.Windows.Push(MessageBox);
                    return true;
                case MultiplayerCommands.HostSuccess:
                    Command = MultiplayerCommands.None;
                    UISystem.CloseTimedMessageBox();
                    try
                    {
                        Content.Unload();
                        Content.Dispose();
                    }
                    catch
                    {
                    }
                    UISystem.Windows.Pop();
                    Callback(GUID, UIMessages.HostStartGame, 0, 0);
                    return false;
                case MultiplayerCommands.HostFail:
                    Command = MultiplayerCommands.None;
                    State = States.None;
                    UISystem.CloseTimedMessageBox();
                    MessageBox = new UIMessageBox("Host Game:", "An Online Session could not be created at this time.", "", "Cancel", DefaultMessageBoxHandler);
                    UISystem.Windows.Push(MessageBox);
                    return true;

                // Clears both Joining and State, so the menu resumes normal input on the next
                // frame with no join window attached.
                case MultiplayerCommands.JoinClose:
                    UIPlayGameMenu.Joining = false;
                    State = States.None;
                    UISystem.CloseTimedMessageBox();
                    Command = MultiplayerCommands.None;
                    State = States.None;
                    MultiplayerJoin = null;
                    return true;
                // A successful join pops this menu directly. Unlike the quick-match and host
                // successes, no callback message is sent here.
                case MultiplayerCommands.JoinSuccess:
                    UIPlayGameMenu.Joining = false;
                    UISystem.CloseTimedMessageBox();
                    Command = MultiplayerCommands.None;
                    State = States.None;
                    MultiplayerJoin = null;

                    try
                    {
                        Content.Unload();
                        Content.Dispose();
                    }
                    catch
                    {
                    }
                    UISystem.Windows.Pop();

                    return true;
                case MultiplayerCommands.JoinFailed:
                    UIPlayGameMenu.Joining = false;
                    State = States.None;
                    UISystem.CloseTimedMessageBox();
                    Command = MultiplayerCommands.None;
                    MessageBox = new UIMessageBox("Join Game:", "An error occurred while connecting to the game.", "", "Cancel", DefaultMessageBoxHandler);
                    UISystem.Windows.Push(MessageBox);
                    MultiplayerJoin = null;
                    return true;
            }
            // Every non-None Command returns from the switch above, so this only keeps None in
            // place.
            Command = MultiplayerCommands.None;

            // While a search or host is pending, or Joining is set, the menu ignores all input and
            // fading until a Command clears the state.
            if ((State == States.QuickMatchSearching) || (State == States.HostStarted) || (UIPlayGameMenu.Joining))
            {
                return false;
            }
            if (State == States.JoinStarted)
            {
                // The join window's result becomes this menu's result. If the join window has been
                // cleared, State falls back to None and the menu carries on this frame.
                if (MultiplayerJoin != null) return MultiplayerJoin.Update(TimePassed);
                State = States.None;
            }

            // The fade-in does not return, so selection input is accepted while the window is
            // still fading in.
            if (FadingIn)
            {
                FadeTimer += TimePassed * 4f;
                if (FadeTimer >= 1)
                {
                    FadeTimer = 1;
                    FadingIn = false;
                }
                Background.SetWindowAlpha(FadeTimer);
                Next.SetWindowAlpha(FadeTimer);
                Back.SetWindowAlpha(FadeTimer);
                YButton.SetWindowAlpha(FadeTimer);
            }
            if (FadingOut)
            {
                FadeTimer -= TimePassed * 4f;
                if (FadeTimer <= 0)
                {
                    FadeTimer = 0;
                    FadingOut = false;

                    try
                    {
                        Content.Unload();
                        Content.Dispose();
                    }
                    catch
                    {
                    }
                    UISystem.Windows.Pop();
                    Callback(GUID, ExitMessage, 0, 0);

                    // The wizard step taken depends on how the menu was left: 1 after Back or B, 5
                    // after Host Game, and 3 otherwise. Single player is the only other path that
                    // reaches this fade-out.
                    if (Canceled) UISystem.StepWizard(1);
                    else if (SelectedButton == (int)PlayGameModes.HostGame) UISystem.StepWizard(5);
                    else UISystem.StepWizard(3);

                    return false;
                }
                Next.SetWindowAlpha(FadeTimer);
                Back.SetWindowAlpha(FadeTimer);
                Background.SetWindowAlpha(FadeTimer);
                YButton.SetWindowAlpha(FadeTimer);
                return true;
            }

            // D-pad presses are read from any controller. A, B, Back, Start and Y are read only
            // from the active Controller.
            if (UISystem.InputSystem.HasDPadRightBeenPressedOnAnyController())
            {
                // Selection wraps: moving right from button 3 goes to 0, and moving left from 0
                // goes to 3.
                if (SelectedButton < 3)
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
            if (UISystem.InputSystem.HasDPadLeftBeenPressedOnAnyController())
            {
                if (SelectedButton > 0)
                {
                    SelectedButton--;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                }
                else
                {
                    SelectedButton = 3;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                }
            }
            if (ThumbstickTimer > 0)
            {
                ThumbstickTimer -= TimePassed;
                if (ThumbstickTimer < 0) ThumbstickTimer = 0;
            }
            // Sticks on all four pads are checked against a 0.1 dead zone. After a move, the 0.25
            // timer limits how fast a held stick repeats. The timer is checked once before the
            // loop, so sticks held on several pads can each step the selection in the same frame.
            if (ThumbstickTimer == 0)
            {
                for (PlayerIndex Player = PlayerIndex.One; Player <= PlayerIndex.Four; Player++)
                {
                    if (UISystem.InputSystem.GetLeftStickXPosition(Player) > 0.1f)
                    {
                        if (SelectedButton < 3)
                        {
                            SelectedButton++;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            ThumbstickTimer = 0.25f;
                        }
                        else
                        {
                            SelectedButton = 0;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            ThumbstickTimer = 0.25f;
                        }
                    }
                    if (UISystem.InputSystem.GetLeftStickXPosition(Player) < -0.1f)
                    {
                        if (SelectedButton > 0)
                        {
                            SelectedButton--;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            ThumbstickTimer = 0.25f;
                        }
                        else
                        {
                            SelectedButton = 3;
                            UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                            ThumbstickTimer = 0.25f;
                        }
                    }
                }
            }

            // Scale moves by TimePassed per frame toward 1 for the selected button and toward 0.75
            // for the others. Going from 0.75 to 1 takes 0.25 units of TimePassed. The highlight
            // copies the scale of the selected button.
            for (int i = 0; i < 4; i++)
            {
                if (i == SelectedButton)
                {
                    if (ButtonScale[i] < 1)
                    {
                        ButtonScale[i] += TimePassed;
                        if (ButtonScale[i] > 1) ButtonScale[i] = 1;
                    }
                }
                else
                {
                    if (ButtonScale[i] > 0.75f)
                    {
                        ButtonScale[i] -= TimePassed;
                        if (ButtonScale[i] < 0.75f) ButtonScale[i] = 0.75f;
                    }
                }
                Buttons[i].Scale = ButtonScale[i];
                Buttons[i].ScaleX = ButtonScale[i];
                Buttons[i].ScaleY = ButtonScale[i];
                if (i == SelectedButton)
                {
                    Selected.Scale = ButtonScale[i];
                    Selected.ScaleX = ButtonScale[i];
                    Selected.ScaleY = ButtonScale[i];
                }
            }
            // Called after every scale change because button spacing depends on each current
            // scale.
            UpdateButtonPositions();

            if (UISystem.InputSystem.BackPressed(Controller) || UISystem.InputSystem.BPressed(Controller))
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                FadeTimer = 1;
                FadingOut = true;
                ExitMessage = UIMessages.WizardGameModeSelectionFinished;
                // Canceled makes the finished fade step the wizard by 1. The current selection is
                // stored so it is restored the next time the menu opens.
                Canceled = true;

                UISystem.CurrentPlayerData.PlayGameSelection = SelectedButton;
            }
            if (UISystem.InputSystem.YPressed(Controller))
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                // Flipping the static flag, telling the handler, and relabelling the Y caption
                // keep all three in step. The caption always names the mode you would switch to.
                if (UsePlayerMatch)
                {
                    UISystem.ShowTimedMessage("", "System Link Activated", 3, TimedMessagePosition.Middle);
                    UsePlayerMatch = false;
                    Callback(GUID, UIMessages.UseSystemLink, 0, 0);
                    YButton.SetCaption("Change to Xbox LIVE", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
                }
                else
                {
                    UISystem.ShowTimedMessage("", "Xbox LIVE Activated", 3, TimedMessagePosition.Middle);
                    UsePlayerMatch = true;
                    Callback(GUID, UIMessages.UsePlayerMatch, 0, 0);
                    YButton.SetCaption("Change to System Link", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
                }
            }
            if (UISystem.InputSystem.StartPressed(Controller) || UISystem.InputSystem.APressed(Controller))
            {
                UISystem.CloseTimedMessageBox();
                // The button index is cast straight to PlayGameModes, matching the texture order
                // set up in the constructor.
                UISystem.TempWizardData.PlayGameMode = (PlayGameModes)SelectedButton;

                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);

                UISystem.CurrentPlayerData.PlayGameSelection = SelectedButton;

                // Single player skips the multiplayer checks and leaves through the fade-out.
                if (SelectedButton == (int)PlayGameModes.SinglePlayer)
                {
                    FadeTimer = 1;
                    FadingOut = true;
                    ExitMessage = UIMessages.None;
                    return true;
                }

                // Quick match starts on the next frame through Command. Host leaves through the
                // fade-out and steps the wizard by 5. Join hands control to a UIMultiplayerJoin
                // that is given this menu's callback, controller and ContentManager.
                if (MultiplayerAllowed())
                {
                    if (SelectedButton == (int)PlayGameModes.QuickMatch)
                    {
                        Command = MultiplayerCommands.TriggerQuickMatch;
                    }
                    if (SelectedButton == (int)PlayGameModes.HostGame)
                    {
                        FadeTimer = 1;
                        FadingOut = true;
                        ExitMessage = UIMessages.None;
                    }
                    if (SelectedButton == (int)PlayGameModes.JoinGame)
                    {
                        MultiplayerJoin = new UIMultiplayerJoin(Callback, Controller, Content);
                        State = States.JoinStarted;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false after pushing an explanatory box in trial mode or with no gamer signed in
        /// on Controller. It also refuses when the gamer lacks online-session privileges, but only
        /// while Xbox LIVE is selected, so System Link skips that check. Any exception returns
        /// false without a message box.
        /// </summary>
        bool MultiplayerAllowed()
        {
            try
            {
                UIMessageBox MessageBox;
                if (Guide.IsTrialMode)
                {
                    MessageBox = new UIMessageBox("Trial Mode:", "You cannot play online in trial mode.", "", "Cancel", DefaultMessageBoxHandler);
                    UISystem.Windows.Push(MessageBox);
                    return false;
                }

                SignedInGamer Gamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[Controller];

                if (Gamer == null)
                {
                    MessageBox = new UIMessageBox("Online Play:", "You must be signed in to a Gamertag with a Gold Xbox LIVE subscription to play online.", "", "Cancel", DefaultMessageBoxHandler);
                    UISystem.Windows.Push(MessageBox);
                    return false;
                }

                if (!Gamer.Privileges.AllowOnlineSessions && UsePlayerMatch)
                {
                    MessageBox = new UIMessageBox("Online Play:", "This Gamertag does not have permission to play online.", "", "Cancel", DefaultMessageBoxHandler);
                    UISystem.Windows.Push(MessageBox);
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public override void Draw(float TimePassed)
        {
            // During a join, only the join window is drawn. Otherwise the menu's windows are drawn
            // in order, so later ones appear over earlier ones.
            if (State == States.JoinStarted)
            {
                MultiplayerJoin.Draw(TimePassed);
            }
            else
            {
                UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                // An exception while drawing is swallowed, so End is still called on the shared
                // batch after Begin.
                try
                {
                    Title.Draw(UISystem.DrawBatch);
                    Background.Draw(UISystem.DrawBatch);
                    Next.Draw(UISystem.DrawBatch);
                    Back.Draw(UISystem.DrawBatch);
                    YButton.Draw(UISystem.DrawBatch);
                }
                catch
                {
                }
                UISystem.DrawBatch.End();
            }
        }
    }
}
