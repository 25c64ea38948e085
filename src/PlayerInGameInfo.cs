/*
 * Holds one player's scoreboard data (score, rank, counters, icons) and orders players by score
 * through IComparable. A sort of these objects therefore gives a ranking whose direction follows
 * the static UIHud.ReverseSort flag.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
    public class PlayerInGameInfo : IComparable
    {
        /// <summary>
        /// Throws ArgumentException for a null or non-player argument instead of returning a value,
        /// so a collection holding other types can't be sorted.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) throw new ArgumentException("Can't compare Player to null");
            PlayerInGameInfo plyr = obj as PlayerInGameInfo;
            if (plyr == null) throw new ArgumentException("Tried to compare a Player with a " + obj.GetType().Name);
            // Equal scores compare as 0 in either direction, so the comparison stays consistent
            // for ties; a sort may still order tied players arbitrarily.
            if (this.Score == plyr.Score) return 0;
            // With ReverseSort set, lower scores come first (scores 3 and 7 sort as 3, 7).
            // Otherwise higher scores come first (7, 3).
            if (UIHud.ReverseSort)
            {
                if (this.Score < plyr.Score)
                    return -1;
                else
                    return 1;
            }
            
                if (this.Score > plyr.Score)
                    return -1;
                else
                    return 1;
            
        }

        public float Score = 0;
        public int Rank = 1;
        public bool IsPlaying = false;
        public bool IsActive = true;
        public bool IsLocalPlayer = false;
        public int PlayerNumber = 0;
        public string Name = "UnknownPlayer";
        public Texture2D GamerIcon = null;
        public Texture2D FavoriteIcon;
        public int BombsDropped = 0;
        public int BombsHit = 0;
        public int Pickups = 0;
        public long LastRank = -1;
        public long CurrentRank = -1;
        public int Crashes = 0;

    }
}
