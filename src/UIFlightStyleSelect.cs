/*
 * Shows a two-image choice between easy and full flight controls: it fades in, lets the active
 * controller flip the choice left or right, and fades out when A is pressed. The choice is held
 * directly in UISystem.CurrentPlayerData.EasyFly, so each toggle is written there at once. Only
 * when the fade-out ends does the window report the setting through the callback, mark
 * SelectedFlightType, save player data and release its own ContentManager. A sign-in change skips
 * all of that and exits to the title.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace UILibrary
{
    public class UIFlightStyleSelect : UIWindow
    {
        /// <summary>
        /// Static, so each new instance replaces it. The constructor builds a fresh manager on the
        /// shared service provider, so Unload here frees only what this screen loaded.
        /// </summary>
        internal static ContentManager Content;
        UIPictureWindow Background = null;
        PlayerIndex Controller = PlayerIndex.One;

        public UIFlightStyleSelect(UIMessageHandler Handler, PlayerIndex ActiveController, ContentManager cm)
        {
            Callback = Handler;
            Controller = ActiveController;
            Content = new ContentManager(cm.ServiceProvider);
            Content.RootDirectory = "Content\\UILibrary";

            Background = new UIPictureWindow();
            Background.SetUp(119, 61, Content.Load<Texture2D>("FlightMode\\Arcade"), Content.Load<Texture2D>("FlightMode\\Realistic"));
            Background.SetWindowAlpha(0);

            // Picks the image that matches the stored setting before the first frame is drawn;
            // Update repeats this after input each frame.
            if (UISystem.CurrentPlayerData.EasyFly) Background.ShowSecondImage = false;
            else Background.ShowSecondImage = true;

            FadingIn = true;
        }

        public override bool Update(float TimePassed)
        {
            // A sign-in change returns to the title screen and releases the content, as the other
            // wizard screens do.
            if (UISystem.SignInChanged)
            {
                // Exceptions from Unload or Dispose are swallowed, so the pop and the exit message
                // still happen.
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

            if (FadingIn)
            {
                // FadeTimer rises by four times TimePassed, so the fade-in spans a quarter of
                // whatever unit TimePassed counts in. Returning here means input is ignored until
                // alpha reaches 1.
                FadeTimer += TimePassed * 4f;
                if (FadeTimer >= 1)
                {
                    FadeTimer = 1;
                    FadingIn = false;
                    
                }
                Background.SetWindowAlpha(FadeTimer);
                return true;
            }
            if (FadingOut)
            {
                FadeTimer -= TimePassed * 4f;
                if (FadeTimer <= 0)
                {
                    FadeTimer = 0;
                    FadingOut = false;
                    // Runs once, at the end of the fade-out: the window leaves the stack, the
                    // callback learns the final setting, and the flag and save record that a
                    // flight type has been chosen.
                    UISystem.Windows.Pop();
                    if (UISystem.CurrentPlayerData.EasyFly) Callback(this.GUID, UIMessages.OptionsEasyFlightOn, 0, 0);
                    else Callback(this.GUID, UIMessages.OptionsEasyFlightOff, 0, 0);
                    UISystem.CurrentPlayerData.SelectedFlightType = true;
                    UISystem.SavePlayerData();

                    try
                    {
                        Content.Unload();
                        Content.Dispose();
                    }
                    catch
                    {
                    }
                }
                Background.SetWindowAlpha(FadeTimer);
                return true;
            }

            if (ThumbstickTimer > 0)
            {
                ThumbstickTimer -= TimePassed;
                if (ThumbstickTimer < 0) ThumbstickTimer = 0;
            }

            if (UISystem.CurrentPlayerData.EasyFly)
            {
                // Right only switches off from on, and left only switches on from off, so a held
                // stick changes the setting once and then stops, like a two-position switch.
                if (UISystem.InputSystem.DPadRightPressed(Controller) || ((ThumbstickTimer == 0) && (UISystem.InputSystem.GetLeftStickXPosition(Controller) > 0.1f)))
                {
                    UISystem.CurrentPlayerData.EasyFly = false;
                    ThumbstickTimer = 0.05f;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                }
            }
            if (!UISystem.CurrentPlayerData.EasyFly)
            {
                if (UISystem.InputSystem.DPadLeftPressed(Controller) || ((ThumbstickTimer == 0) && (UISystem.InputSystem.GetLeftStickXPosition(Controller) < -0.1f)))
                {
                    UISystem.CurrentPlayerData.EasyFly =true;
                    ThumbstickTimer = 0.05f;
                    UISystem.SoundSystem.PlaySound((int)Sounds.Blip);
                }
            }
            if (UISystem.InputSystem.APressed(Controller))
            {
                // Fade-out starts from full alpha. Nothing is saved until the fade ends.
                FadeTimer = 1;
                FadingOut = true;
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
            }

            if (UISystem.CurrentPlayerData.EasyFly) Background.ShowSecondImage = false;
            else Background.ShowSecondImage = true;

            return true;
        }

        public override void Draw(float TimePassed)
        {
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            Background.Draw(UISystem.DrawBatch);
            UISystem.DrawBatch.End();
        }
    }

}
