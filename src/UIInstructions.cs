using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
    /// <summary>
    /// Help screen pushed by the title screen and the pause menu: one picture of the controls with
    /// a B button to go back. It fades in, closes on B or Back and pops itself once faded out.
    /// </summary>
    public class UIInstructions : UIWindow
    {
        private UIPictureWindow Background = null;
        private UIPictureWindow BButton = null;

        public UIInstructions()
        {
            Background = new UIPictureWindow();
            Background.SetUp(119, 61, "Instructions\\Background");

            // Placed as a child so it fades with the picture; 9, 554 inside the picture is 128,
            // 615 on screen, where the wizard screens put their back button.
            BButton = new UIPictureWindow();
            BButton.SetUp(9, 554, "MessageBoxes\\Button32B");
            BButton.SetCaption("Back", UIPictureWindow.CaptionTypes.Right, 4, Color.LightYellow);
            Background.AddChild(BButton);

            DimBefore = true;
            FadingIn = true;
            Background.SetWindowAlpha(0);
            // Resets the controllers so that the button that opened this screen does not count as
            // a press on the first frame.
            UISystem.InputSystem.ResetControllers();
        }

        /// <summary>
        /// While fading it returns before reading any input, so a press only counts once the
        /// picture is fully shown.
        /// </summary>
        public override bool Update(float TimePassed)
        {
            if (FadingIn)
            {
                // At 4 per second the fade takes about a quarter of a second each way.
                FadeTimer += TimePassed * 4.0f;
                if (FadeTimer >= 1.0f)
                {
                    FadeTimer = 1.0f;
                    FadingIn = false;
                }
                Background.SetWindowAlpha(FadeTimer);
                return true;
            }

            if (FadingOut)
            {
                FadeTimer -= TimePassed * 4.0f;
                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                    FadingOut = false;

                    // The window below takes the input again from the next frame.
                    UISystem.Windows.Pop();
                }
                Background.SetWindowAlpha(FadeTimer);
                return true;
            }

            // Any pad closes it: the pause menu that opens it may belong to a pad other than the
            // active controller.
            if (UISystem.InputSystem.HasBBeenPressedOnAnyController() || UISystem.InputSystem.HasBackBeenPressedOnAnyController())
            {
                UISystem.SoundSystem.PlaySound((int)Sounds.ButtonClick);
                FadeTimer = 1.0f;
                FadingOut = true;
            }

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
