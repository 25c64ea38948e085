namespace UILibrary
{
/// <summary>
/// A slider that goes from left to right.
/// </summary>
    public class UIHorizontalSlider : UIWindow
    {

        UIPictureWindowClipped FillBar = null;
        UIPictureWindow Marker = null;
        UIPictureWindow Frame = null;
        /// <summary>
        /// A fraction of the bar from 0 to 1. It drives both the fill clip and the marker position.
        /// </summary>
        float Amount = 0.5f;

        float BarSize = 0;
        int MarkerY = 0;

        /// <summary>
        /// Sets up the horizontal slider.
        /// </summary>
        /// <param name="x">The X position on the screen.</param>
        /// <param name="y">The Y position on the screen.</param>
        public UIHorizontalSlider(int x, int y)
        {
            Marker = new UIPictureWindow();
            Marker.SetUp(0, 0, "Options\\Marker");
            // The origin offsets the marker image so the marker is positioned by that point rather
            // than its top-left corner.
            Marker.Origin = new Microsoft.Xna.Framework.Vector2(12, 17);

            FillBar = new UIPictureWindowClipped();
            FillBar.SetUp(x, y, "Options\\BarFill");
            FillBar.SetClip(Amount, 1.0f);
            // The marker rides at half the bar's height, along the middle of the bar.
            MarkerY = FillBar.DisplayHeight / 2;

            Frame = new UIPictureWindow();
            // The frame is a child of the fill bar, offset (-4,-5) so it surrounds the bar.
            Frame.SetUp(-4, -5, "Options\\BarFrame");
            
            FillBar.AddChild(Frame);
            FillBar.AddChild(Marker);


            // The full unclipped width is read once and later scales Amount into a marker X
            // offset.
            BarSize = FillBar.DisplayWidth;
            AddChild(FillBar);
        }

        /// <summary>
        /// Sets the current slider amount.
        /// </summary>
        /// <param name="NewAmount">The slider percentage.</param>
        internal void SetAmount(float NewAmount)
        {
            // The value is not clamped. Only the fill updates here, and the marker moves on the
            // next Update.
            Amount = NewAmount;
            FillBar.SetClip(Amount, 1.0f);
        }

        /// <summary>
        /// Updates the slider caption and marker.
        /// </summary>
        private void UpdateBar()
        {
            
            FillBar.SetClip(Amount, 1.0f);
            // The marker X is the bar width times Amount. For example, 200 * 0.25 places it at 50.
            Marker.SetPosition((int)(BarSize * Amount), MarkerY);
        }
        #region Update and Draw
        
        /// <summary>
        /// Updates the operation.
        /// </summary>
        /// <param name="TimePassed">How much time has passed.</param>
        /// <returns>Whether it updated successfully or not.</returns>
        public override bool Update(float TimePassed)
        {
            UpdateBar();
            return false;
        }

        /// <summary>
        /// Draws the operation to the screen.
        /// </summary>
        /// <param name="TimePassed">How much time has passed.</param>
        public override void Draw(float TimePassed)
        {
            UISystem.DrawBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend,
                Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred,
                Microsoft.Xna.Framework.Graphics.SaveStateMode.SaveState);

            FillBar.Draw(UISystem.DrawBatch);

            UISystem.DrawBatch.End();
        }   
        #endregion
        
    }
}
