using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
    /// <summary>
    /// Picture drawn scaled and rotated about Origin, with an optional second picture shown in its
    /// place while ShowSecondImage is set, and an optional text caption beside it. Children are
    /// drawn on top, offset from the picture's position.
    /// </summary>
    public class UIPictureWindow : UIWindow
    {
        public enum CaptionTypes
        {
            Right
        }

        internal Texture2D PictureBuffer;
        private Texture2D SecondPictureBuffer;
        internal int DisplayWidth;
        internal int DisplayHeight;
        public Color DrawColor = Color.White;
        internal Vector2 Origin = Vector2.Zero;
        internal float ScaleX = 1.0f;
        internal float ScaleY = 1.0f;
        internal float Rotation = 0.0f;
        internal bool ShowSecondImage = false;
        private string CaptionText = "";
        private int CaptionFont;
        private Color CaptionColor;
        private Rectangle SourceRectangle;
        private Rectangle DestinationRectangle;
        private Vector2 CaptionPosition;

        // Gap in pixels between the picture's right edge and a Right caption.
        private const int CaptionGap = 5;

        public UIPictureWindow()
        {

        }

        /// <summary>
        /// Sets ScaleX and ScaleY together, so a caller that sets only Scale gets an even scale.
        /// Reading it gives ScaleX.
        /// </summary>
        internal float Scale
        {
            get { return ScaleX; }
            set
            {
                ScaleX = value;
                ScaleY = value;
            }
        }

        public void SetPosition(int Left, int Top)
        {
            X = Left;
            Y = Top;
        }

        public void SetUp(int Left, int Top, string Picture)
        {
            SetUp(Left, Top, UISystem.Content.Load<Texture2D>(Picture));
        }

        public void SetUp(int Left, int Top, Texture2D Picture)
        {
            X = Left;
            Y = Top;
            DimBefore = false;
            DrawColor = Color.White;
            SetPicture(Picture);
        }

        public void SetUp(int Left, int Top, string Picture, string SecondPicture)
        {
            SetUp(Left, Top, UISystem.Content.Load<Texture2D>(Picture), UISystem.Content.Load<Texture2D>(SecondPicture));
        }

        public void SetUp(int Left, int Top, Texture2D Picture, Texture2D SecondPicture)
        {
            SetUp(Left, Top, Picture);
            SecondPictureBuffer = SecondPicture;
        }

        public void SetPicture(string Picture)
        {
            SetPicture(UISystem.Content.Load<Texture2D>(Picture));
        }

        /// <summary>
        /// Only the picture and its size change. DrawColor, Origin and scale are kept, because
        /// callers swap pictures on centred, scaled buttons and during fades.
        /// </summary>
        public void SetPicture(Texture2D Picture)
        {
            PictureBuffer = Picture;
            DisplayWidth = PictureBuffer.Width;
            DisplayHeight = PictureBuffer.Height;
            SizeBox.X = DisplayWidth;
            SizeBox.Y = DisplayHeight;
        }

        /// <summary>
        /// Right is the only type: the caption sits beside the picture's right edge, centred on its
        /// height. An empty caption draws nothing and HasCaption reports false.
        /// </summary>
        public void SetCaption(string Text, CaptionTypes Type, int Font, Color Color)
        {
            CaptionText = Text;
            CaptionFont = Font;
            CaptionColor = Color;
        }

        public bool HasCaption()
        {
            return !string.IsNullOrEmpty(CaptionText);
        }

        internal override void Draw(SpriteBatch Batch)
        {
            Draw(Batch, 0, 0);
        }

        internal override void Draw(SpriteBatch Batch, int ParentX, int ParentY)
        {
            if (Visible == false)
                return;

            Texture2D Picture = ShowSecondImage ? SecondPictureBuffer : PictureBuffer;
            if (Picture != null)
            {
                // The scale goes into the destination size. Origin stays in texture pixels, so a
                // centred origin keeps the picture centred on its position at any scale.
                SourceRectangle = new Rectangle(0, 0, Picture.Width, Picture.Height);
                DestinationRectangle.X = X + ParentX;
                DestinationRectangle.Y = Y + ParentY;
                DestinationRectangle.Width = (int)(Picture.Width * ScaleX);
                DestinationRectangle.Height = (int)(Picture.Height * ScaleY);
                Batch.Draw(Picture, DestinationRectangle, SourceRectangle, DrawColor, Rotation, Origin, SpriteEffects.None, 0.0f);
            }

            if (HasCaption())
            {
                SpriteFont Font = UISystem.FontGlyphs[CaptionFont];
                CaptionPosition.X = X + ParentX + DisplayWidth + CaptionGap;
                CaptionPosition.Y = Y + ParentY + (DisplayHeight - Font.MeasureString(CaptionText).Y) / 2.0f;
                Batch.DrawString(Font, CaptionText, CaptionPosition, CaptionColor);
            }

            base.Draw(Batch, ParentX, ParentY);
        }

        /// <summary>
        /// Alpha is stored in DrawColor.A and the caption colour's A, so 0.5 gives 127.
        /// </summary>
        public override void SetWindowAlpha(float Amount)
        {
            DrawColor.A = (byte)(255.0f * Amount);
            CaptionColor.A = (byte)(255.0f * Amount);
            base.SetWindowAlpha(Amount);
        }

        /// <summary>
        /// Lowers the alpha by Amount of full opacity, stopping at 0 so the byte does not wrap
        /// back to opaque.
        /// </summary>
        public override void FadeWindowAlpha(float Amount)
        {
            DrawColor.A = (byte)Math.Max(0, DrawColor.A - (int)(255.0f * Amount));
            CaptionColor.A = (byte)Math.Max(0, CaptionColor.A - (int)(255.0f * Amount));
            base.FadeWindowAlpha(Amount);
        }
    }
}
