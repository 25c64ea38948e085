/*
 * Displays one line of text, or a prebuilt texture when Buffer is set, at an anchor point that can
 * be centered on either axis or right-justified. SetUp and SetText store the caption and call
 * Compute, which records the drawn size in SizeBox. The two Draw overloads repeat the same
 * placement, one adding a parent offset. Both measure with UISystem.FontGlyphs[TextFont], so
 * TextFont must index a loaded font whenever Buffer is null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
	public sealed class UITextLabel : UIWindow
	{
		/// <summary>
		/// Selects the axes on which half the label's size is subtracted, so that X/Y mark the
		/// label's centre instead of its top-left corner.
		/// </summary>
		public enum Center
		{
			None,
			UpDown,
			LeftRight,
			All
		}

		/// <summary>
		/// Only Right changes placement: it moves the label left by its full width, so X marks its
		/// right edge. Left and None both draw from X.
		/// </summary>
		public enum Justify
		{
			None,
			Left,
			Right
		}

		internal int TextFont;

		public Microsoft.Xna.Framework.Graphics.Color NormalColor;

		/// <summary>
		/// When non-null, this texture is drawn instead of Text, and its dimensions replace the
		/// measured text size.
		/// </summary>
		public Microsoft.Xna.Framework.Graphics.Texture2D Buffer;

		private Microsoft.Xna.Framework.Vector4 NormalColorVector = Microsoft.Xna.Framework.Vector4.Zero;

		private Microsoft.Xna.Framework.Vector2 TempV2;

		public string Text = "";

		public UITextLabel.Justify Justification = UITextLabel.Justify.None;

		public UITextLabel.Center Centered = UITextLabel.Center.None;

		public UITextLabel()
		{
		}

		public void SetUp(int Left, int Top, string Caption, int CaptionFont, Microsoft.Xna.Framework.Graphics.Color DisplayColor)
		{
			this.X = Left;
			this.Y = Top;
			this.Text = Caption;
			this.TextFont = CaptionFont;
			this.NormalColor = DisplayColor;
			this.NormalColorVector = this.NormalColor.ToVector4();
			this.RenderTextItem();
			this.Compute();
		}

		/// <summary>
		/// Scales the amount into 0..255 on NormalColor before the base window applies it. For
		/// example, 0.5 gives 127 after truncation.
		/// </summary>
		public override void SetWindowAlpha(float Amount)
		{
			this.NormalColor.A = (byte)(255f * Amount);
			base.SetWindowAlpha(Amount);
		}

		/// <summary>
		/// Calls Compute again, so SizeBox follows the new caption.
		/// </summary>
		public void SetText(string NewCaption)
		{
			this.Text = NewCaption;
			this.RenderTextItem();
			this.Compute();
		}

		private void RenderTextItem()
		{
		}

		internal override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch Batch)
		{
			if (!this.Visible)
			{
				return;
			}
			if (this.Buffer != null)
			{
				this.TempV2.X = (float)this.X;
				this.TempV2.Y = (float)this.Y;
				if (this.Centered == UITextLabel.Center.All || this.Centered == UITextLabel.Center.LeftRight)
				{
					// This is integer division: a 101-pixel-wide buffer shifts by 50, whereas the
					// text branch shifts by 50.5.
					this.TempV2.X = this.TempV2.X - (float)(this.Buffer.Width / 2);
				}
				if (this.Centered == UITextLabel.Center.All || this.Centered == UITextLabel.Center.UpDown)
				{
					this.TempV2.Y = this.TempV2.Y - (float)(this.Buffer.Height / 2);
				}
				// Applied after centering, so LeftRight centering combined with Right
				// justification shifts the label left by one and a half widths.
				if (this.Justification == UITextLabel.Justify.Right)
				{
					this.TempV2.X = this.TempV2.X - (float)this.Buffer.Width;
				}
				Batch.Draw(this.Buffer, this.TempV2, this.NormalColor);
			}
			else
			{
				this.TempV2.X = (float)this.X;
				this.TempV2.Y = (float)this.Y;
				Microsoft.Xna.Framework.Vector2 textSize = UISystem.FontGlyphs[this.TextFont].MeasureString(this.Text);
				// Empty or zero-size text is treated as 8×8, the same fallback Compute uses, so
				// placement and SizeBox agree.
				if (textSize.X < 1f)
				{
					textSize.X = 8f;
				}
				if (textSize.Y < 1f)
				{
					textSize.Y = 8f;
				}
				if (this.Centered == UITextLabel.Center.All || this.Centered == UITextLabel.Center.LeftRight)
				{
					this.TempV2.X = this.TempV2.X - textSize.X / 2f;
				}
				if (this.Centered == UITextLabel.Center.All || this.Centered == UITextLabel.Center.UpDown)
				{
					this.TempV2.Y = this.TempV2.Y - textSize.Y / 2f;
				}
				if (this.Justification == UITextLabel.Justify.Right)
				{
					this.TempV2.X = this.TempV2.X - textSize.X;
				}
				Batch.DrawString(UISystem.FontGlyphs[this.TextFont], this.Text, this.TempV2, this.NormalColor);
			}
			base.Draw(Batch);
		}

		/// <summary>
		/// Same placement as the other overload, except that the label's X and Y are relative to
		/// ParentX and ParentY.
		/// </summary>
		internal override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch Batch, int ParentX, int ParentY)
		{
			if (!this.Visible)
			{
				return;
			}
			if (this.Buffer != null)
			{
				this.TempV2.X = (float)(this.X + ParentX);
				this.TempV2.Y = (float)(this.Y + ParentY);
				if (this.Centered == UITextLabel.Center.All || this.Centered == UITextLabel.Center.LeftRight)
				{
					this.TempV2.X = this.TempV2.X - (float)(this.Buffer.Width / 2);
				}
				if (this.Centered == UITextLabel.Center.All || this.Centered == UITextLabel.Center.UpDown)
				{
					this.TempV2.Y = this.TempV2.Y - (float)(this.Buffer.Height / 2);
				}
				if (this.Justification == UITextLabel.Justify.Right)
				{
					this.TempV2.X = this.TempV2.X - (float)this.Buffer.Width;
				}
				Batch.Draw(this.Buffer, this.TempV2, this.NormalColor);
			}
			else
			{
				this.TempV2.X = (float)(this.X + ParentX);
				this.TempV2.Y = (float)(this.Y + ParentY);
				Microsoft.Xna.Framework.Vector2 textSize = UISystem.FontGlyphs[this.TextFont].MeasureString(this.Text);
				if (textSize.X < 1f)
				{
					textSize.X = 8f;
				}
				if (textSize.Y < 1f)
				{
					textSize.Y = 8f;
				}
				if (this.Centered == UITextLabel.Center.All || this.Centered == UITextLabel.Center.LeftRight)
				{
					this.TempV2.X = this.TempV2.X - textSize.X / 2f;
				}
				if (this.Centered == UITextLabel.Center.All || this.Centered == UITextLabel.Center.UpDown)
				{
					this.TempV2.Y = this.TempV2.Y - textSize.Y / 2f;
				}
				if (this.Justification == UITextLabel.Justify.Right)
				{
					this.TempV2.X = this.TempV2.X - textSize.X;
				}
				Batch.DrawString(UISystem.FontGlyphs[this.TextFont], this.Text, this.TempV2, this.NormalColor);
			}
			base.Draw(Batch, ParentX, ParentY);
		}

		/// <summary>
		/// A set Buffer takes precedence over text measurement, and its integer width and height
		/// are stored as floats.
		/// </summary>
		internal override void Compute()
		{
			if (this.Buffer != null)
			{
				this.SizeBox.X = (float)this.Buffer.Width;
				this.SizeBox.Y = (float)this.Buffer.Height;
				return;
			}
			Microsoft.Xna.Framework.Vector2 textSize = UISystem.FontGlyphs[this.TextFont].MeasureString(this.Text);
			if (textSize.X < 1f)
			{
				textSize.X = 8f;
			}
			if (textSize.Y < 1f)
			{
				textSize.Y = 8f;
			}
			this.SizeBox = textSize;
		}
	}
}
