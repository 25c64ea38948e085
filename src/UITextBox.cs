using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

/****
 * UITextBox
 * 
 * A window that takes a large amount of text, formats it into lines, and
 * allows scrolling in an area.
 */
namespace UILibrary
{
    /// <summary>
    /// Read-only scrolling text window. Text is word-wrapped once at Setup into TextLines, and
    /// LinesToDisplay lines starting at FirstLineToDisplay are drawn.
    /// </summary>
    public class UITextBox : UIWindow
    {
		public String Text; //The whole text we are reading in
        private List<String> TextLines; //The text broken up into lines
        
        private Int32 TotalLines;
        private Int32 LinesToDisplay; //How much we show up on the screen at a time
        private Int32 FirstLineToDisplay; //How far down in the TextLines datastructure we want to read in to display. This is the index.
        private Int32 TextFont; //What font to output in
        private Color TextColor; //What color to use for the text while drawing

		public Boolean CenterLinesAcross = false;

        private List<UITextLabel> TextLinesDisplayed; //Different UITextLabels for each line of text to output

		private Int32 TextWidth; //How wide we are allowing the text to be
		private Int32 TextOffsetX; //X Padding within the window
		private Int32 TextOffsetY; //Y Padding within the window
		internal Texture2D BackgroundGrid; //a 3x3 grid picture that is used to make a expendable exterior wall
		private Int32 Width;
		private Int32 Height;

        public UITextBox()
        {
            
        }

        /// <summary>
        /// Sets up the information in this window.
        /// </summary>
        /// <param name="Left">What X position to draw the window at</param>
        /// <param name="Top">What Y position to draw the window at</param>
        /// <param name="TX">What amount of pixels to pad on the x axis inside the window</param>
        /// <param name="TY">What amount of pixels to pad on the y axis inside the window</param>
        /// <param name="MaxWidth">What total amount of pixels to use on the x axis.</param>
        /// <param name="Message">The text to display</param>
        /// <param name="MessageFont">What font number to draw with</param>
        /// <param name="MessageColor">Color to draw the text with</param>
        /// <param name="LinesToShow">How many lines to show</param>
        /// <param name="BackgroundTexture">What texture to use as a background, set to "" for none</param>
		public void Setup(Int32 Left, Int32 Top, Int32 TX, Int32 TY, Int32 MaxWidth, String Message, Int32 MessageFont, Color MessageColor, Int32 LinesToShow, String BackgroundTexture)
        {
		       FirstLineToDisplay = 0;
		       X = Left;
		       Y = Top;
		       Text = Message;
		       TextFont = MessageFont;
		       TextColor = MessageColor;
		       LinesToDisplay = LinesToShow;
		       // Padding comes off both sides. MaxWidth 300 with TX 10 leaves 280 pixels for text.
		       TextWidth = MaxWidth - TX * 2;
		       TextOffsetX = TX;
		       TextOffsetY = TY;


		       // One label per visible line, sized to LinesToShow.
		       TextLinesDisplayed = new List<UITextLabel>(LinesToDisplay);

		       for (Int32 i = 0; i < LinesToDisplay; i++)
		       {
		       		TextLinesDisplayed.Add(new UITextLabel());
		       }
		       TextLines = new List<String>(1);
		       // Wrapping needs TextFont and TextWidth, so it must run after they are assigned
		       // above.
		       BreakTextIntoLines();
		       UpdateDisplayedLines();
		       
		       // An empty name means no background. Any other name must load, or Content.Load
		       // throws here.
		       if(BackgroundTexture != "")
				   BackgroundGrid = UISystem.Content.Load<Texture2D>(BackgroundTexture);
				Width = MaxWidth;
				// Height fits exactly the visible lines plus top and bottom padding. For example,
				// 5 lines of a 20-pixel font with TY 8 gives 116.
				Height = LinesToDisplay * UISystem.GetFontHeight(TextFont) + TY * 2;
				SizeBox.X = Width;
				SizeBox.Y = Height;
		}

		public override void SetWindowAlpha(float Amount)
		{
			TextColor.A = (Byte)(255f * Amount);
			base.SetWindowAlpha(Amount);
		}

        private void UpdateDisplayedLines()
        {
            // The loop stops at the end of TextLines, so a short text with fewer lines than
            // LinesToDisplay is fine.
            for(Int32 i = 0; i < LinesToDisplay && FirstLineToDisplay + i < TextLines.Count; i++)
            { 
            }
        }

        /// <summary>
        /// Returns how many lines of text are in the window.
        /// </summary>
        public Int32 GetNumberOfTextLines()
        {
            return TextLines.Count;
        }

        /// <summary>
        /// Turns the arbitrary block of text in Text into a list of strings of a maximum width.
        /// Handle empty lines by putting in "^" for a space
        /// </summary>
        private void BreakTextIntoLines()
        {
            Boolean DoOuter = false;
			// Carriage returns become spaces, so CRLF and LF text split the same way. Newlines
			// themselves are only word gaps; a "^" word is what forces a line break.
			Text = Text.Replace('\r', ' ');
            // Consecutive separators produce empty words. These add extra spaces that the
            // collapsing below removes. Empty Text yields one empty word and so one empty line.
            String[] AllWords = Text.Split(new char[] { ' ', '\n' }); //get all of the words from the text
            String CandidateLine = "", BuildingLine = "";
            Boolean DoInner = false;
            Int32 i = 0;

            //build lines until every word has been used
            while (!DoOuter)
            { 
                DoInner = false;
                CandidateLine = "";
                BuildingLine = "";
                //keep adding words while they fit or until we have a complete line
                while (!DoInner)
                { 
                    // CandidateLine holds the line being built with the next word
                    // appended. It is what gets measured against TextWidth. The first word of a
                    // line is always taken, so a word wider than the box gets a line of its own.
                    CandidateLine = CandidateLine + AllWords[i] + " ";
                    if (UISystem.GetTextLength(TextFont, CandidateLine) < TextWidth || BuildingLine == "")
                    { 
                        BuildingLine = BuildingLine + AllWords[i] + " ";
                        i++;
                        if (i >= AllWords.Length)
                            DoInner = true;
                        // A word containing "^" ends the current line after being added, and the
                        // marker is blanked to a space.
                        if (BuildingLine.Contains("^"))
                        { //if a empty line
                            DoInner = true;
                            BuildingLine = BuildingLine.Replace('^',' ');
                        }
                    }
                    else
                    {
                        DoInner = true;
                        if (BuildingLine.Contains("^"))
                        { 
                            BuildingLine = BuildingLine.Replace('^', ' ');
                        }
                    }
                }

                // Each pass turns a run of n spaces into about n/2, so three passes collapse runs
                // of up to 8 spaces (8, 4, 2, 1).
                BuildingLine = BuildingLine.Replace("  ", " ");
                BuildingLine = BuildingLine.Replace("  ", " ");
                BuildingLine = BuildingLine.Replace("  ", " ");
                String FinalBuiltLine = String.Format("{0}", BuildingLine);
                // Removes the trailing space added after every word and any leading space from
                // blanked markers.
                FinalBuiltLine = FinalBuiltLine.Trim();
                TextLines.Add(FinalBuiltLine);
                if (i >= AllWords.Length)
                { //if we are at the last word in the text, there is no more LINES
                    DoOuter = true;
                }
            }
        }

        internal override void Draw(SpriteBatch Batch)
        {
			Draw(Batch,0,0);
		}

		internal override void Draw(SpriteBatch Batch, Int32 ParentX, Int32 ParentY)
		{
			if (BackgroundGrid != null)
			{
				RenderBackground(Batch, ParentX, ParentY);
			}

			for (Int32 i = 0; i < LinesToDisplay && FirstLineToDisplay + i < TextLines.Count; i++)
			{
				if(CenterLinesAcross == false)
					Batch.DrawString(UISystem.FontGlyphs[TextFont], TextLines[FirstLineToDisplay + i], new Vector2(TextOffsetX + X + ParentX, ParentY + Y + TextOffsetY + i * UISystem.GetFontHeight(TextFont)), TextColor);
				else
				{
					// Centres within the padded text width. For example, a 200-pixel line in a
					// 280-pixel area gets PosX 40.
					Int32 PosX = (TextWidth - (Int32)UISystem.FontGlyphs[TextFont].MeasureString(TextLines[FirstLineToDisplay + i]).X) / 2;
					Batch.DrawString(UISystem.FontGlyphs[TextFont], TextLines[FirstLineToDisplay + i], new Vector2(TextOffsetX + X + ParentX + PosX, ParentY + Y + TextOffsetY + i * UISystem.GetFontHeight(TextFont)), TextColor);
				}
			}
			base.Draw(Batch, ParentX, ParentY);
		}

		/// <summary>
		/// Unlike the grid frame window, cell size here is fixed at 16 pixels, so the background
		/// texture is expected to be a 64x64 grid. Width and Height should be at least 32.
		/// </summary>
		internal void RenderBackground(SpriteBatch Batch, Int32 ParentX, Int32 ParentY)
		{
			//Top Left
			Batch.Draw(BackgroundGrid, new Vector2(X + ParentX, Y + ParentY), new Rectangle(0, 0, 16, 16), Color.White);
			//Top
			Batch.Draw(BackgroundGrid, new Rectangle(16 + X + ParentX, Y + ParentY, Width - 32, 16), new Rectangle(16, 0, 32, 16), Color.White);
			//Top right
			Batch.Draw(BackgroundGrid, new Vector2(Width - 16 + X + ParentX, Y + ParentY), new Rectangle(48, 0, 16, 16), Color.White);

			//Left
			Batch.Draw(BackgroundGrid, new Rectangle(X + ParentX, 16 + Y + ParentY, 16, Height - 32), new Rectangle(0, 16, 16, 32), Color.White);

			//Middle
			Batch.Draw(BackgroundGrid, new Rectangle(16 + X + ParentX, 16 + Y + ParentY, Width - 32, Height - 32), new Rectangle(16, 16, 32, 32), Color.White);

			//Right
			Batch.Draw(BackgroundGrid, new Rectangle(Width - 16 + X + ParentX, 16 + Y + ParentY, 16, Height - 32), new Rectangle(48, 16, 16, 32), Color.White);

			//Bottom Left
			Batch.Draw(BackgroundGrid, new Vector2(X + ParentX, Height - 16 + Y + ParentY), new Rectangle(0, 48, 16, 16), Color.White);

			//Bottom
			Batch.Draw(BackgroundGrid, new Rectangle(16 + X + ParentX, Height - 16 + Y + ParentY, Width - 32, 16), new Rectangle(16, 48, 32, 16), Color.White);

			//Bottom Right
			Batch.Draw(BackgroundGrid, new Vector2(Width + X + ParentX - 16, Height - 16 + Y + ParentY), new Rectangle(48, 48, 16, 16), Color.White);
		}

        /// <summary>
        /// Goes up one line, if can
        /// </summary>
        public Boolean ScrollUp()
        { 
            if(FirstLineToDisplay == 0)
                return false;
            FirstLineToDisplay--;
            UpdateDisplayedLines();
            return true;
        }

        /// <summary>
        /// Goes down one line, if can
        /// </summary>
        public Boolean ScrollDown()
        {
            // Scrolling stops once the last line is on screen. With 10 lines and 4 shown, the
            // first visible index tops out at 6.
            if (FirstLineToDisplay + LinesToDisplay + 1 > TextLines.Count)
                return false;
            FirstLineToDisplay++;
            UpdateDisplayedLines();
            return true;
        }

        /// <summary>
        /// Goes up one page, if can
        /// </summary>
        public Boolean PageUp()
        {
            if (FirstLineToDisplay == 0)
                return false;
            else if(FirstLineToDisplay < LinesToDisplay)
            {
                FirstLineToDisplay = 0;
                UpdateDisplayedLines();
                return true;
            }
            else
            { 
                FirstLineToDisplay -= LinesToDisplay;
                // Snaps to a page boundary. First line 9 with 4 per page gives 9-4=5, which rounds
                // down to 4.
                FirstLineToDisplay = (FirstLineToDisplay / LinesToDisplay) * LinesToDisplay;
                if (FirstLineToDisplay < 0)
                    FirstLineToDisplay = 0;
                UpdateDisplayedLines();
                return true;
            }
        }

        /// <summary>
        /// Goes to the top
        /// </summary>
        public void GoToTop()
        {
            FirstLineToDisplay = 0;
            UpdateDisplayedLines();
        }

        /// <summary>
        /// Goes down one page, if can
        /// </summary>
        public Boolean PageDown()
        {
            // When the text has fewer lines than a page, the right side is negative, so this
            // always returns false.
            if (FirstLineToDisplay >= TextLines.Count - LinesToDisplay)
                return false;
            else
            {
                FirstLineToDisplay += LinesToDisplay;
                // Snaps down to a page boundary, then is clamped so the last page stays full.
                // First line 5 with 4 per page gives 9, then 8, capped at Count-4.
                FirstLineToDisplay = FirstLineToDisplay / LinesToDisplay * LinesToDisplay;
                if (FirstLineToDisplay > TextLines.Count - LinesToDisplay)
                    FirstLineToDisplay = TextLines.Count - LinesToDisplay;
                UpdateDisplayedLines();
                return true;
            }
        }
    }
}
