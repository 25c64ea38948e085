using System.Linq;
using System.Text;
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
    /// The Terrain System for creating overland terrains.
    /// </summary>
    public class UITerrainSystem
    {
        #region Private Variables

        /// <summary>
        /// Stays null unless set elsewhere, so the Quadtree property can return null.
        /// </summary>
        internal Quadtree _quadtree = null;
        internal QuadTreeNode qNode = null;
        internal Vector3 _position;

        #endregion
        /// <summary>
        /// Creates the terrain system
        /// </summary>
        public UITerrainSystem()
        {
        }

        /// <summary>
        /// Add your Initialization code here.  Do not load sound or content
        /// here.  This gets called before Load()
        /// </summary>
        public virtual void Initialize()
        {
        }

        #region Load

        /// <summary>
        /// Load the terrain.  Called when the Game thinks its loading the gamestate - allocate
        /// maps, models and textures here, load sound and content.  This provides a nice place for allocating and loading data.
        /// </summary>
        internal void Load()
        {
        }

        /// <summary>
        /// Load heightdata from raw image (unsigned short)
        /// </summary>
        /// <param name="Name">Filename to load</param>
        /// <param name="Width">The width of the terrain</param>
        /// <param name="Height">The height of the terrain</param>
        /// <returns>A float array of heights</returns>
        public static float[,] LoadHeightDataFromRaw(string Name, int Width, int Height)
        {
            // Indexed [z, x] with rows first, so callers must index height by row, then column.
            float[,] data = new float[Height, Width];
            // Throws if the file is missing; a file shorter than Width * Height * 2 bytes throws
            // EndOfStreamException. The reader closes the stream in either case.
            System.IO.FileStream s = new System.IO.FileStream(Name, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            using (System.IO.BinaryReader b = new System.IO.BinaryReader(s, System.Text.Encoding.UTF8))
            {
                for (int z = 0; z < Height; z++)
                {
                    for (int x = 0; x < Width; x++)
                        data[z, x] = (float)b.ReadUInt16();
                }
            }
            return data;
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Called after the Draw statement to update our environment
        /// </summary>
        /// <param name="gameTime">XNA GameTime</param>
        public virtual void Update(GameTime gameTime)
        {

        }

        /// <summary>
        /// Draw the terrain
        /// </summary>
        /// <param name="gameTime">XNA GameTime</param>
        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draw the terrain without a shader
        /// </summary>
        /// <param name="gameTime">XNA GameTime</param>
        public virtual void DrawNoShader(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draw grass
        /// </summary>
        /// <param name="gameTime">XNA GameTime</param>
        public virtual void DrawGrass(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draw from a pointed view point...oblivious to the camera point of view
        /// </summary>
        /// <param name="gameTime">XNA GameTime</param>
        /// <param name="view">The Viewpoint</param>
        /// <param name="projection">The projection matrix </param>
        public virtual void Draw(GameTime gameTime, ref Matrix view, ref Matrix projection)
        {
            // The base version ignores view and projection and falls back to the camera-based
            // Draw.
            Draw(gameTime);
        }
        
        /// <summary>
        /// Draw the Grass
        /// </summary>
        /// <param name="gameTime">XNA GameTime</param>
        /// <param name="view">the Viewpoint</param>
        /// <param name="projection">The projection matrix </param>
        public virtual void DrawGrass(GameTime gameTime, ref Matrix view, ref Matrix projection)
        {
            DrawGrass(gameTime);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The position of our terrain in your 3D world
        /// </summary>
        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Get the quadtree
        /// </summary>
        public Quadtree Quadtree
        {
            get { return _quadtree; }
        }
        #endregion
    }
}
