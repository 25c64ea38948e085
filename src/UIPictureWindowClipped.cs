/*
 * Draws one texture as a window whose drawn size can be cut to a fraction of its full width and
 * height. SetUp or SetPicture loads or takes the texture and records its full size in
 * SourceRectangle. SetClip derives ClippedRectangle from that full size. Draw uses the clipped
 * size for the destination while still sampling the whole texture, and then runs the base window's
 * drawing. SetOrigin and SetWindowAlpha set the anchor point and the tint alpha used by that draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
    public class UIPictureWindowClipped : UIWindow
    {
        internal Texture2D PictureBuffer;
        internal int DisplayWidth;
        internal int DisplayHeight;
        /// <summary>
        /// Full texture size, rebuilt by every SetUp and SetPicture overload; it is the base for
        /// each SetClip and the source for each draw.
        /// </summary>
        Rectangle SourceRectangle;
        /// <summary>
        /// Full size times the clip fractions; Draw reads only its width and height.
        /// </summary>
        Rectangle ClippedRectangle;
        Rectangle DestinationRectangle;
        public Color DrawColor = Color.White;
        Vector2 Origin = Vector2.Zero;

        public UIPictureWindowClipped()
        {

        }

        /// <summary>
        /// Each non-null child gets the same visibility through its own SetVisible, so hiding this
        /// window hides whatever hangs below it.
        /// </summary>
        public override void SetVisible(bool IsVisible)
        {
            Visible = IsVisible;

            if (Children == null)
                return;

            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] != null)
                {
                    Children[i].SetVisible(IsVisible);
                }
            }
        }

        public void SetPosition(int Left, int Top)
        {
            X = Left;
            Y = Top;
        }

        public void SetUp(int Left, int Top, Texture2D Picture)
        {
            X = Left;
            Y = Top;
            DimBefore = false;
            PictureBuffer = Picture;
            DisplayWidth = PictureBuffer.Width;
            DisplayHeight = PictureBuffer.Height;
            SizeBox.X = DisplayWidth;
            SizeBox.Y = DisplayHeight;
            DrawColor = Color.White;
            SourceRectangle = new Rectangle(0, 0, DisplayWidth, DisplayHeight);
            ClippedRectangle = SourceRectangle;

            Origin = Vector2.Zero;
        }

        /// <summary>
        /// The fractions apply to the full size, not the current clip, so calls don't compound: on
        /// a 40 by 100 texture, SetClip(1, 0.5) gives 40 by 50, and a later SetClip(1, 1) gives
        /// back 40 by 100.
        /// </summary>
        public void SetClip(float ClipX, float ClipY)
        {
            ClippedRectangle = SourceRectangle;

            ClippedRectangle.Width = (int)(ClippedRectangle.Width * ClipX);
            ClippedRectangle.Height = (int)(ClippedRectangle.Height * ClipY);
        }

        public void SetUp(int Left, int Top, string Picture)
        {
            X = Left;
            Y = Top;
            DimBefore = false;
             PictureBuffer = UISystem.Content.Load<Texture2D>(Picture);
             DisplayWidth = PictureBuffer.Width;
             DisplayHeight = PictureBuffer.Height;
             SizeBox.X = DisplayWidth;
             SizeBox.Y = DisplayHeight;
             DrawColor = Color.White;
             SourceRectangle = new Rectangle(0, 0, DisplayWidth, DisplayHeight);
             ClippedRectangle = SourceRectangle;
             Origin = Vector2.Zero;
        }

        /// <summary>
        /// Unlike SetUp, this leaves ClippedRectangle as it was, so the previous clipped size stays
        /// in use until SetClip is called again.
        /// </summary>
        public void SetPicture(string Picture)
        {
            DimBefore = false;
            PictureBuffer = UISystem.Content.Load<Texture2D>(Picture);
            DisplayWidth = PictureBuffer.Width;
            DisplayHeight = PictureBuffer.Height;
            SizeBox.X = DisplayWidth;
            SizeBox.Y = DisplayHeight;
            DrawColor = Color.White;
            SourceRectangle = new Rectangle(0, 0, DisplayWidth, DisplayHeight);
            Origin = Vector2.Zero;
        }

        public void SetPicture(Texture2D Picture)
        {
            DimBefore = false;
            PictureBuffer = Picture;
            DisplayWidth = PictureBuffer.Width;
            DisplayHeight = PictureBuffer.Height;
            SizeBox.X = DisplayWidth;
            SizeBox.Y = DisplayHeight;
            DrawColor = Color.White;
            SourceRectangle = new Rectangle(0, 0, DisplayWidth, DisplayHeight);
            Origin = Vector2.Zero;
        }

        public void SetOrigin(int Left, int Top)
        {
            Origin.X = Left;
            Origin.Y = Top;
        }

        internal override void Draw(SpriteBatch Batch)
        {
            Draw(Batch, 0, 0);
        }

        internal override void Draw(SpriteBatch Batch, int ParentX, int ParentY)
        {
            if (Visible == false)
                return;

            if (PictureBuffer != null && Visible)
            {
                DestinationRectangle.X = X + ParentX;
                DestinationRectangle.Y = Y + ParentY;
                DestinationRectangle.Width = ClippedRectangle.Width;
                DestinationRectangle.Height = ClippedRectangle.Height;
                // The full SourceRectangle is drawn into the clipped destination, so the picture
                // is scaled rather than cropped. A zero width or height, such as from a clip
                // fraction of 0, skips only this sprite; the base drawing below still runs.
                if (ClippedRectangle.Width != 0 && ClippedRectangle.Height != 0)
                    Batch.Draw(PictureBuffer, DestinationRectangle, SourceRectangle, DrawColor, 0.0f, Origin, SpriteEffects.None, 0.0f);
            }

            base.Draw(Batch, ParentX, ParentY);
        }

        public override void SetWindowAlpha(float Amount)
        {
            // Amount is taken as a 0 to 1 fraction and truncated to a byte: 0.5 gives 127.
            DrawColor.A = (byte)(255.0f * Amount);
            base.SetWindowAlpha(Amount);
        }
    }
}
