/*
 * Shows a vertical meter made of a fill bar cut to a fraction of its height, a frame drawn around
 * it and a number label, all children of one inner window placed at the given point. SetAmount
 * stores the fraction, applies it to the bar and sets the label. Update applies the stored
 * fraction again each frame. Draw wraps the inner window's drawing in its own Begin and End on the
 * shared batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
    public class UIFlightSimVerticalMeter : UIWindow
    {
        UIWindow Window = null;

        UIPictureWindowClipped FillBar = null;
        UIPictureWindow Frame = null;
        UITextLabel NumberText = null;

        float Amount = 0.0f;
        float BarSize = 0.0f;

        public UIFlightSimVerticalMeter(int x, int y)
        {
            Window = new UIWindow();
            Window.SetXY(x, y);

            FillBar = new UIPictureWindowClipped();
            FillBar.SetUp(0, 131, "HUD\\Meters\\Fill");
            FillBar.SetClip(1.0f, Amount);
            // Position and origin both use y 131, so the bar is placed by that point of its
            // texture rather than by its top-left corner.
            FillBar.SetOrigin(0, 131);
            Window.AddChild(FillBar);

            Frame = new UIPictureWindow();
            Frame.SetUp(-4, -4, "HUD\\Meters\\Frame");
            Window.AddChild(Frame);

            BarSize = FillBar.DisplayHeight;

            NumberText = new UITextLabel();
            NumberText.SetUp(-4, 131, "0", 5, Color.White);
            NumberText.Centered = UITextLabel.Center.LeftRight;
            Window.AddChild(NumberText);

            AddChild(Window);
        }

        /// <summary>
        /// BarAmount is the fraction of the bar's height to show: on a texture 100 pixels tall, 0.5
        /// gives a clipped height of (int)(100 * 0.5) = 50. Number only sets the label text.
        /// </summary>
        internal void SetAmount(int Number, float BarAmount)
        {
            Amount = BarAmount;
            FillBar.SetClip(1.0f, Amount);
            NumberText.SetText(Number.ToString());
        }

        void UpdateBar()
        {
            FillBar.SetClip(1.0f, Amount);
        }

        public override bool Update(float TimePassed)
        {
            UpdateBar();
            return false;
        }

        public override void Draw(float TimePassed)
        {
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            Window.Draw(UISystem.DrawBatch);
            UISystem.DrawBatch.End();
        }
    }
}
