using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace UILibrary
{
	/// <summary>
	/// Creates a yes/no or ok message box on the screen.
	/// </summary>
	public class UIMessageBox : UIWindow
	{
		#region "Private Fields"

		// The main window background
		private UIGridFrameWindow Background = null;

		// The windows title bar
		private UITextLabel TitleWindow = null;

		// The window for the message
		private UITextBox MessageWindow = null;

		// Button A for yes (OK)
		private UIPictureWindow AButton = null;

		// Button B for no (cancel)
		private UIPictureWindow BButton = null;

		// True if any controller can be used to access
		private bool AnyController = true;

		// If not any controller, the owning controller
		private PlayerIndex Controller = PlayerIndex.One;

		// True if the message box was canceled
		private bool Canceled = false;

		#endregion

		#region "Constructor"
        // --------------------------------------------------------------------------------
        //  Function:   *
        //  Purpose:    Constructor for the object. Creates the object based on params.
        //  Arguments:  param1  - a string containing the title of the message box
        //              param2  - a string containing the message of the message box
        //              param3  - a string for the first button
        //              param4  - a string for the second button
        //              param5  - a message handler to be notified of events. It is
        //                      sent MB_OK or MB_Cancel when the message box closes.
        //  Notes:      A button without text is not displayed.
        // --------------------------------------------------------------------------------
		public UIMessageBox(string Title, string Message, string ButtonAText, string ButtonBText, UIMessageHandler Handler)
		{
			AnyController = true;

			// Create the box for all controllers
			Create(Title, Message, ButtonAText, ButtonBText);

			Callback = Handler;
		}

		/// <summary>
		/// Constructor for the object. Creates the object based on params.
		/// </summary>
		/// <param name="ForController">The controller index that can access the message box.</param>
		/// <param name="Title">A string containing the title of the message box.</param>
		/// <param name="Message">A string containing the message of the message box.</param>
		/// <param name="ButtonAText">A string for the first button.</param>
		/// <param name="ButtonBText">A string for the second button.</param>
		/// <param name="Handler">A message handler to be notified of events. 
		/// It is sent MB_OK or MB_Cancel when the message box closes.</param>
		public UIMessageBox(PlayerIndex ForController, string Title, string Message, string ButtonAText, string ButtonBText, UIMessageHandler Handler)
		{
			// Create the box for just one controller
			AnyController = false;
			Controller = ForController;

			Create(Title, Message, ButtonAText, ButtonBText);

			Callback = Handler;
		}
		#endregion

		#region "Create Function"
		// --------------------------------------------------------------------------------
		//  Function:   Create()
		//  Purpose:    Sets up the message box before it is shown to the user.
		//  Arguments:  param1  - a string containing the title of the message box
		//              param2  - a string containing the message of the message box
		//              param3  - a string for the first button
		//              param4  - a string for the second button
		// --------------------------------------------------------------------------------
		private void Create(string Title, string Message, string ButtonAText, string ButtonBText)
		{
			// Create the window
			Background = new UIGridFrameWindow();

			// Get the window size
            int X = 0;
			int Y = 0;
			int Width = 1280;
            int Height = 400;

			// With a full-width box X is 0 and Y is (720 - 400) / 2 = 160, a first guess replaced
			// after the text is measured.
			X = (1280 - Width) / 2;
			Y = (720 - Height) / 2;

			// Create the message box window that will be drawn
			Background.CreateNoTitle(X, Y, Width, Height, @"MessageBoxes\Grid");

			// Set the info in the title and the message box
			TitleWindow = new UITextLabel();
			TitleWindow.SetUp(640, 0, Title, 1, Color.LightYellow);
            TitleWindow.Centered = UITextLabel.Center.LeftRight;

            Background.AddChild(TitleWindow);

			MessageWindow = new UITextBox();
			// The text box must exist and be filled before its line count is used to size the
			// window.
			MessageWindow.Setup(128, 55, 0, 0, 1024, Message, 1, Color.White, 7, "");

			Background.AddChild(MessageWindow);

			// Add our 2 buttons based on what the user passed in
			AButton = new UIPictureWindow();
			BButton = new UIPictureWindow();

			// Add default 
			AButton.SetUp(220, Background.Height - 45, @"MessageBoxes\Button32A");
			AButton.SetCaption(ButtonAText, UIPictureWindow.CaptionTypes.Right,
				1, Color.LightYellow);

			// This first layout depends on the first background's size and is redone below.
			BButton.SetUp(Background.Width - 20 - UISystem.GetTextLength(1, ButtonBText) - 20 - 5,
				Background.Height - 45, @"MessageBoxes\Button32B");
			BButton.SetCaption(ButtonBText, UIPictureWindow.CaptionTypes.Right,
				1, Color.LightYellow);

			// Add them to the window
			Background.AddChild(AButton);
			Background.AddChild(BButton);

			// Correct the height to display all of the message lines
			int BoxHeight = 65 + (UISystem.GetFontHeight(1) * MessageWindow.GetNumberOfTextLines()) + 20;

			// Add the button height only if there are buttons
			if (AButton.HasCaption() || BButton.HasCaption()) BoxHeight += 45;

			X = 0;
			// Centres the resized box vertically in the 720-pixel screen.
			Y = (720 - BoxHeight) / 2;

			// Re-create the background with a new individual height
			Background.CreateNoTitle(X, Y, Width, BoxHeight, @"MessageBoxes\Grid");

			AButton.SetUp(220, BoxHeight - 45, @"MessageBoxes\Button32A");
			AButton.SetCaption(ButtonAText, UIPictureWindow.CaptionTypes.Right,
				1, Color.LightYellow);

			// B sits 220 pixels in from the right edge, its icon and caption placed before that.
			BButton.SetUp(Background.Width - 220 - UISystem.GetTextLength(1, ButtonBText) - 20 - 5,
				Background.Height - 45, @"MessageBoxes\Button32B");
			BButton.SetCaption(ButtonBText, UIPictureWindow.CaptionTypes.Right,
				1, Color.LightYellow);

			// An empty caption hides the button, and Update ignores that button's press.
			if (!AButton.HasCaption()) AButton.SetVisible(false);
			if (!BButton.HasCaption()) BButton.SetVisible(false);

			FadingIn = true;
			FadingOut = false;
			FadeTimer = 0.0f;
			Canceled = false;
			Background.SetWindowAlpha(0.0f);
			// DimBefore is set so the windows behind are dimmed while the box is up.
			DimBefore = true;
		}
		#endregion

		#region "Public Functions"
		/// <summary>
		/// Allows the message box callback to be changed after construction.
		/// </summary>
		/// <param name="Handler">A message handler to be notified for events.</param>
		public void SetMessageHandler(UIMessageHandler Handler)
		{
			Callback = Handler;
		}

        // --------------------------------------------------------------------------------
        //  Function:   Update()
        //  Purpose:    checks for user input, fades the window in and out and sends
        //              the result to the handler when it has faded out.
        //  Arguments:  param1 - seconds passed since the last frame.
        //  Notes:      The method always returns true.
        // --------------------------------------------------------------------------------
		public override bool Update(float TimePassed)
		{
			if (FadingIn)
			{
				FadeTimer += TimePassed * 4.0f;

				if (FadeTimer >= 1.0f)
				{
					FadeTimer = 1.0f;
					FadingIn = false;
				}

				Background.SetWindowAlpha(FadeTimer);
			}

			// Fade out, then close and send the result
			if (FadingOut)
			{
				FadeTimer -= TimePassed * 4.0f;

				if (FadeTimer <= 0.0f)
				{
					FadeTimer = 0.0f;
					FadingOut = false;
					// The box pops before calling back, so the handler may push a new window on a
					// clean stack.
					UISystem.Windows.Pop();
					if (Canceled)
					{
						// Data1 carries the controller index; in the any-controller mode it is the
						// default PlayerIndex.One.
						Callback(GUID, UIMessages.MB_Cancel, (int)Controller, 0);
					}
					else
					{
						Callback(GUID, UIMessages.MB_OK, (int)Controller, 0);
					}
				}

				Background.SetWindowAlpha(FadeTimer);

				return true;
			}

			// Check for ok (A) or cancel (B)
			if (AnyController)
			{
				// A button works only if it has a caption, so a one-button OK box cannot be
				// cancelled with B.
				if (UISystem.InputSystem.HasABeenPressedOnAnyController() &&
                    AButton.HasCaption())
				{
					// OK Callback
					Canceled = false;
					FadeTimer = 1.0f;
					FadingOut = true;
					UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
				}

				if (UISystem.InputSystem.HasBBeenPressedOnAnyController() &&
                    BButton.HasCaption())
				{
					// Cancel Callback
					Canceled = true;
					FadeTimer = 1.0f;
					FadingOut = true;
					UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
				}
			}
			else
			{
				// As above, each button works only if it has a caption, but only on the owning pad.
				if (UISystem.InputSystem.APressed(Controller) &&
                    AButton.HasCaption())
				{
					// OK Callback
					Canceled = false;
					FadeTimer = 1.0f;
					FadingOut = true;
					UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
				}

				if (UISystem.InputSystem.BPressed(Controller) &&
                    BButton.HasCaption())
				{
					// Cancel Callback
					Canceled = true;
					FadeTimer = 1.0f;
					FadingOut = true;
					UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
				}
			}

			// Base update runs only while not fading out, since the fade-out branch returns first.
			base.Update(TimePassed);
			return true;
		}

		/// <summary>
		/// The Draws the message box.
		/// </summary>
		/// <param name="TimePassed">Seconds passed since the last frame.</param>
		public override void Draw(float TimePassed)
		{
			UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			Background.Draw(UISystem.DrawBatch);
			UISystem.DrawBatch.End();
		}

		#endregion
	}
}
