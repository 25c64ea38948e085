using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
	/// <summary>
	/// The terrain mesh and its height field, in the terrain's own Y-up space: sample [z, x] (row,
	/// column) sits at (x * CellSize, height, z * CellSize). Rows follow the type map's and the paint
	/// map's rows, columns their columns. The mesh is drawn in square patches through UITerrain's
	/// shader.
	/// </summary>
	public class Quadtree
	{
		/// <summary>
		/// Off while a terrain is being built; Draw draws nothing until it is turned back on.
		/// </summary>
		internal static bool DrawEnabled = false;

		internal Matrix View = Matrix.Identity;

		internal Matrix Projection = Matrix.Identity;

		internal Matrix matrixShadow = Matrix.Identity;

		internal Texture2D shadowMapPlayer = null;

		private GraphicsDevice Device = null;

		private VertexDeclaration Declaration = null;

		private float[,] Heights = null;

		private int Width = 0;

		private int Height = 0;

		private float CellSize = 1f;

		private VertexPositionNormalTexture[][] PatchVertices = null;

		private short[][] PatchIndices = null;

		/// <summary>
		/// The terrain loads no content of its own; its textures are set on the shader by UITerrain.
		/// </summary>
		internal Quadtree(ContentManager Content, GraphicsDevice Device)
		{
			this.Device = Device;
		}

		internal void Initialize()
		{
			this.Declaration = new VertexDeclaration(this.Device, VertexPositionNormalTexture.VertexElements);
		}

		/// <summary>
		/// Keeps Heights (indexed [row, column], Height rows of Width samples) and builds one vertex
		/// and index list per patch of PatchSize by PatchSize cells. Neighbouring patches share their
		/// edge samples, so the mesh has no gaps.
		/// </summary>
		internal void CreateFromRawData(ref float[,] Heights, int Width, int Height, float CellSize, int PatchSize)
		{
			this.Heights = Heights;
			this.Width = Width;
			this.Height = Height;
			this.CellSize = CellSize;
			int patchesX = (Width - 2) / PatchSize + 1;
			int patchesZ = (Height - 2) / PatchSize + 1;
			this.PatchVertices = new VertexPositionNormalTexture[patchesX * patchesZ][];
			this.PatchIndices = new short[patchesX * patchesZ][];
			for (int pz = 0; pz < patchesZ; pz++)
			{
				for (int px = 0; px < patchesX; px++)
				{
					int startX = px * PatchSize;
					int startZ = pz * PatchSize;
					int cellsX = Math.Min(PatchSize, Width - 1 - startX);
					int cellsZ = Math.Min(PatchSize, Height - 1 - startZ);
					VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[(cellsX + 1) * (cellsZ + 1)];
					for (int z = 0; z <= cellsZ; z++)
					{
						for (int x = 0; x <= cellsX; x++)
						{
							vertices[z * (cellsX + 1) + x] = this.CreateVertex(startX + x, startZ + z);
						}
					}
					// Two triangles a cell, wound clockwise seen from above, so the default
					// counter-clockwise culling keeps the top side.
					short[] indices = new short[cellsX * cellsZ * 6];
					int n = 0;
					for (int z = 0; z < cellsZ; z++)
					{
						for (int x = 0; x < cellsX; x++)
						{
							short topLeft = (short)(z * (cellsX + 1) + x);
							short bottomLeft = (short)(topLeft + cellsX + 1);
							indices[n++] = topLeft;
							indices[n++] = (short)(topLeft + 1);
							indices[n++] = bottomLeft;
							indices[n++] = (short)(topLeft + 1);
							indices[n++] = (short)(bottomLeft + 1);
							indices[n++] = bottomLeft;
						}
					}
					this.PatchVertices[pz * patchesX + px] = vertices;
					this.PatchIndices[pz * patchesX + px] = indices;
				}
			}
		}

		/// <summary>
		/// The texture coordinate runs 0..1 over Width * CellSize, the span that the paint map covers.
		/// The normal comes from the slope to the neighbouring samples (one-sided at the edges).
		/// </summary>
		private VertexPositionNormalTexture CreateVertex(int X, int Z)
		{
			int left = Math.Max(X - 1, 0);
			int right = Math.Min(X + 1, this.Width - 1);
			int up = Math.Max(Z - 1, 0);
			int down = Math.Min(Z + 1, this.Height - 1);
			Vector3 normal = new Vector3((this.Heights[Z, left] - this.Heights[Z, right]) / ((right - left) * this.CellSize), 1f, (this.Heights[up, X] - this.Heights[down, X]) / ((down - up) * this.CellSize));
			Vector3 position = new Vector3(X * this.CellSize, this.Heights[Z, X], Z * this.CellSize);
			Vector2 texture = new Vector2((float)X / this.Width, (float)Z / this.Height);
			return new VertexPositionNormalTexture(position, Vector3.Normalize(normal), texture);
		}

		/// <summary>
		/// Draws every patch with UITerrain's shader, whose matrices, lights and technique UITerrain
		/// has already set.
		/// </summary>
		internal void Draw(GameTime gameTime)
		{
			if (!Quadtree.DrawEnabled)
			{
				return;
			}
			UITerrain.Shader.shadowTexTransform.SetValue(this.matrixShadow);
			UITerrain.Shader.shadowMap.SetValue(this.shadowMapPlayer);
			this.Device.VertexDeclaration = this.Declaration;
			Effect effect = UITerrain.Shader.Effect;
			effect.Begin(SaveStateMode.SaveState);
			foreach (EffectPass pass in effect.CurrentTechnique.Passes)
			{
				pass.Begin();
				for (int i = 0; i < this.PatchVertices.Length; i++)
				{
					this.Device.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, this.PatchVertices[i], 0, this.PatchVertices[i].Length, this.PatchIndices[i], 0, this.PatchIndices[i].Length / 3);
				}
				pass.End();
			}
			effect.End();
		}

		/// <summary>
		/// The height at (x, z) in terrain space, interpolated between the four surrounding samples.
		/// A negative z is mirrored to positive, as UITerrain.IsRoad mirrors y, so both lookups read
		/// the same spot; beyond the map the nearest edge sample is used.
		/// </summary>
		internal float GetHeightAt(float x, float z)
		{
			if (z < 0f)
			{
				z = -z;
			}
			float column = Math.Max(0f, Math.Min(x / this.CellSize, this.Width - 1));
			float row = Math.Max(0f, Math.Min(z / this.CellSize, this.Height - 1));
			int left = Math.Min((int)column, this.Width - 2);
			int top = Math.Min((int)row, this.Height - 2);
			float fractionX = column - left;
			float fractionZ = row - top;
			float upper = MathHelper.Lerp(this.Heights[top, left], this.Heights[top, left + 1], fractionX);
			float lower = MathHelper.Lerp(this.Heights[top + 1, left], this.Heights[top + 1, left + 1], fractionX);
			return MathHelper.Lerp(upper, lower, fractionZ);
		}
	}
}
