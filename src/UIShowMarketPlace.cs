using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
	/// <summary>
	/// Checks the controller's sign-in and purchase rights one step per Update, pushing a message
	/// box for the first check that fails, then opens the store.
	/// </summary>
	class UIShowMarketPlace : UIWindow
	{
		#region Variables
		/// <summary>
		/// Remember which controller we were originally using.
		/// </summary>
		private PlayerIndex Controller = PlayerIndex.One;

		/// <summary>
		/// Has the Marketplace shown?
		/// </summary>
		private bool Shown = false;

		/// <summary>
		/// Try to sign the user in?
		/// </summary>
		private bool TrySignIn = false;

		/// <summary>
		/// Delay before closing
		/// </summary>
		private float Delay = 0.0f;
		#endregion

		#region Construction
		/// <summary>	
		/// Constructor
		/// </summary>
		public UIShowMarketPlace(UIMessageHandler Handler, PlayerIndex ControllerIndex)
		{
			Controller = ControllerIndex;
			Callback = Handler;
			Shown = false;
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws the Window
		/// </summary>
		/// <param name="Batch"></param>
		internal override void Draw(SpriteBatch Batch)
		{
		}
		#endregion

		#region Input Handling
		/// <summary>
		/// Function to handle the return message from our parent message box.
		/// </summary>
		/// <param name="WindowGUID"></param>
		/// <param name="Message"></param>
		/// <param name="Data1"></param>
		/// <param name="Data2"></param>
		public void MessageBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
		{
			// User clicked Yes, we try signing in
			if (Message == UIMessages.MB_OK)
			{
				// The sign-in screen is pushed on the next Update rather than here, after the
				// message box has been closed.
				TrySignIn = true;
			}
			// User clicked No, we close down and return to normal.
			else
			{
				// Remove the Buy Me screen
				UISystem.Windows.Pop();

				// Tell the caller it's finished
				Callback(GUID, UIMessages.BuyMeScreenClosed, 0, 0);
			}
		}

		/// <summary>
		/// Function to handle the return message from our sign in screen.
		/// </summary>
		/// <param name="WindowGUID"></param>
		/// <param name="Message"></param>
		/// <param name="Data1"></param>
		/// <param name="Data2"></param>
		public void SignInBoxHandler(Guid WindowGUID, UIMessages Message, int Data1, int Data2)
		{
		}
		#endregion

		#region Updating
		/// <summary>
		/// Updates the Window
		/// </summary>
		/// <param name="TimePassed"></param>
		/// <returns></returns>
		public override bool Update(float TimePassed)
		{
			UISignIn		SignIn;
			SignedInGamer	Temp;

			// Need to delay before closing screen so the main scene doesn't get input
			if (Delay > 0.0f)
			{
				// Counts down by the frame time; with Delay 1.0 and 0.25 per frame, the screen
				// closes on the fourth Update.
				Delay -= TimePassed;
				if (Delay <= 0.0f)
				{
					// Remove the Buy Me screen
					UISystem.Windows.Pop();

					// Tell the caller it's finished
					Callback(GUID, UIMessages.BuyMeScreenClosed, 0, 0);
				}
				// Returns true on every frame of the countdown, including the closing one, so the
				// sign-in checks below never run again.
				return(true);
			}

			// Sign the user in?
			if (TrySignIn == true)
			{
				// Cleared first so the sign-in screen is pushed only once per request.
				TrySignIn = false;

				// Show the Signin screen
				SignIn = new UISignIn(new UIMessageHandler(SignInBoxHandler), Controller);
				UISystem.Windows.Push(SignIn);

				return(true);
			}

			try
			{
				// Sign in the user
				Temp = Gamer.SignedInGamers[Controller];
				// No profile on this controller; the Sign in answer comes back to
				// MessageBoxHandler as MB_OK and starts a sign-in.
				if (Temp == null)
				{
					UIMessageBox MessageBox = new UIMessageBox(
						Controller,
						"Unlock Game",
						"You must be signed into Xbox LIVE to purchase.",
						"Sign in",
						"Cancel",
						new UIMessageHandler(MessageBoxHandler));

					UISystem.Windows.Push(MessageBox);
					return (true);
				}
				else if (Temp.IsGuest == true)
				{
					// The empty first button text leaves Cancel as the only choice a guest has.
					UIMessageBox MessageBox = new UIMessageBox(
						Controller,
						"Unlock Game",
						"Guest accounts cannot purchase.",
						"",
						"Cancel",
						new UIMessageHandler(MessageBoxHandler));

					UISystem.Windows.Push(MessageBox);
					return (true);
				}
				else if (Temp.IsSignedInToLive == false)
				{
					UIMessageBox MessageBox = new UIMessageBox(
						Controller,
						"Unlock Game",
						"You must be signed into Xbox LIVE to purchase.",
						"Sign in",
						"Cancel",
						new UIMessageHandler(MessageBoxHandler));

					UISystem.Windows.Push(MessageBox);
					return (true);
				}
				else if (Temp.Privileges.AllowPurchaseContent == false)
				{
					UIMessageBox MessageBox = new UIMessageBox(
						Controller,
						"Unlock Game",
						"You must be signed into a Gamertag that is allowed to make purchases.",
						"Sign in",
						"Cancel",
						new UIMessageHandler(MessageBoxHandler));

					UISystem.Windows.Push(MessageBox);
					return (true);
				}
			}
			catch
			{
				UIMessageBox MessageBox = new UIMessageBox(
					Controller,
					"Unlock Game",
					"You must be signed into Xbox LIVE to purchase.",
					"",
					"Cancel",
					new UIMessageHandler(MessageBoxHandler));

				UISystem.Windows.Push(MessageBox);
				return (true);

			}

			// Wrap this in try / catch, just in case they don't have marketplace set up, some people disable it as a parental control or something
			try
			{
				// Show the MarketPlace
				Guide.ShowMarketplace(Controller);
				// Set only when the store actually opened; if it throws, Shown stays false, but the
				// close countdown below starts all the same.
				Shown = true;
			}
			catch
			{
			}

			// Close that particular window after a bit, also when the store could not be shown, so
			// the caller always hears BuyMeScreenClosed. One second of countdown before the screen
			// is removed, so input meant for the store does not reach the main scene.
			Delay = 1.0f;

			// The next Update enters the countdown branch first, so the store is tried only once.
			return(false);
		}
		#endregion
	}
}
