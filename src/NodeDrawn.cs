using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace UILibrary
{
    /// <summary>
    /// A quad that should be considered for intersection testing and will be drawn
    /// from my quad tree
    /// </summary>
    public class NodeDrawn
    {
        /// <summary>
        /// The level of detail
        /// </summary>
        public int level;
        /// <summary>
        /// X and Z of left/upper
        /// </summary>
        public Vector2 upperLeft;
        /// <summary>
        /// X and Z of right/lower
        /// </summary>
        public Vector2 lowerRight;
        /// <summary>
        /// Quad that will be added to my terrain system quads for intersection testing and will also do the drawing
        /// </summary>
        internal NodeDrawn(int lev, float lX, float tZ, float rX, float bZ)
        {
            level = lev;
            upperLeft.X = lX;
            upperLeft.Y = tZ;
            lowerRight.X = rX;
            lowerRight.Y = bZ;
        }
    }
}
