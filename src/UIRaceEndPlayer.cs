/*
 * Builds one row of the end-of-race results for a single player. The constructor reads everything
 * from UISystem.PlayersInGameInfo[PlayerNumber] once, picks a background by finishing rank, and
 * nests the icons and labels inside it. Which statistics appear depends on UISystem.LocationType.
 * Update does nothing, so the row never changes after construction. Draw begins and ends its own
 * sprite batch.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace UILibrary
{
    internal class UIRaceEndPlayer : UIWindow
    {
        internal UIPictureWindow Background = null;
        private UIPictureWindow Marker = null; //If player is local player
        private UIPictureWindow RankIcon = null; //The rank of the player
        private UIPictureWindowClipped GamerTagIcon = null; //The gamer profile icon for the player
        private UIPictureWindowClipped FavoriteIcon = null; //Also the gamer profile icon for the player, second one
        private UIPictureWindow BombsIcon = null; //Icons to show the amount of stuff the player did
        private UIPictureWindow TargetsIcon = null; //Icons to show the amount of stuff the player did
        private UITextLabel Score = null; //What is the total time?
        private UITextLabel Name = null; //The name of the player
        private UITextLabel RankLine = null; //Did the player move up a rank?

        /// <summary>
        /// Reused buffer for the targets caption, cleared before each use.
        /// </summary>
        private StringBuilder StringToPass = new StringBuilder(25);

		/// <summary>
		/// Make a rank line
		/// </summary>
        public UIRaceEndPlayer(Int32 x, Int32 y, Int32 Rank, Int32 PlayerNumber)
        {
            Background = new UIPictureWindow();
            Background.SetUp(x, y, "RaceEnd\\Ranks\\Rank1");
            // Ranks 2 to 8 swap the picture; any other value, such as 1, 0 or 9, keeps Rank1.
            switch (Rank)
            { 
				case 2:
					Background.SetPicture("RaceEnd\\Ranks\\Rank2");
					break;
				case 3:
					Background.SetPicture("RaceEnd\\Ranks\\Rank3");
					break;
				case 4:
					Background.SetPicture("RaceEnd\\Ranks\\Rank4");
					break;
				case 5:
					Background.SetPicture("RaceEnd\\Ranks\\Rank5");
					break;
				case 6:
					Background.SetPicture("RaceEnd\\Ranks\\Rank6");
					break;
				case 7:
					Background.SetPicture("RaceEnd\\Ranks\\Rank7");
					break;
				case 8:
					Background.SetPicture("RaceEnd\\Ranks\\Rank8");
					break;
                default:
		            break;
            }


			// XPos walks right along the top row: the first icon at 178, the second at 213, the
			// score at 248 and the name at 378.
			Int32 XPos = 178;
			Int32 YPos= 15;

			GamerTagIcon = new UIPictureWindowClipped();
			GamerTagIcon.SetUp(XPos, YPos, "HUD\\NoIcon");
			GamerTagIcon.SetClip(0.5f, 0.5f);
			Background.AddChild(GamerTagIcon);
			XPos += 35;

			FavoriteIcon = new UIPictureWindowClipped();
			FavoriteIcon.SetUp(XPos, YPos, "HUD\\NoIcon");
			FavoriteIcon.SetClip(0.5f, 0.5f);
			Background.AddChild(FavoriteIcon);
			XPos += 35;

			Color FontColor = Color.White;
            // A non-local player is drawn in a tan colour and a local player in white.
            if (UISystem.PlayersInGameInfo[PlayerNumber].IsLocalPlayer == false)
            { 
                FontColor = new Color(219, 206, 154);
            }

			Score = new UITextLabel();
            // In Race mode the score keeps one or two decimals, so 83.456 shows as "83.46" and 83
            // as "83.0". Other modes round to a whole number, so 83.6 shows as "84".
            if (UISystem.LocationType == Options_GameType.Race)
            { 
                // YPos - 3 lifts the text 3 pixels above the icons' top edge.
                Score.SetUp(XPos, YPos - 3, UISystem.PlayersInGameInfo[PlayerNumber].Score.ToString("###0.0#"),4,FontColor);
            }
            else
            {
                Score.SetUp(XPos, YPos - 3, UISystem.PlayersInGameInfo[PlayerNumber].Score.ToString("###0"),4,FontColor);
            }
			Background.AddChild(Score);
			XPos += 130;

			Name = new UITextLabel();
			Name.SetUp(XPos, YPos - 3, UISystem.PlayersInGameInfo[PlayerNumber].Name,4,FontColor);
			Background.AddChild(Name);

            // The second row restarts at x 238, 33 pixels below the first (y 48).
            XPos = 238;
            if (UISystem.LocationType == Options_GameType.BombDrop)
            {
                BombsIcon = new UIPictureWindow();
                BombsIcon.SetUp(XPos, 33 + YPos, "RaceEnd\\Bombs");
                BombsIcon.SetCaption(UISystem.PlayersInGameInfo[PlayerNumber].BombsDropped.ToString(), UIPictureWindow.CaptionTypes.Right,4,FontColor);
                Background.AddChild(BombsIcon);
                XPos += 120;

                TargetsIcon = new UIPictureWindow();
                TargetsIcon.SetUp(XPos, 33 + YPos, "RaceEnd\\Target");
                StringToPass.Remove(0, StringToPass.Length);
                StringToPass.Append(UISystem.PlayersInGameInfo[PlayerNumber].BombsHit);
                StringToPass.Append(" ");
                // With no hits the caption reads "0 0%" and nothing is divided. Otherwise the
                // percentage is truncated, so 3 hits from 8 drops give 37.5, shown as "3 37%".
                if (UISystem.PlayersInGameInfo[PlayerNumber].BombsHit == 0)
                    StringToPass.Append("0");
                else
                    StringToPass.Append((Int32)((Single)UISystem.PlayersInGameInfo[PlayerNumber].BombsHit / (Single)UISystem.PlayersInGameInfo[PlayerNumber].BombsDropped * 100));
                StringToPass.Append("%");
                TargetsIcon.SetCaption(StringToPass.ToString(), UIPictureWindow.CaptionTypes.Right,4,FontColor);
                Background.AddChild(TargetsIcon);
                XPos += 150;
            }
            // Pickups mode reuses the BombsIcon field with a different picture.
            if (UISystem.LocationType == Options_GameType.Pickups)
            {
                BombsIcon = new UIPictureWindow();
                BombsIcon.SetUp(XPos, 33 + YPos, "RaceEnd\\Pickups");
                BombsIcon.SetCaption(UISystem.PlayersInGameInfo[PlayerNumber].Pickups.ToString(), UIPictureWindow.CaptionTypes.Right,4,FontColor);
                Background.AddChild(BombsIcon);
                XPos += 120;
            }

            // The rank line goes where XPos was left: 508 after the BombDrop icons, 358 after the
            // pickups icon, and 238 otherwise, at y 43.
            if (UISystem.LocationType != Options_GameType.FreeFlight)
            {
                RankLine = new UITextLabel();
                // Any difference between the two ranks, up or down, adds the "A new Rank!" suffix.
                if (UISystem.PlayersInGameInfo[PlayerNumber].CurrentRank != UISystem.PlayersInGameInfo[PlayerNumber].LastRank)
                {
                    RankLine.SetUp(XPos, 33 + YPos - 5, "Rank " + UISystem.PlayersInGameInfo[PlayerNumber].CurrentRank.ToString() + " - A new Rank!", 4, FontColor);
                }
                else
                {
                    RankLine.SetUp(XPos, 33 + YPos - 5, "Rank " + UISystem.PlayersInGameInfo[PlayerNumber].CurrentRank.ToString(), 4, FontColor);
                }
                Background.AddChild(RankLine);
            }
		}

        /// <summary>
        /// Returns false and does nothing else, since all content was fixed in the constructor.
        /// </summary>
        public override Boolean Update(float TimePassed)
        {
            return false;
        }

        /// <summary>
        /// Like the meter, this brackets its drawing in its own Begin and End on the shared
        /// DrawBatch.
        /// </summary>
        public override void Draw(float TimePassed)
        {
            UISystem.DrawBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			Background.Draw(UISystem.DrawBatch);
            UISystem.DrawBatch.End();
        }
    }
}
