/*
 * Tests the terrain calls a game makes after Load3D and LoadTerrain: height sampling along a line,
 * the flat rim around the map, a Draw3D call that must not throw, and road lookups against a paint
 * map the test writes itself. WritePng, WriteChunk and WriteInt build that PNG by hand. Raw rows
 * are zlib-compressed, and then signature, IHDR, IDAT and IEND chunks are written, each with a
 * big-endian length and a CRC-32.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.Xna.Framework;
using UILibrary;
using Xunit;

namespace UILibrary.Tests
{
    /// <summary>
    /// The 3D terrain as the game uses it: Load3D, LoadTerrain, height and road lookups, Draw3D.
    /// </summary>
    public class TerrainTests
    {
        [Fact]
        public void LoadedTerrainHasVaryingContinuousHeightsAndDraws()
        {
            using (var H = new Host())
            {
                H.UI.Load3D();
                H.UI.LoadTerrain(1);

                // Twenty cells (32 units each) inside the map, sampled every unit.
                float Previous = H.UI.GetTerrainHeightAt(4000f, -8000f);
                float Low = Previous, High = Previous;
                for (float X = 4001f; X <= 4640f; X += 1f)
                {
                    float Height = H.UI.GetTerrainHeightAt(X, -8000f);
                    // No one-unit step may change the height by more than 1, so heights join
                    // smoothly across cell edges.
                    Assert.InRange(Math.Abs(Height - Previous), 0f, 1f);
                    Low = Math.Min(Low, Height);
                    High = Math.Max(High, Height);
                    Previous = Height;
                }
                // A spread above 1 shows the line is not flat, so a constant height cannot pass
                // the smoothness check above.
                Assert.True(High - Low > 1f);

                // The map's rim is four cells wide on every side.
                Assert.Equal(-50f, H.UI.GetTerrainHeightAt(3 * 32f, -8000f));
                Assert.Equal(-50f, H.UI.GetTerrainHeightAt(509 * 32f, -8000f));
                Assert.Equal(-50f, H.UI.GetTerrainHeightAt(8000f, -509 * 32f));

                GameTime Time = new GameTime();
                Matrix Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), 16f / 9f, 1f, 20000f);
                Matrix View = Matrix.Identity;
                Vector3 Camera = new Vector3(8000f, 500f, -8000f);
                Vector3 LookAt = new Vector3(8100f, 450f, -8100f);
                // Draw3D takes every argument by ref. The test only needs it to run without
                // throwing, with the camera above the map looking down and outward.
                H.UI.Draw3D(ref Time, ref Projection, ref View, ref Camera, ref LookAt);
            }
        }

        [Fact]
        public void RoadLookupReadsThePaintMap()
        {
            // The paint files are written into the content folder of the test output, where
            // LoadTerrain(7) reads them like shipped assets. The finally block deletes both files.
            string Folder = Path.Combine(AppContext.BaseDirectory, "Content", "UILibrary", "Terrain");
            string Paint = Path.Combine(Folder, "Paint1_7.png");
            string Map = Path.Combine(Folder, "PaintMap7.png");
            try
            {
                // One red texel at column 100, row 200 of map 7's paint map.
                WritePng(Paint, 1024, 1024, 100, 200);
                // Map 7's PaintMap file is a copy of map 1's, and the copy overwrites any file
                // left over from an earlier run.
                File.Copy(Path.Combine(Folder, "PaintMap1.png"), Map, true);
                using (var H = new Host())
                {
                    H.UI.Load3D();
                    H.UI.LoadTerrain(7);
                    // Each texel covers 16 world units and Z is negated, so texel (100, 200) is
                    // centred at X = 1608, Z = -3208, which reads as road.
                    Assert.True(H.UI.IsTerrainRoadAt(100 * 16 + 8, -(200 * 16 + 8)));
                    // The next texel along X is black, so the road there is exactly one texel
                    // wide.
                    Assert.False(H.UI.IsTerrainRoadAt(101 * 16 + 8, -(200 * 16 + 8)));
                    // Swapping row and column finds no road, which shows that X follows columns
                    // and Z follows rows, not the other way round.
                    Assert.False(H.UI.IsTerrainRoadAt(200 * 16 + 8, -(100 * 16 + 8)));
                }
            }
            finally
            {
                File.Delete(Paint);
                File.Delete(Map);
            }
        }

        /// <summary>Writes a black RGB PNG with one red pixel.</summary>
        private static void WritePng(string FileName, int Width, int Height, int RedX, int RedY)
        {
            var Raw = new MemoryStream();
            // The ZLibStream leaves Raw open. Raw.ToArray is read only after the using block ends
            // and the last compressed block is flushed, so it holds the complete stream.
            using (var Z = new ZLibStream(Raw, CompressionLevel.Fastest, true))
            {
                // Each row is a filter byte, left at 0, followed by three bytes per pixel.
                byte[] Row = new byte[1 + Width * 3];
                for (int y = 0; y < Height; y++)
                {
                    // Clearing each row wipes the red byte written on the previous row.
                    Array.Clear(Row);
                    if (y == RedY)
                        Row[1 + RedX * 3] = 255;
                    Z.Write(Row, 0, Row.Length);
                }
            }
            var Header = new MemoryStream();
            WriteInt(Header, Width);
            WriteInt(Header, Height);
            // The five bytes after width and height fill the remaining IHDR fields that the PNG
            // header requires.
            Header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);

            using (var File = new FileStream(FileName, FileMode.Create))
            {
                // The fixed PNG signature opens the file.
                File.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                WriteChunk(File, "IHDR", Header.ToArray());
                WriteChunk(File, "IDAT", Raw.ToArray());
                WriteChunk(File, "IEND", new byte[0]);
            }
        }

        private static void WriteChunk(Stream To, string Type, byte[] Data)
        {
            // Type and data are joined into one buffer because the chunk CRC covers both of them
            // but not the length.
            byte[] Typed = new byte[4 + Data.Length];
            Encoding.ASCII.GetBytes(Type).CopyTo(Typed, 0);
            Data.CopyTo(Typed, 4);
            WriteInt(To, Data.Length);
            To.Write(Typed, 0, Typed.Length);
            // The loop is the standard reflected CRC-32, started at all ones and inverted at the
            // end.
            uint Crc = 0xFFFFFFFF;
            foreach (byte B in Typed)
            {
                Crc ^= B;
                for (int k = 0; k < 8; k++)
                    Crc = (Crc & 1) != 0 ? 0xEDB88320 ^ (Crc >> 1) : Crc >> 1;
            }
            WriteInt(To, (int)~Crc);
        }

        private static void WriteInt(Stream To, int Value)
        {
            // Values are written most significant byte first, the big-endian order PNG uses for
            // lengths, sizes and CRCs.
            To.Write(new[] { (byte)(Value >> 24), (byte)(Value >> 16), (byte)(Value >> 8), (byte)Value }, 0, 4);
        }
    }
}
