/*
 * Base window type for a tree of UI elements, plus a name plate built from it. A UIWindow owns a
 * child list created on first use. Update, SetVisible, SetWindowAlpha and the SpriteBatch Draw
 * overloads all walk that list recursively and skip null entries. Positions are relative: each
 * child is drawn with its parent's accumulated X and Y offset. UIFlightSimNamePlate puts a name
 * label, rank icon, two clipped icons and a number label under one inner window and draws that
 * subtree inside its own SpriteBatch Begin/End pair.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
    public class UIWindow
    {
        public Guid GUID;
        public bool Visible = true;
        public Vector2 SizeBox = Vector2.Zero;
        public bool DimBefore;
        /// <summary>
        /// Null until the first AddChild, so every walk checks for null before looping.
        /// </summary>
        internal List<UIWindow> Children = null;
        /// <summary>
        /// Offset from the parent's position; Draw adds the parent's offset when passing it down.
        /// </summary>
        internal int X;
        internal int Y;


        internal bool FadingIn = false;
        internal bool FadingOut = false;
        internal float FadeTimer = 0;
        internal UIMessageHandler Callback;
        internal float ThumbstickTimer = 0;

        public UIWindow()
        {
            // Each window gets its own GUID, so a host can tell which window sent a message.
            GUID = Guid.NewGuid();
        }

        /// <summary>
        /// Updates only visible, non-null children. The children's results are ignored and this
        /// version always returns false.
        /// </summary>
        public virtual bool Update(float TimePassed)
        {
            if (Children == null) return false;
            for (int a = 0; a < Children.Count; a++)
            {
                if (Children[a] != null)
                    if (Children[a].Visible == true)
                    {
                        Children[a].Update(TimePassed);
                    }
            }
            return false;
        }
        public virtual void Draw(float TimePassed)
        {

        }
        /// <summary>
        /// Pushes the same alpha to the whole subtree; this base version changes nothing on itself.
        /// </summary>
        public virtual void SetWindowAlpha(float Amount)
        {
            if (Children != null)
                for (int a = 0; a < Children.Count; a++)
                {
                    if (Children[a] != null)
                        Children[a].SetWindowAlpha(Amount);
                }
        }
        /// <summary>
        /// Applies to this window and its whole subtree, so showing a parent also shows descendants
        /// that had been hidden on their own.
        /// </summary>
        public virtual void SetVisible(bool IsVisible)
        {
            Visible = IsVisible;
            if (Children == null) return;
            for (int a = 0; a < Children.Count; a++)
            {
                if (Children[a] != null)
                    Children[a].SetVisible(IsVisible);
            }
        }
        /// <summary>
        /// Passes X + ParentX and Y + ParentY to each child, so offsets add up down the tree.
        /// Example: a window at (100, 50) with a child at (10, 5) draws the grandchild with parent
        /// offset (110, 55).
        /// </summary>
        internal virtual void Draw(SpriteBatch Batch, int ParentX, int ParentY)
        {
            if (Children != null)
                for (int a = 0; a < Children.Count; a++)
                {
                    if (Children[a] != null)
                    {
                        Children[a].Draw(Batch, X + ParentX, Y + ParentY);
                    }
                }
        }
        /// <summary>
        /// Root entry point: it treats this window as having no parent, so its own X and Y become
        /// the children's starting offset.
        /// </summary>
        internal virtual void Draw(SpriteBatch Batch)
        {

            if (Children != null)
                for (int a = 0; a < Children.Count; a++)
                {
                    if (Children[a] != null)
                    {
                        Children[a].Draw(Batch, X, Y);
                    }
                }

        }
        internal virtual void Compute()
        {

        }
        public void SetXY(int NewX, int NewY)
        {
            X = NewX;
            Y = NewY;
        }

        /// <summary>
        /// Creates the list on first use. The same window can be added twice, and a null entry is
        /// accepted and later skipped by the walks.
        /// </summary>
        public void AddChild(UIWindow Window)
        {
            if (Children == null)
            {
                Children = new List<UIWindow>();
            }
            Children.Add(Window);
        }

        // meant to be overridden
        public virtual void FadeWindowAlpha(float Amount)
        {

        }


    }

    /// <summary>
    /// Builds its controls once in the constructor; afterwards only their text, colour, pictures
    /// and visibility change.
    /// </summary>
    public class UIFlightSimNamePlate : UIWindow
    {
        private UIWindow Window = null;
        private UIPictureWindow RankIcon = null;
        private UIPictureWindowClipped FavoriteIcon = null;
        private UIPictureWindowClipped GamerTagIcon = null;
        internal UITextLabel NameText = null;
        private UITextLabel NumberText = null;
        internal bool Active = true;

        /// <summary>
        /// All parts are children of an inner window placed at (x, y), so moving that window moves
        /// the whole plate. The parts sit on a row 38 pixels below the name, at x = 0, 35, 70 and
        /// 105.
        /// </summary>
        public UIFlightSimNamePlate(int x, int y) : base()
        {
            Window = new UIWindow();
            Window.SetXY(x, y);
            NameText = new UITextLabel();
            NameText.SetUp(0, 0, "Player", 6, Color.White);
            Window.AddChild(NameText);

            int offsetY = 38;

            RankIcon = new UIPictureWindow();
            RankIcon.SetUp(0, offsetY, "HUD\\Rank1");
            Window.AddChild(RankIcon);

            GamerTagIcon = new UIPictureWindowClipped();
            GamerTagIcon.SetUp(35, offsetY, "HUD\\NoIcon");
            GamerTagIcon.SetClip(0.5f, 0.5f);
            Window.AddChild(GamerTagIcon);

            FavoriteIcon = new UIPictureWindowClipped();
            FavoriteIcon.SetUp(70, offsetY, "HUD\\NoIcon");
            FavoriteIcon.SetClip(0.5f, 0.5f);
            Window.AddChild(FavoriteIcon);



            NumberText = new UITextLabel();
            // The number sits 3 pixels above the icon row.
            NumberText.SetUp(105, offsetY-3, "0", 6, Color.White);
            Window.AddChild(NumberText);

            AddChild(Window);
        }

        internal void SetName(string NewName)
        {
            NameText.SetText(NewName);
        }
        /// <summary>
        /// Race scores show one decimal and other game types show whole numbers, both with
        /// thousands separators. Example, with a culture that uses commas: 12345.67 becomes 12,346
        /// outside Race and 12,345.7 in Race.
        /// </summary>
        internal void SetScore(float Amount)
        {

            if (UISystem.LocationType != Options_GameType.Race)
            {
                NumberText.SetText(Amount.ToString("###,##0"));
            }
            else
            {
                NumberText.SetText(Amount.ToString("###,##0.0"));
            }

            // An inactive plate greys both labels and replaces the score just written with
            // Waiting, so the formatted score only shows while Active.
            if (!Active)
            {
                NameText.NormalColor = Color.Gray;
                NumberText.NormalColor = Color.Gray;
                NumberText.SetText("Waiting");
            }
            else
            {
                NameText.NormalColor = Color.White;
                NumberText.NormalColor = Color.White;


            }

        }

        internal void SetGamerTagIcon(Texture2D Icon)
        {
            // A null texture falls back to the NoIcon picture.
            if (Icon == null) GamerTagIcon.SetPicture("HUD\\NoIcon"); else GamerTagIcon.SetPicture(Icon);
        }
        internal void SetFavoriteIcon(int Icon)
        {
            // 0 means no favourite; any other value indexes UIAwardProgress.AwardImages directly.
            if (Icon == 0) FavoriteIcon.SetPicture("HUD\\NoIcon"); else FavoriteIcon.SetPicture(UIAwardProgress.AwardImages[Icon]);
        }
        internal void SetFavoriteIcon(Texture2D Icon)
        {
            if (Icon == null) FavoriteIcon.SetPicture("HUD\\NoIcon"); else FavoriteIcon.SetPicture(Icon);
        }

        /// <summary>
        /// Overridden to do nothing, so the base walk does not update the plate's children.
        /// </summary>
        public override bool Update(float TimePassed)
        {
            
            return false;
        }

        public override void Draw(float TimePassed)
        {

            // The plate opens its own batch, and SaveState restores the device state when End is
            // called.
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            Window.Draw(UISystem.DrawBatch);
            UISystem.DrawBatch.End();
        }

        public void SetRank(int Rank)
        {
            // Ranks 1 to 8 pick a matching picture; any other value leaves the current picture
            // unchanged.
            switch (Rank)
            {
                case 1:
                    RankIcon.SetPicture("HUD\\Rank1");
                    break;
                case 2:
                    RankIcon.SetPicture("HUD\\Rank2");
                    break;
                case 3:
                    RankIcon.SetPicture("HUD\\Rank3");
                    break;
                case 4:
                    RankIcon.SetPicture("HUD\\Rank4");
                    break;
                case 5:
                    RankIcon.SetPicture("HUD\\Rank5");
                    break;
                case 6:
                    RankIcon.SetPicture("HUD\\Rank6");
                    break;
                case 7:
                    RankIcon.SetPicture("HUD\\Rank7");
                    break;
                case 8:
                    RankIcon.SetPicture("HUD\\Rank8");
                    break;
            }
        }

        internal void UpdateForLocation()
        {
            // Free flight hides the rank and score; every other game type shows them.
            if (UISystem.LocationType == Options_GameType.FreeFlight)
            {
                RankIcon.SetVisible(false);
                NumberText.SetVisible(false);
            }
            else
            {
                RankIcon.SetVisible(true);
                NumberText.SetVisible(true);
            }

        }
    }
}
