/*
 * Builds, lights and draws a heightmapped terrain held in a Quadtree, and answers height and road
 * queries against it. Load must run first, because it creates the shared static shader that
 * LoadNewMap, Build, SetLighting and Draw all use. LoadNewMap reads a road mask from a paint
 * texture and then tries a 512×512 float height texture. If anything on that path throws, it falls
 * back to Build, which makes heights from a 255×255 character terrain-type map, smooths them and
 * creates the quadtree. Draw feeds camera values to the shader, remapping axes to match a world
 * matrix rotated 90° about X.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace UILibrary
{
	public class UITerrain
	{
		/// <summary>
		/// Static, so every UITerrain instance uses the shader created by the most recent Load
		/// call.
		/// </summary>
		internal static TerrainShader Shader;

		private Quadtree Terrain = null;

		private UITerrainSystem TerrainSystem = null;

		public char[] FileMap = new char[65025];

		public char[] MainMap = new char[65025];

		public TerrainTypeData TerrainTypeMap = null;

		private Microsoft.Xna.Framework.Vector3 LightDirection = Microsoft.Xna.Framework.Vector3.Zero;

		private Microsoft.Xna.Framework.Vector4 LightColor = Microsoft.Xna.Framework.Graphics.Color.White.ToVector4();

		/// <summary>
		/// 1024×1024 road mask filled from the Paint1_ texture in LoadNewMap. IsRoad reads its red
		/// channel, one texel per 16×16 world units.
		/// </summary>
		private Microsoft.Xna.Framework.Graphics.Color[] RoadMap = new Microsoft.Xna.Framework.Graphics.Color[1048576];

		/// <summary>
		/// 90° rotation about X. As a row-vector transform it maps (x, y, z) to (x, -z, y), the
		/// same remapping that Draw and SetLighting apply by hand to the camera position and light
		/// direction.
		/// </summary>
		private Microsoft.Xna.Framework.Matrix wm = Microsoft.Xna.Framework.Matrix.Identity * Microsoft.Xna.Framework.Matrix.CreateRotationX(Microsoft.Xna.Framework.MathHelper.ToRadians(90f));

		private Microsoft.Xna.Framework.Vector3 cp = Microsoft.Xna.Framework.Vector3.Zero;

		private Microsoft.Xna.Framework.Vector3 cl = Microsoft.Xna.Framework.Vector3.Zero;

		/// <summary>
		/// Under XNA's row-vector Vector3.Transform this maps (x, y, z) to (x, z, -y), the inverse
		/// of the wm remapping. Draw uses it to build the view matrix handed to the quadtree.
		/// </summary>
		private Microsoft.Xna.Framework.Matrix Convert = new Microsoft.Xna.Framework.Matrix(1f, 0f, 0f, 1f, 0f, 0f, -1f, 1f, 0f, 1f, 0f, 1f, 0f, 0f, 0f, 1f);

		private Microsoft.Xna.Framework.Vector3 Up = Microsoft.Xna.Framework.Vector3.Up;

		private Microsoft.Xna.Framework.Matrix Vw = Microsoft.Xna.Framework.Matrix.Identity;

		public UITerrain()
		{
		}

		/// <summary>
		/// Both arrays hold exactly 255×255 entries, so the loops copy every cell.
		/// </summary>
		public void RebuildMainMap()
		{
			for (int i = 0; i < 255; i++)
			{
				for (int j = 0; j < 255; j++)
				{
					this.MainMap[i * 255 + j] = this.FileMap[i * 255 + j];
				}
			}
		}

		public void Load()
		{
			this.TerrainSystem = new UITerrainSystem();
			this.TerrainSystem.Load();
			UITerrain.Shader = new TerrainShader(UISystem.Content.Load<Microsoft.Xna.Framework.Graphics.Effect>("Terrain\\Terrain"));
			UITerrain.Shader.Effect.Parameters["TerrainMapTexture"].SetValue(UISystem.TerrainContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PaintMap1"));
			UITerrain.Shader.Effect.Parameters["TerrainGrassTexture"].SetValue(UISystem.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Terrain\\cgrass1"));
			UITerrain.Shader.Effect.Parameters["TerrainRockTexture"].SetValue(UISystem.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Terrain\\dirt"));
			UITerrain.Shader.Effect.Parameters["TerrainSnowTexture"].SetValue(UISystem.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Terrain\\rock1b"));
			UITerrain.Shader.Effect.Parameters["Terrain3Texture"].SetValue(UISystem.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Terrain\\Pavers"));
			UITerrain.Shader.Effect.Parameters["Terrain4Texture"].SetValue(UISystem.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Terrain\\detail"));
			UITerrain.Shader.Effect.Parameters["Terrain1Texture"].SetValue(UISystem.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Terrain\\fulldirt"));
		}

		/// <summary>
		/// The Which number selects the assets Paint1_N, Height_N and PaintMapN (or PaintMapN_FF).
		/// Exceptions from Unload are ignored at each step, so loading carries on regardless.
		/// </summary>
		internal void LoadNewMap(int Which)
		{
			try
			{
				UISystem.TerrainContent.Unload();
			}
			catch
			{
			}
			// The pixel data is copied into RoadMap, so the texture reference can be dropped and
			// the content manager unloaded straight away. IsRoad indexes this data as 1024 texels
			// wide.
			Microsoft.Xna.Framework.Graphics.Texture2D paintTexture = UISystem.TerrainContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(string.Concat("Paint1_", Which.ToString()));
			paintTexture.GetData<Microsoft.Xna.Framework.Graphics.Color>(this.RoadMap);
			paintTexture = null;
			try
			{
				UISystem.TerrainContent.Unload();
			}
			catch
			{
			}
			try
			{
				// Any exception from here on jumps to the catch below, which builds a procedural
				// terrain instead. This covers a missing Height_ asset as well as a failure while
				// building or lighting the quadtree.
				Microsoft.Xna.Framework.Graphics.Texture2D tex = UISystem.TerrainContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(string.Concat("Height_", Which));
				float[] heightData = new float[262144];
				float[,] heightMap = new float[512, 512];
				tex.GetData<float>(heightData);
				for (int i = 0; i < 512; i++)
				{
					for (int j = 0; j < 512; j++)
					{
						// Row i of the texture goes to heightMap[j, i], so the first index of
						// heightMap follows the texture's column and the second follows its row.
						heightMap[j, i] = heightData[i * 512 + j];
					}
				}
				try
				{
					UISystem.TerrainContent.Unload();
				}
				catch
				{
				}
				this.CreateTerrainFromHeightMapData(ref heightMap, 512, 512, 32f);
				// CreateTerrainFromHeightMapData turns drawing off while the quadtree is built. It
				// is switched back on only after creation has finished.
				Quadtree.DrawEnabled = true;
				Microsoft.Xna.Framework.Vector3 direction = Microsoft.Xna.Framework.Vector3.Zero;
				Microsoft.Xna.Framework.Vector4 color = new Microsoft.Xna.Framework.Vector4(0.85f, 0.85f, 0.85f, 1f);
				// This light points almost straight down (y about -0.98). SetLighting still swaps
				// its axes before passing it to the shader.
				direction = Microsoft.Xna.Framework.Vector3.Normalize(new Microsoft.Xna.Framework.Vector3(0.065232806f, -0.9784921f, 0.19569841f));
				Microsoft.Xna.Framework.Vector4 ambient = new Microsoft.Xna.Framework.Vector4(0.15f, 0.15f, 0.15f, 1f);
				this.SetLighting(ref direction, ref color, ref ambient);
			}
			catch
			{
				this.TerrainTypeMap = TerrainTypeData.Load(Which);
				this.Build();
			}
			// Map 0 in free-flight mode uses the paint map with the _FF suffix, and every other
			// case uses PaintMapN. This texture is loaded after the last Unload above, so it stays
			// loaded.
			if (Which != 0 || UISystem.LocationType != Options_GameType.FreeFlight)
			{
				UITerrain.Shader.Effect.Parameters["TerrainMapTexture"].SetValue(UISystem.TerrainContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(string.Concat("PaintMap", Which.ToString())));
				return;
			}
			UITerrain.Shader.Effect.Parameters["TerrainMapTexture"].SetValue(UISystem.TerrainContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(string.Concat("PaintMap", Which.ToString(), "_FF")));
		}

		/// <summary>
		/// Does nothing until Load has created the shader. After that, Terrain must already exist,
		/// because it is used without a null check.
		/// </summary>
		public void Draw(ref Microsoft.Xna.Framework.GameTime gt, ref Microsoft.Xna.Framework.Matrix Projection, ref Microsoft.Xna.Framework.Matrix View, ref Microsoft.Xna.Framework.Vector3 CameraPosition, ref Microsoft.Xna.Framework.Vector3 CameraLookat)
		{
			if (UITerrain.Shader == null)
			{
				return;
			}
			// The shader gets the camera position remapped to (x, -z, y), matching wm, while View
			// and Projection pass through unchanged.
			this.cp.X = CameraPosition.X;
			this.cp.Y = -CameraPosition.Z;
			this.cp.Z = CameraPosition.Y;
			UITerrain.Shader.cameraPosition.SetValue(this.cp);
			UITerrain.Shader.view.SetValue(View);
			UITerrain.Shader.projection.SetValue(Projection);
			UITerrain.Shader.WorldViewProj.SetValue(this.wm * View * Projection);
			UITerrain.Shader.world.SetValue(this.wm);
			// cp is reused: once the shader has its copy, cp is overwritten with the
			// Convert-transformed position. Together with cl and Up, it then builds the view
			// matrix given to the quadtree.
			Microsoft.Xna.Framework.Vector3.Transform(ref CameraPosition, ref this.Convert, out this.cp);
			Microsoft.Xna.Framework.Vector3.Transform(ref CameraLookat, ref this.Convert, out this.cl);
			Microsoft.Xna.Framework.Matrix.CreateLookAt(ref this.cp, ref this.cl, ref this.Up, out this.Vw);
			this.Terrain.View = this.Vw;
			this.Terrain.Projection = Projection;
			UITerrain.Shader.Effect.CurrentTechnique = UITerrain.Shader.Effect.Techniques["MultipleLightsTerrain"];
			this.Terrain.Draw(gt);
		}

		/// <summary>
		/// Replaces any previous quadtree. Drawing is switched off here, and callers turn
		/// Quadtree.DrawEnabled back on after creation. The flag is static, so it is shared by all
		/// quadtrees.
		/// </summary>
		public void CreateTerrainFromHeightMapData(ref float[,] HeightMap, int Width, int Height, float CellSize)
		{
			this.Terrain = new Quadtree(UISystem.Content, UISystem.Device);
			Quadtree.DrawEnabled = false;
			this.Terrain.Initialize();
			this.Terrain.CreateFromRawData(ref HeightMap, Width, Height, CellSize, 128);
		}

		/// <summary>
		/// The generator uses a fixed seed, so a given terrain-type map gives the same heights on
		/// every build.
		/// </summary>
		public void Build()
		{
			this.TerrainTypeMap.RebuildMainMap();
			Random random = new Random(1234);
			float[,] heights = new float[512, 512];
			for (int i = 0; i < 512; i++)
			{
				for (int j = 0; j < 512; j++)
				{
					heights[i, j] = 10f;
				}
			}
			for (int k = 0; k < 512; k++)
			{
				for (int l = 0; l < 512; l++)
				{
					// Base layer: every height gets a random value in [15, 45) before type cells
					// overwrite their blocks. Rows and columns 510 and 511 lie outside the 255×255
					// type map and keep this base value.
					heights[l, k] = 15f + (float)(random.NextDouble() * 30);
				}
			}
			char terrainType = '~';
			float peak = 0f;
			// Each type cell (m, n) writes a 2×2 block at rows 2m..2m+1 and columns 2n..2n+1.
			// Next(k) returns 0..k-1, so '2' gives -40..-21, '3' gives -20..-1, '4'/'B' give
			// 0..19, 'h' gives 150..199, 'm' gives 400..574 and 'L'/'W' give -150..-51. 'H' gives
			// 250..349, except its last corner, which gives 250..299.
			for (int m = 0; m < 255; m++)
			{
				for (int n = 0; n < 255; n++)
				{
					terrainType = this.TerrainTypeMap.MainMap[m * 255 + n];
					switch (terrainType)
					{
						case '2':
						{
							heights[m * 2, n * 2] = (float)(-40 + random.Next(20));
							heights[m * 2, n * 2 + 1] = (float)(-40 + random.Next(20));
							heights[m * 2 + 1, n * 2] = (float)(-40 + random.Next(20));
							heights[m * 2 + 1, n * 2 + 1] = (float)(-40 + random.Next(20));
							break;
						}
						case '3':
						{
							heights[m * 2, n * 2] = (float)(-20 + random.Next(20));
							heights[m * 2, n * 2 + 1] = (float)(-20 + random.Next(20));
							heights[m * 2 + 1, n * 2] = (float)(-20 + random.Next(20));
							heights[m * 2 + 1, n * 2 + 1] = (float)(-20 + random.Next(20));
							break;
						}
						case '4':
						case 'B':
						{
							heights[m * 2, n * 2] = (float)random.Next(20);
							heights[m * 2, n * 2 + 1] = (float)random.Next(20);
							heights[m * 2 + 1, n * 2] = (float)random.Next(20);
							heights[m * 2 + 1, n * 2 + 1] = (float)random.Next(20);
							break;
						}
						default:
						{
							// 'N' and any type not listed here leave the random base heights in
							// place. The default's continue moves straight to the next cell.
							switch (terrainType)
							{
								case 'F':
								{
									heights[m * 2, n * 2] = 15f;
									heights[m * 2, n * 2 + 1] = 15f;
									heights[m * 2 + 1, n * 2] = 15f;
									heights[m * 2 + 1, n * 2 + 1] = 15f;
									break;
								}
								case 'H':
								{
									heights[m * 2, n * 2] = (float)(250 + random.Next(100));
									heights[m * 2, n * 2 + 1] = (float)(250 + random.Next(100));
									heights[m * 2 + 1, n * 2] = (float)(250 + random.Next(100));
									heights[m * 2 + 1, n * 2 + 1] = (float)(250 + random.Next(50));
									break;
								}
								case 'L':
								case 'W':
								{
									heights[m * 2, n * 2] = (float)(-150 + random.Next(100));
									heights[m * 2, n * 2 + 1] = (float)(-150 + random.Next(100));
									heights[m * 2 + 1, n * 2] = (float)(-150 + random.Next(100));
									heights[m * 2 + 1, n * 2 + 1] = (float)(-150 + random.Next(100));
									break;
								}
								case 'M':
								{
									// These four values are overwritten just below by a single
									// peak in 700..1249. Their Next calls still advance the
									// generator, though, so removing them would change every later
									// random value and therefore the whole terrain.
									heights[m * 2, n * 2] = (float)(400 + random.Next(1150));
									heights[m * 2, n * 2 + 1] = (float)(400 + random.Next(1150));
									heights[m * 2 + 1, n * 2] = (float)(400 + random.Next(1150));
									heights[m * 2 + 1, n * 2 + 1] = (float)(400 + random.Next(1150));
									peak = (float)(700 + random.Next(550));
									heights[m * 2, n * 2] = peak;
									heights[m * 2, n * 2 + 1] = peak;
									heights[m * 2 + 1, n * 2] = peak;
									heights[m * 2 + 1, n * 2 + 1] = peak;
									break;
								}
								case 'N':
								{
									break;
								}
								case 'h':
								{
									heights[m * 2, n * 2] = (float)(150 + random.Next(50));
									heights[m * 2, n * 2 + 1] = (float)(150 + random.Next(50));
									heights[m * 2 + 1, n * 2] = (float)(150 + random.Next(50));
									heights[m * 2 + 1, n * 2 + 1] = (float)(150 + random.Next(50));
									break;
								}
								case 'm':
								{
									heights[m * 2, n * 2] = (float)(400 + random.Next(175));
									heights[m * 2, n * 2 + 1] = (float)(400 + random.Next(175));
									heights[m * 2 + 1, n * 2] = (float)(400 + random.Next(175));
									heights[m * 2 + 1, n * 2 + 1] = (float)(400 + random.Next(175));
									break;
								}
								default:
								{
									continue;
								}
							}
							break;
						}
					}
				}
			}
			this.AverageHeightMap(ref heights);
			this.CreateTerrainFromHeightMapData(ref heights, 512, 512, 32f);
			Quadtree.DrawEnabled = true;
			Microsoft.Xna.Framework.Vector3 direction = Microsoft.Xna.Framework.Vector3.Zero;
			Microsoft.Xna.Framework.Vector4 color = Microsoft.Xna.Framework.Graphics.Color.White.ToVector4();
			// Procedural maps use white light with 0.05 ambient, while height-texture maps use
			// 0.85 grey with 0.15 ambient.
			direction = Microsoft.Xna.Framework.Vector3.Normalize(new Microsoft.Xna.Framework.Vector3(30f, 80f, 100f));
			Microsoft.Xna.Framework.Vector4 ambient = new Microsoft.Xna.Framework.Vector4(0.05f, 0.05f, 0.05f, 1f);
			this.SetLighting(ref direction, ref color, ref ambient);
		}

		/// <summary>
		/// Smooths in place with a 3×3 box filter clipped at the map edges, leaving entries equal
		/// to 0 out of both the sum and the count. Because it works in place in row order, the
		/// neighbours at i-1 and j-1 have already been smoothed. Example: a window with eight
		/// non-zero entries of 20 and one 0 gives total 160, count 8, result 20.
		/// </summary>
		private void AverageHeightMap(ref float[,] Map)
		{
			for (int i = 0; i < 512; i++)
			{
				for (int j = 0; j < 512; j++)
				{
					int count = 0;
					float total = 0f;
					if (j > 0)
					{
						if (i > 0 && Map[i - 1, j - 1] != 0f)
						{
							count++;
							total = total + Map[i - 1, j - 1];
						}
						if (Map[i, j - 1] != 0f)
						{
							count++;
							total = total + Map[i, j - 1];
						}
						if (i < 511 && Map[i + 1, j - 1] != 0f)
						{
							count++;
							total = total + Map[i + 1, j - 1];
						}
					}
					if (i > 0 && Map[i - 1, j] != 0f)
					{
						count++;
						total = total + Map[i - 1, j];
					}
					if (Map[i, j] != 0f)
					{
						count++;
						total = total + Map[i, j];
					}
					if (i < 511 && Map[i + 1, j] != 0f)
					{
						count++;
						total = total + Map[i + 1, j];
					}
					if (j < 511)
					{
						if (i > 0 && Map[i - 1, j + 1] != 0f)
						{
							count++;
							total = total + Map[i - 1, j + 1];
						}
						if (Map[i, j + 1] != 0f)
						{
							count++;
							total = total + Map[i, j + 1];
						}
						if (i < 511 && Map[i + 1, j + 1] != 0f)
						{
							count++;
							total = total + Map[i + 1, j + 1];
						}
					}
					Map[i, j] = total / (float)count;
					// Cells within four of any edge (index 0..3 or 508..511) are set to -50 after
					// averaging. That -50 then feeds into the averages of cells processed later.
					if (i <= 3 || j <= 3 || i >= 508 || j >= 508)
					{
						Map[i, j] = -50f;
					}
				}
			}
		}

		/// <summary>
		/// Direction is remapped from (x, y, z) to (x, -z, y), matching wm, and stored as light 0
		/// marked directional. Color and ambient pass through unchanged.
		/// </summary>
		public void SetLighting(ref Microsoft.Xna.Framework.Vector3 Direction, ref Microsoft.Xna.Framework.Vector4 lColor, ref Microsoft.Xna.Framework.Vector4 Ambient)
		{
			this.LightColor = lColor;
			this.LightDirection = Direction;
			this.LightDirection.X = Direction.X;
			this.LightDirection.Y = -Direction.Z;
			this.LightDirection.Z = Direction.Y;
			UITerrain.Shader.SetLightDirection(0, ref this.LightDirection);
			UITerrain.Shader.SetLightColor(0, ref this.LightColor);
			UITerrain.Shader.SetLightIsDirectional(0, 1f);
			UITerrain.Shader.ambientLightColor.SetValue(Ambient);
		}

		/// <summary>
		/// Returns 0 until a terrain has been created.
		/// </summary>
		public float GetHeightAt(float x, float y)
		{
			if (this.Terrain == null)
			{
				return 0f;
			}
			return this.Terrain.GetHeightAt(x, y);
		}

		/// <summary>
		/// Accepts x in [0, 16384). A negative y is mirrored to its absolute value before the same
		/// range check. Each RoadMap texel covers 16×16 units on a 1024-wide grid. For example,
		/// x=100, y=-40 gives column 6, row 2, index 2054, and a non-zero red channel there marks a
		/// road.
		/// </summary>
		public bool IsRoad(float x, float y)
		{
			if (this.Terrain == null)
			{
				return false;
			}
			if (x < 0f || x >= 16384f)
			{
				return false;
			}
			if (y < 0f)
			{
				y = y * -1f;
			}
			if (y < 0f || y >= 16384f)
			{
				return false;
			}
			return this.RoadMap[(int)(x / 16f) + (int)(y / 16f) * 1024].R != 0;
		}

		/// <summary>
		/// Needs an existing terrain. The values are stored on the current quadtree object.
		/// </summary>
		public void Set_ShadowMap(ref Microsoft.Xna.Framework.Matrix shadowProjection, Microsoft.Xna.Framework.Graphics.Texture2D shadowTexture)
		{
			this.Terrain.matrixShadow = shadowProjection;
			this.Terrain.shadowMapPlayer = shadowTexture;
		}
	}
}
