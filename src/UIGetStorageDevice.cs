using System;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace UILibrary
{
	/// <summary>
	/// Shows the window to get the storage device for saving.
	/// </summary>
	public class UIGetStorageDevice : UIWindow
	{
		#region "Constructor"

		/// <summary>
		/// For a single controller
		/// </summary>
		public UIGetStorageDevice(UIDeviceMessage Handler, PlayerIndex ControllerIndex)
		{
			// Per-player saves need the player signed in; Global skips the sign-in check.
			Controller = ControllerIndex;
			DeviceCallback = Handler;
			Global = false;
		}

		/// <summary>
		/// For Global Save Device such as Hi Scores
		/// </summary>
		public UIGetStorageDevice(UIDeviceMessage Handler)
		{
			DeviceCallback = Handler;
			Global = true;
		}

		#endregion

		#region "Private Fields"
		UIDeviceMessage DeviceCallback = null;
		PlayerIndex Controller;
		StorageDevice Device = null;

		bool GuideIsOpen = false;
		bool Global = false;
		#endregion

		#region "Overloads"

		/// <summary>
		/// Doesn't draw anything.
		/// </summary>
		/// <param name="Batch">The SpriteBatch to use for drawing. MUST BE ALREADY BEGUN</param>
		internal override void Draw(SpriteBatch Batch)
		{
			// Nothing drawn in this one...
		}

		#endregion

		#region "Private Functions"

		/// <summary>
		/// Called when the guide asks for the storage device.
		/// </summary>
		/// <param name="result">Async results that need to be sent to EndShowStorageDeviceSelector()</param>
		public void FinishedSetStorageDevice(IAsyncResult result)
		{
			// This completion may run outside Update; the window is popped and the callback gets a
			// device, or null if none was chosen.
			Device = Guide.EndShowStorageDeviceSelector(result);

			if (Device != null)
			{
                UISystem.Windows.Pop();
				DeviceCallback(Device);
			}
			else
			{
				UISystem.Windows.Pop();
				DeviceCallback(Device);
			}
		}

		/// <summary>
		/// For sign in, does nothing so user can try again.
		/// </summary>
		/// <param name="WindowGUID">GUID of the Message Box</param>
		/// <param name="Message">The message result.</param>
		/// <param name="Data1">Extra data sent along with the message.</param>
		/// <param name="Data2">Extra data sent along with the message.</param>
		public void SignInHandler(Guid WindowGUID, UIMessages Message,
								int Data1, int Data2)
		{
			// Nothing, just go back
		}

		/// <summary>
		/// Handles when the message box closes.
		/// </summary>
		/// <param name="WindowGUID">GUID of the Message Box</param>
		/// <param name="Message">The message result.</param>
		/// <param name="Data1">Extra data sent along with the message.</param>
		/// <param name="Data2">Extra data sent along with the message.</param>
		public void SignInMessageBoxHandler(Guid WindowGUID, UIMessages Message,
								int Data1, int Data2)
		{
			// OK opens sign-in and leaves this window on the stack so the sign-in check repeats in
			// Update; cancel pops it and reports no device.
			if (Message == UIMessages.MB_OK)
			{
				UISignIn SignIn = new UISignIn(SignInHandler, Controller);
				UISystem.Windows.Push(SignIn);
			}
			else
			{
                // Return no device, if canceled
                UISystem.Windows.Pop();
                DeviceCallback(null);
			}
		}
		#endregion

		#region "Public Functions"

		/// <summary>
		/// This updates the window.
		/// </summary>
		/// <param name="TimePassed">The amount of time that has passed.</param>
		/// <returns>Always false.</returns>
		public override bool Update(float TimePassed)
		{
			if (!Global)
			{
				// Make sure the player is signed in before bringing up the storage selection
				try
				{
					// Indexing signed-in gamers can throw or give null when nobody is signed in;
					// both cases show the sign-in box.
					SignedInGamer Player = Gamer.SignedInGamers[Controller];
					if (Player == null)
					{
						// Bring up the message box
						UIMessageBox Signin = new UIMessageBox(Controller,
							"Sign In Required",
							"You need to be signed into a Gamertag to save your data.",
							"Sign In", "Don't Save", SignInMessageBoxHandler);
						UISystem.Windows.Push(Signin);
						return false;
					}
				}
				catch
				{
					// Bring up the message box
					UIMessageBox Signin = new UIMessageBox(Controller,
						"Sign In Required",
						"You need to be signed into a Gamertag to save your data.",
						"Sign In", "Don't Save", SignInMessageBoxHandler);
					UISystem.Windows.Push(Signin);
					return false;
				}
			}

			// The selector is opened once; GuideIsOpen is set only after the begin call succeeds,
			// so a busy guide is retried on the next frame.
			if (!GuideIsOpen)
			{
				try
				{
					if (Global) Guide.BeginShowStorageDeviceSelector(FinishedSetStorageDevice, "");
					else Guide.BeginShowStorageDeviceSelector(Controller, FinishedSetStorageDevice, "");
					GuideIsOpen = true;
				}
				catch
				{
					// The guide is busy, try again next update
				}
			}

			// Returns false on every frame.
			return false;
		}

		#endregion
	}
}
