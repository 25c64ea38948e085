/*
 * Builds a horizontal meter from three pictures: a background placed at the given screen position,
 * a fill bar nested 8 by 5 pixels inside it, and a frame at the background's origin. SetAmount
 * stores a new level and clips the fill bar to it, and Update clips it again from the stored
 * Amount every frame. Draw opens its own sprite batch and draws only the background, to which the
 * bar and frame were added as children.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace UILibrary
{
    public class UIMeter : UIWindow
    {
        private UIPictureWindowClipped FillBar = null; //The actual meter of how much fuel there is
        private UIPictureWindow Background = null; //Counter
        private UIPictureWindow Frame = null; //the frame around the meter
        private Single Amount = 0.5f; //How much fuel there is
        private Single BarSize = 0f; //How wide the center bar is
        
        public UIMeter(Int32 x, Int32 y)
        {
            Background = new UIPictureWindow();
            Background.SetUp(x, y, "HUD\\MeterBackground");
            FillBar = new UIPictureWindowClipped();
            FillBar.SetUp(8, 5, "HUD\\MeterFill");
            // The starting Amount of 0.5 goes in as the first clip value, and the second is held
            // at 1.
            FillBar.SetClip(Amount, 1f);
            Frame = new UIPictureWindow();
            Frame.SetUp(0, 0, "HUD\\MeterFrame");
            Background.AddChild(FillBar);
            Background.AddChild(Frame);
            BarSize = FillBar.DisplayWidth;
            AddChild(Background);
        }

        internal void SetAmount(Single NewAmount)
        {
            Amount = NewAmount;
            FillBar.SetClip(Amount, 1f);
        }

        private void UpdateBar()
        {
            FillBar.SetClip(Amount, 1f);
        }

        /// <summary>
        /// Clips the bar again each frame and returns false without calling base.Update.
        /// </summary>
        public override Boolean Update(float TimePassed)
        {
            UpdateBar();
            return false;
        }

        public override void Draw(float TimePassed)
        {
            // The batch is begun and ended here, so this must not be called while
            // UISystem.DrawBatch is already between Begin and End, or XNA throws.
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            Background.Draw(UISystem.DrawBatch);
            UISystem.DrawBatch.End();
        }

    }
}
