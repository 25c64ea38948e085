using System;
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
    /// A vertex buffer data structure to hold grass data.
    /// </summary>
    public struct TerrainGrassVertex
    {
        /// <summary>
        /// The sized of one grass vertex
        /// </summary>
        public const int Size = 36;

        #region Private Variables
        /// <summary>
        /// The position
        /// </summary>
        Vector3 position;
        /// <summary>
        /// The normals
        /// </summary>
        Vector3 normal;
        /// <summary>
        /// Texture coordinates
        /// </summary>
        Vector2 texcoord;
        /// <summary>
        /// A random wind or swing number
        /// </summary>
        float random;
        #endregion

        /// <summary>
        /// Creates one vertex
        /// </summary>
        /// <param name="position">The position</param>
        /// <param name="normal">The normal vector</param>
        /// <param name="texcoord">The texture coordinates</param>
        /// <param name="random">The wind and swing</param>
        /// <example>
        /// <code>
        /// ptr[index++] = new TerrainGrassVertex(p.Position, z, new Vector2(0, 1), p.Source);
        /// </code>
        /// </example>
        public TerrainGrassVertex(Vector3 position, Vector3 normal, Vector2 texcoord, float random)
        {
            this.position = position;
            this.normal = normal;
            this.texcoord = texcoord;
            this.random = random;
        }

        /// <summary>
        /// Sets one vertex
        /// </summary>
        /// <param name="position">The position</param>
        /// <param name="normal">The normal vector</param>
        /// <param name="texcoord">The texture coordinates</param>
        /// <param name="random">The wind and swing</param>
        /// <example>
        /// <code>
        /// ptr[index++].Set(p.Position, z, new Vector2(0, 1), p.Source);
        /// </code>
        /// </example>
        public void Set(Vector3 position, Vector3 normal, Vector2 texcoord, float random)
        {
            this.position = position;
            this.normal = normal;
            this.texcoord = texcoord;
            this.random = random;
        }

        /// <summary>
        /// The vertex element declerations
        /// </summary>
        public static VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0,  VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0) ,
            new VertexElement(0, 32, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1)
        };
    }
}
