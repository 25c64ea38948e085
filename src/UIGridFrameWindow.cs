using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

/****
 * UIGridFrameWindow
 * 
 * Creates a window with a 3x3 grid of pixels for the exterior
 * boundary. Other elements that should share the same level (most elements) can be added
 * with this function.
 */
namespace UILibrary
{
    /// <summary>
    /// Framed window whose border is cut from a grid image four cells wide. The corners keep their
    /// size and the edges and middle stretch to fill Width by Height. It can slide sideways towards
    /// MoveToX.
    /// </summary>
    public class UIGridFrameWindow : UIWindow
    {
        public Int32 Width; //Width in pixels of the picture that is the full background
        public Int32 Height; //Height in pixels of the picture that is the full background
        public Boolean Autosize; //As the listboxes grow, dynamically update to the item list and keep the window to the proper size
		internal Texture2D BackgroundGrid; //a 3x3 grid picture that is used to make a expendable exterior wall
		internal Texture2D TitleGridBackground;

        public Int32 MoveToX = -1; //If not -1, after each time this window is displayed, it moves towards this X location
        public Int32 MoveToY = -1; //Target Y location, -1 if none
        public Int32 MoveSpeed = 2; //How quickly to move in X

        private Int32 CellSize = 0; //How big each indivdual grid is (1/4 the grid width)

        public UITextLabel Caption = null; //If there is a text string to draw on top

        Color DrawColor = Color.White; //What color to draw everything with

        public UIGridFrameWindow()
        {
            Autosize = false;
            BackgroundGrid = null;
            Visible = false;
            Caption = null;
        }

        public override bool Update(float SecondsPassed)
        {
            // -1 means no horizontal target. Only X moves here; MoveToY is not read in this
            // method.
            if (MoveToX != -1)
            {
                if (X > MoveToX)
                {
                    X -= MoveSpeed;
                    // Clamp so the last step lands exactly on the target instead of overshooting
                    // and bouncing back and forth each frame.
                    if (X < MoveToX)
                        X = MoveToX;
                }
                else if (X < MoveToX)
                {
                    X += MoveSpeed;
                    if (X > MoveToX)
                        X = MoveToX;
                }
            }
            base.Update(SecondsPassed);
            return false;
        }

        public override void SetWindowAlpha(float Amount)
        {
            // Amount is a 0..1 fraction scaled to a byte, so 0.5 gives alpha 127. Values outside
            // 0..1 wrap or overflow the byte cast.
            DrawColor.A = (Byte)(255f * Amount);
            base.SetWindowAlpha(Amount);
        }

		internal override void Draw(SpriteBatch Batch)
		{           
			// The frame and caption are skipped when no grid loaded or its texture was disposed.
			// Child windows still draw through the base call.
			if (BackgroundGrid != null && BackgroundGrid.IsDisposed == false)
			{
				// The top-level draw passes a zero parent offset, so the frame sits at X, Y
				// exactly.
				RenderBackground(Batch,0,0);
				if (Caption != null)
					Caption.Draw(Batch, X, Y);
			}
			base.Draw(Batch);
		}

		internal override void Draw(SpriteBatch Batch, Int32 ParentX, Int32 ParentY)
		{
			if (BackgroundGrid != null && BackgroundGrid.IsDisposed == false)
			{
				RenderBackground(Batch, ParentX, ParentY);
				if (Caption != null)
					Caption.Draw(Batch, X + ParentX, Y + ParentY);
			}
			base.Draw(Batch, ParentX, ParentY);
		}

		/// <summary>
		/// Creates a window frame with a grid for the frame, a centered title and everything else nested inside
		/// </summary>
		/// <param name="Left">How many pixels from the left of the content area</param>
		/// <param name="Top">How many pixels from the top of the content area</param>
		/// <param name="width">The width in pixels of the whole inner window</param>
		/// <param name="height">The height in pixels of the whole inner window</param>
		/// <param name="TitleName">What text to display in the title bar</param>
		/// <param name="TitleFontNumber">What font number to use to draw the title</param>
		/// <param name="TitleTextColor">What color to use to draw the title</param>
		/// <param name="TX">The x position for the title. If it is -1 it is considered centered</param>
		/// <param name="TY">The y position to draw the title</param>
		/// <param name="GridName">The texture name (without extension) to load for the grid image</param>
		public void CreateWithTitle(Int32 Left, Int32 Top, Int32 width, Int32 height, String TitleName, Int32 TitleFontNumber, Color TitleTextColor, Int32 TX, Int32 TY, String GridName)
        {
			X = Left;
			Y = Top;
            Width = width;
            Height = height;
            Caption = new UITextLabel();
            // TX and TY are given straight to the label. The caption draws at the window position,
            // so they act as offsets within the window.
            Caption.SetUp(TX, TY, TitleName, TitleFontNumber, TitleTextColor);

            SetBackgroundGrid(GridName);
            SizeBox.X = Width;
            SizeBox.Y = Height;
        }

        /// <summary>
        /// Sets the grid image to be used in the background
        /// </summary>
        /// <param name="GridName">The texture name to load from the content directory, no extension neccassary</param>
        public void SetBackgroundGrid(String GridName)
        {
            try
            {
				// Any load failure leaves BackgroundGrid null, which makes Draw skip the frame
				// instead of throwing. CellSize then keeps its previous value.
				BackgroundGrid = UISystem.Content.Load<Texture2D>(GridName);
                // The grid image is read as four equal columns and rows. A 64-pixel-wide texture
                // gives CellSize 16.
                CellSize = BackgroundGrid.Width / 4;
            }
            catch
            {
                BackgroundGrid = null;
            }
        }

        public void CreateNoTitle(Int32 Left, Int32 Top, Int32 width, Int32 height, String GridName)
        {
			X = Left;
			Y = Top;
            Width = width;
            Height = height;
            // An empty GridName means a frameless window.
            if (GridName != "")
                SetBackgroundGrid(GridName);
            else
                BackgroundGrid = null;
            SizeBox.X = Width;
            SizeBox.Y = Height;
        }

        public void Resize(Int32 Left, Int32 Top, Int32 width, Int32 height)
        {
			X = Left;
			Y = Top;
            Width = width;
            Height = height;
            // Position and size are stored before Compute runs and before SizeBox is updated, so
            // both see the new values.
            Compute();
            SizeBox.X = Width;
            SizeBox.Y = Height;
        }

        /// <summary>
        /// Source layout in cells: column or row 0 is a corner, 1..2 is a two-cell stretchable
        /// edge, 3 is the other corner. With CellSize 16 the top edge is source x 16..48, stretched
        /// to Width-32. Width and Height should be at least 2*CellSize, or the stretched rectangles
        /// get negative sizes.
        /// </summary>
        internal void RenderBackground(SpriteBatch Batch, Int32 ParentX, Int32 ParentY)
        {
            //Top Left
            Batch.Draw(BackgroundGrid, new Vector2(X + ParentX, Y + ParentY), new Rectangle(0, 0, CellSize, CellSize), DrawColor);
            //Top
            Batch.Draw(BackgroundGrid, new Rectangle(CellSize + X + ParentX, Y + ParentY, Width - CellSize * 2, CellSize), new Rectangle(CellSize, 0, CellSize * 2, CellSize), DrawColor);
            //Top right
            Batch.Draw(BackgroundGrid, new Vector2(Width - CellSize + X + ParentX, Y + ParentY), new Rectangle(CellSize * 3, 0, CellSize, CellSize), DrawColor);

            //Left
            Batch.Draw(BackgroundGrid, new Rectangle(X + ParentX, CellSize + Y + ParentY, CellSize, Height - CellSize * 2), new Rectangle(0, CellSize, CellSize, CellSize * 2), DrawColor);

            //Middle
            Batch.Draw(BackgroundGrid, new Rectangle(CellSize + X + ParentX, CellSize + Y + ParentY, Width - CellSize * 2, Height - CellSize * 2), new Rectangle(CellSize, CellSize, CellSize * 2, CellSize * 2), DrawColor);

            //Right
            Batch.Draw(BackgroundGrid, new Rectangle(Width - CellSize + X + ParentX, CellSize + Y + ParentY, CellSize, Height - CellSize * 2), new Rectangle(CellSize * 3, CellSize, CellSize, CellSize * 2), DrawColor);

            //Bottom Left
            Batch.Draw(BackgroundGrid, new Vector2(X + ParentX, Height - CellSize + Y + ParentY), new Rectangle(0, CellSize * 3, CellSize, CellSize), DrawColor);

            //Bottom
            Batch.Draw(BackgroundGrid, new Rectangle(CellSize + X + ParentX, Height - CellSize + Y + ParentY, Width - CellSize * 2, CellSize), new Rectangle(CellSize, CellSize * 3, CellSize * 2, CellSize), DrawColor);

            //Bottom Right
            Batch.Draw(BackgroundGrid, new Vector2(Width + X + ParentX - CellSize, Height - CellSize + Y + ParentY), new Rectangle(CellSize * 3, CellSize * 3, CellSize, CellSize), DrawColor);

        }

    }
}
