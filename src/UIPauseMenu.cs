using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace UILibrary
{
	/// <summary>
	/// Shows the pause menu to the user.
	/// </summary>
	public class UIPauseMenu : UIWindow
	{
		#region "Options Enum"
		/// <summary>
		/// Values double as indexes into Buttons and ButtonScale and as texture names, so the order
		/// must match the left-to-right layout and stay contiguous from 0 to Exit.
		/// </summary>
		private enum Options
		{
			Awards = 0,
			Ranks = 1,
			Options = 2,
			Help = 3,
			Restart = 4,
			Resume = 5,
			Exit = 6
		}
		#endregion

		#region "Private Fields"

		private UIGridFrameWindow Background = null;
		private UIPictureWindow Selected = null;
		private int SelectedButton = (int)Options.Awards;

		/// <summary>
		/// Both arrays are sized to Exit + 1; adding an option means growing both.
		/// </summary>
		private UIPictureWindow[] Buttons = new UIPictureWindow[7];
		private float[] ButtonScale = new float[7];

		private PlayerIndex Controller = PlayerIndex.One;
		private UIMessages ExitMessage = UIMessages.None;

		/// <summary>
		/// Set until the Start press that opened the menu is released, so that same press does not
		/// also select Resume.
		/// </summary>
		private bool FirstTimeThrough = true;

		#endregion

		#region "Constructor"

		/// <summary>
		/// Creates the window and initializes everything.
		/// </summary>
        /// <param name="Handler">The callback that is called to handle messages.</param>
        /// <param name="ActiveController">The controller index that started the session.</param>
        public UIPauseMenu(UIMessageHandler Handler, PlayerIndex ActiveController)
        {
			Callback = Handler;
			Controller = ActiveController;

			Background = new UIGridFrameWindow();
			Background.CreateNoTitle(0, 480, 1280, 170, @"MessageBoxes\Grid");
			Background.SetVisible(true);

			// Each button's texture is named after its enum value, for example "PauseMenu\Awards".
			Options op = Options.Awards;
			// The first button starts at full size; the constructor later selects Resume, so
			// Update shrinks this one and grows Resume.
			ButtonScale[0] = 1.0f;
			ButtonScale[1] = 0.75f;
			ButtonScale[2] = 0.75f;
			ButtonScale[3] = 0.75f;
			ButtonScale[4] = 0.75f;
			ButtonScale[5] = 0.75f;
			ButtonScale[6] = 0.75f;

			for (int i = 0; i < (int)Options.Exit + 1; i++)
			{
				Buttons[i] = new UIPictureWindow();
				Buttons[i].SetUp(225 + (160 * i), 120, @"PauseMenu\" + op.ToString());
				// The origin sits at the centre of a roughly 150-pixel icon, so positions and
				// scaling are taken around the centre.
				Buttons[i].Origin = new Vector2(75.0f, 75.5f);
				Buttons[i].Scale = ButtonScale[i];

				Background.AddChild(Buttons[i]);

				op = (Options)((int)op + 1);
			}

			// Change the ranking button to "Unlock" for the trial version
			if (Guide.IsTrialMode)
			{
                Buttons[(int)Options.Ranks].SetPicture(@"PauseMenu\Unlock");
			}

			// Add the selector button
			Selected = new UIPictureWindow();
			// The selector is added last so it draws above the buttons; its X is set by
			// UpdateButtonPositions.
			Selected.SetUp(0, 120, @"PauseMenu\Selected");
			Selected.Origin = new Vector2(75.0f, 75.5f);
			Selected.Scale = 1.0f;
			Background.AddChild(Selected);

			// The layout runs while SelectedButton is still Awards, so the selector starts over
			// the first button.
			UpdateButtonPositions();

			SelectedButton = (int)Options.Resume;

			Background.SetWindowAlpha(0.0f);
			FadingIn = true;
			FadingOut = false;

			// Clears held input so the button that opened the menu is not read again as a new
			// press.
			UISystem.InputSystem.ResetControllers();
		}

		/// <summary>
		/// This function re-positions the buttons based on their scale.
		/// </summary>
		private void UpdateButtonPositions()
		{
			// Restores the Ranks icon every layout pass unless in trial mode, where it stays as
			// Unlock.
			if (!Guide.IsTrialMode)
			{
				Buttons[(int)Options.Ranks].SetPicture(@"PauseMenu\Ranks");
			}

			int Start = 128;
			// XPos is the left edge plus half the first button's width, for example 128 + 75 = 203
			// at scale 1.0.
			int XPos = Start + (int)(75.05 * ButtonScale[0]);
			int RightSide = Start;

			for (int i = 0; i < (int)Options.Exit + 1; i++)
			{
				// Each button is centred half its scaled width past the previous right edge plus a
				// 10-pixel gap; at 0.75 a half-width is (int)56.29 = 56.
				Start += (int)(75.05 * ButtonScale[i]);
				Buttons[i].SetPosition(Start, 85);

				if (i == SelectedButton)
				{
					Selected.SetPosition(Start, 85);
				}

				RightSide = Start;
				Start += 10 + (int)(75.05 * ButtonScale[i]);
			}

			// The first pass only measures where the last centre lands; Divide is the shift that
			// centres the whole row on the 1280-pixel screen.
			int Divide = (1280 - RightSide - XPos) / 2;

			Start = 128;

			for (int i = 0; i < (int)Options.Exit + 1; i++)
			{
				Start += (int)(75.05 * ButtonScale[i]);
				Buttons[i].SetPosition(Start + Divide, 85);

				if (i == SelectedButton)
				{
					Selected.SetPosition(Start + Divide, 85);
				}
				RightSide = Start;
				Start += 10 + (int)(75.05 * ButtonScale[i]);
			}
		}

		/// <summary>
		/// This message box handler will close the pause menu when you say "Yes"
		/// </summary>
		/// <param name="WindowGUID">The id of the message box.</param>
		/// <param name="Message">The message sent back.</param>
		/// <param name="Data1">Extra 32-bit data sent along with the message.</param>
		/// <param name="Data2">Extra 32-bit data sent along with the message.</param>
		public void QuitMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
		{
			if (Message == UIMessages.MB_OK)
			{
				// Clicked yes, so close down the pause menu
				FadingOut = true;
			}
		}

		/// <summary>
		/// This message box handler does nothing. It just returns to the pause menu.
		/// </summary>
		/// <param name="WindowGUID">The id of the message box.</param>
		/// <param name="Message">The message sent back.</param>
		/// <param name="Data1">Extra 32-bit data sent along with the message.</param>
		/// <param name="Data2">Extra 32-bit data sent along with the message.</param>
		public void DefaultMessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
		{
		}
		#endregion

		#region "Public Functions"
		/// <summary>
		/// This function checks for input and updates the menu.
		/// </summary>
        /// <param name="TimePassed">Seconds passed since the last frame.</param>
		/// <returns>Always true.</returns>
		public override bool Update(float TimePassed)
		{
			// Nothing else runs, including the fade-in, until Start is released.
			if (FirstTimeThrough)
			{
				// Wait until the start button is released
				if (!UISystem.InputSystem.IsStartPressed(Controller))
					FirstTimeThrough = false;
				return true;
			}

			if (FadingIn)
			{
				// Multiplying by 4 gives a fade of about a quarter of a second.
				FadeTimer += TimePassed * 4.0f;

				if (FadeTimer >= 1.0f)
				{
					FadeTimer = 1.0f;
					FadingIn = false;
				}

				Background.SetWindowAlpha(FadeTimer);
			}

			if (FadingOut)
			{
				FadeTimer -= TimePassed * 4.0f;

				if (FadeTimer <= 0.0f)
				{
					FadeTimer = 0.0f;
					FadingOut = false;
					// The menu pops itself before the save and the callback, so a window the
					// callback pushes goes on top of the stack.
					UISystem.Windows.Pop();

					// Save the data before the window go switch
					UISystem.SavePlayerData();

					// ExitMessage is None unless an action set it, so that value is reported when
					// it fades out without one.
					Callback(GUID, ExitMessage, 0, 0);
				}

				Background.SetWindowAlpha(FadeTimer);

				return true;
			}

			// Pick a new option				
			if (UISystem.InputSystem.DPadRightPressed(Controller))
			{
				// Selection wraps at both ends of the row.
				if (SelectedButton < (int)Options.Exit)
				{
					SelectedButton += 1;
					UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
				}
				else
				{
					SelectedButton = (int)Options.Awards;
					UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
				}
			}

			if (UISystem.InputSystem.DPadLeftPressed(Controller))
			{
                if (SelectedButton > (int)Options.Awards)
				{
					SelectedButton -= 1;
					UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
				}
				else
				{
					SelectedButton = (int)Options.Exit;
					UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
				}
			}

			if (ThumbstickTimer > 0.0f)
			{
				ThumbstickTimer -= TimePassed;
				if (ThumbstickTimer < 0.0f) ThumbstickTimer = 0.0f;
			}

			// Stick movement repeats at most every 0.25 seconds while held; the D-pad is not
			// throttled.
			if (ThumbstickTimer == 0.0f)
			{
				if (UISystem.InputSystem.GetLeftStickXPosition(Controller) > 0.1f)
				{
					// Move Right, the thumb stick is going to the right
					if (SelectedButton < (int)Options.Exit)
					{
						SelectedButton += 1;
						UISystem.SoundSystem.PlaySound((int)Sounds.Blip);

						ThumbstickTimer = 0.25f;
					}
					else
					{
						SelectedButton = (int)Options.Awards;
						UISystem.SoundSystem.PlaySound((int)Sounds.Blip);

						ThumbstickTimer = 0.25f;
					}
				}

				if (UISystem.InputSystem.GetLeftStickXPosition(Controller) < -0.1f)
				{
					// Move Left, the thumb stick is going to the Left
                    if (SelectedButton > (int)Options.Awards)
					{
						SelectedButton -= 1;
						UISystem.SoundSystem.PlaySound((int)Sounds.Blip);

						ThumbstickTimer = 0.25f;
					}
					else
					{
						SelectedButton = (int)Options.Exit;
						UISystem.SoundSystem.PlaySound((int)Sounds.Blip);

						ThumbstickTimer = 0.25f;
					}
				}
			}

			for (int i = 0; i < (int)Options.Exit + 1; i++)
			{
				if (i == SelectedButton)
				{
					// Maybe increase scale
					if (ButtonScale[i] < 1.0f)
					{
						// Scale moves 1.0 per second, so the 0.75-to-1.0 swing takes about a
						// quarter of a second.
						ButtonScale[i] += TimePassed;
						if (ButtonScale[i] > 1.0f) ButtonScale[i] = 1.0f;
					}
				}
				else
				{
					// Decrease the scale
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

			// Back and B close the menu the same way Resume does.
			if (UISystem.InputSystem.BackPressed(Controller) || UISystem.InputSystem.BPressed(Controller))
			{
				// Add a sound
				UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);

				// Close the menu
				FadeTimer = 1.0f;
				FadingOut = true;

				ExitMessage = UIMessages.PauseMenuClosed;
			}

			if (UISystem.InputSystem.StartPressed(Controller) || UISystem.InputSystem.APressed(Controller))
			{
				// Add a sound
				UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);

				// Check which one is selected
				if (SelectedButton == (int)Options.Options)
				{
					// Pushed windows get Callback so their results go to the menu's owner.
					UIOptionsWindow OptionsWindow = new UIOptionsWindow(Callback, Controller);
					UISystem.Windows.Push(OptionsWindow);
				}

				if (SelectedButton == (int)Options.Help)
				{
					UIInstructions Instruct = new UIInstructions();
                    UISystem.Windows.Push(Instruct);
				}

				if (SelectedButton == (int)Options.Ranks)
				{
					if (Guide.IsTrialMode)
					{
						// Show the buy message box
						UIShowMarketPlace Buy = new UIShowMarketPlace(DefaultMessageBoxHandler, Controller);
                        UISystem.Windows.Push(Buy);
					}
					else
					{
                        // Show the rankings window now for the active game mode
                        UIRankingsWindow Ranks = null;
                        if (UISystem.LocationType == Options_GameType.BombDrop) Ranks = new UIRankingsWindow(Callback, Controller, UIRankingsWindow.RankModes.BombDrop);
                        if (UISystem.LocationType == Options_GameType.FreeFlight) Ranks = new UIRankingsWindow(Callback, Controller, UIRankingsWindow.RankModes.Race);
                        if (UISystem.LocationType == Options_GameType.Pickups) Ranks = new UIRankingsWindow(Callback, Controller, UIRankingsWindow.RankModes.BalloonPop);
                        if (UISystem.LocationType == Options_GameType.Race) Ranks = new UIRankingsWindow(Callback, Controller, UIRankingsWindow.RankModes.Race);

						// If LocationType matches none of the four modes, Ranks stays null and
						// null is pushed.
						UISystem.Windows.Push(Ranks);
					}
				}

				if (SelectedButton == (int)Options.Awards)
				{
					UIAwardsWindow Awards = new UIAwardsWindow(Callback);
                    UISystem.Windows.Push(Awards);
				}

				if (SelectedButton == (int)Options.Exit)
				{
					// Show the exit confirmation message box
					UIMessageBox Exit = new UIMessageBox("Quit Game:", "Are you sure you want to exit to the title screen?",
								"Yes", "No", QuitMessageBoxHandler);
					// Stored before the box is shown; only a Yes answer starts the fade-out that
					// reports it.
					ExitMessage = UIMessages.ExitToTitleRequested;
					UISystem.Windows.Push(Exit);
				}

				if (SelectedButton == (int)Options.Restart)
				{
					// Show the restart confirmation message box
					UIMessageBox Restart = new UIMessageBox("Quit Game:", "Are you sure you want to restart the current level?",
								"Yes", "No", QuitMessageBoxHandler);
					// Restart reuses the quit handler, so the stored message tells the two apart.
					ExitMessage = UIMessages.RestartLevelRequested;
					UISystem.Windows.Push(Restart);
				}

				if (SelectedButton == (int)Options.Resume)
				{
					FadeTimer = 1.0f;
					FadingOut = true;
					ExitMessage = UIMessages.PauseMenuClosed;
				}
			}

			// Update the button positions
			UpdateButtonPositions();

			return true;
		}

		/// <summary>
		/// Draw the Window.
		/// </summary>
        /// <param name="TimePassed">Seconds passed since the last frame.</param>
		public override void Draw(float TimePassed)
		{
			// SaveState restores the device state after the batch, so other drawing is unaffected.
			UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			Background.Draw(UISystem.DrawBatch);
			UISystem.DrawBatch.End();
		}

		#endregion
	}
}
