// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.Graphics.
// XNA's renderer is replaced by types that draw nothing. What they keep is what the library can
// observe: SpriteBatch enforces XNA's Begin/End rule, Color holds real channel values, Texture2D
// holds the size and pixels decoded from its file, SpriteFont measures text with a fixed advance
// from its .spritefont description, and Effect parameters keep the values given to them. Model,
// Texture3D, buffers and vertex types are empty holders for the members the callers touch.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
	#region Color

	/// <summary>
	/// A 32-bit colour, 8 bits per channel, packed as XNA 3.1 packs it (A8R8G8B8).
	/// </summary>
	public struct Color
	{
		private uint packedValue;

		public Color(byte r, byte g, byte b)
		{
			packedValue = 0;
			R = r;
			G = g;
			B = b;
			A = 255;
		}

		public Color(byte r, byte g, byte b, byte a)
		{
			packedValue = 0;
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public Color(float r, float g, float b, float a)
		{
			packedValue = 0;
			R = ToByte(r);
			G = ToByte(g);
			B = ToByte(b);
			A = ToByte(a);
		}

		private static byte ToByte(float value)
		{
			return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
		}

		public byte B
		{
			get { return (byte)packedValue; }
			set { packedValue = (packedValue & 0xFFFFFF00u) | value; }
		}

		public byte G
		{
			get { return (byte)(packedValue >> 8); }
			set { packedValue = (packedValue & 0xFFFF00FFu) | ((uint)value << 8); }
		}

		public byte R
		{
			get { return (byte)(packedValue >> 16); }
			set { packedValue = (packedValue & 0xFF00FFFFu) | ((uint)value << 16); }
		}

		public byte A
		{
			get { return (byte)(packedValue >> 24); }
			set { packedValue = (packedValue & 0x00FFFFFFu) | ((uint)value << 24); }
		}

		/// <summary>
		/// The channels as floats from 0 to 1, in R, G, B, A order.
		/// </summary>
		public Vector4 ToVector4()
		{
			return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
		}

		public static Color White { get { return new Color(255, 255, 255, 255); } }
		public static Color Gray { get { return new Color(128, 128, 128, 255); } }
		public static Color LightGray { get { return new Color(211, 211, 211, 255); } }
		public static Color LightYellow { get { return new Color(255, 255, 224, 255); } }
		public static Color Orange { get { return new Color(255, 165, 0, 255); } }
		public static Color Red { get { return new Color(255, 0, 0, 255); } }
		public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
	}

	#endregion

	#region Device and resources

	/// <summary>
	/// The graphics device: it draws nothing. The host creates it with the public parameterless
	/// constructor; the state that callers set is kept so that it reads back.
	/// </summary>
	public class GraphicsDevice
	{
		private readonly VertexStreamCollection vertices = new VertexStreamCollection();

		public GraphicsDevice()
		{
		}

		public VertexDeclaration VertexDeclaration { get; set; }
		public IndexBuffer Indices { get; set; }
		public VertexStreamCollection Vertices { get { return vertices; } }

		/// <summary>
		/// Draws nothing.
		/// </summary>
		public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, short[] indexData, int indexOffset, int primitiveCount) where T : struct
		{
		}

		/// <summary>
		/// Draws nothing.
		/// </summary>
		public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
		{
		}
	}

	/// <summary>
	/// The device's vertex stream slots.
	/// </summary>
	public sealed class VertexStreamCollection
	{
		private readonly VertexStream[] streams = new VertexStream[16];

		internal VertexStreamCollection()
		{
			for (int i = 0; i < streams.Length; i++)
				streams[i] = new VertexStream();
		}

		public VertexStream this[int index] { get { return streams[index]; } }
	}

	/// <summary>
	/// One vertex stream slot: SetSource does nothing.
	/// </summary>
	public sealed class VertexStream
	{
		internal VertexStream()
		{
		}

		public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
		{
		}
	}

	public enum PrimitiveType
	{
		PointList = 1,
		LineList = 2,
		LineStrip = 3,
		TriangleList = 4,
		TriangleStrip = 5,
		TriangleFan = 6
	}

	/// <summary>
	/// An empty vertex buffer.
	/// </summary>
	public class VertexBuffer
	{
	}

	/// <summary>
	/// An empty index buffer.
	/// </summary>
	public class IndexBuffer
	{
	}

	/// <summary>
	/// A vertex declaration: nothing is drawn, so it records nothing.
	/// </summary>
	public class VertexDeclaration
	{
		public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
		{
		}
	}

	public enum VertexElementFormat
	{
		Single = 0,
		Vector2 = 1,
		Vector3 = 2,
		Vector4 = 3,
		Color = 4
	}

	public enum VertexElementMethod
	{
		Default = 0
	}

	public enum VertexElementUsage
	{
		Position = 0,
		Normal = 3,
		TextureCoordinate = 5
	}

	/// <summary>
	/// One element of a vertex format; a plain holder.
	/// </summary>
	public struct VertexElement
	{
		public short Stream;
		public short Offset;
		public VertexElementFormat VertexElementFormat;
		public VertexElementMethod VertexElementMethod;
		public VertexElementUsage VertexElementUsage;
		public byte UsageIndex;

		public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
		{
			Stream = stream;
			Offset = offset;
			VertexElementFormat = elementFormat;
			VertexElementMethod = elementMethod;
			VertexElementUsage = elementUsage;
			UsageIndex = usageIndex;
		}
	}

	/// <summary>
	/// A vertex with a position, a normal and one texture coordinate (32 bytes).
	/// </summary>
	public struct VertexPositionNormalTexture
	{
		public Vector3 Position;
		public Vector3 Normal;
		public Vector2 TextureCoordinate;

		public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
		{
			Position = position;
			Normal = normal;
			TextureCoordinate = textureCoordinate;
		}

		public static readonly VertexElement[] VertexElements = new VertexElement[]
		{
			new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
			new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
			new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
		};
	}

	#endregion

	#region Textures

	/// <summary>
	/// The base of the texture types.
	/// </summary>
	public abstract class Texture : IDisposable
	{
		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			IsDisposed = true;
		}
	}

	/// <summary>
	/// A 2D texture: the width, height and pixels of the file it was loaded from (SurfaceFormat
	/// Color, 4 bytes a pixel, rows top to bottom).
	/// </summary>
	public class Texture2D : Texture
	{
		private readonly int width;
		private readonly int height;
		private readonly Color[] pixels;

		internal Texture2D(int width, int height, Color[] pixels)
		{
			this.width = width;
			this.height = height;
			this.pixels = pixels;
		}

		public int Width { get { return width; } }
		public int Height { get { return height; } }

		/// <summary>
		/// Copies the whole texture into data. As in XNA, the element type only sets how the bytes
		/// are read, and data must hold exactly the texture's bytes, else ArgumentException.
		/// </summary>
		public void GetData<T>(T[] data) where T : struct
		{
			if (data == null)
				throw new ArgumentNullException("data");
			ReadOnlySpan<byte> Source = MemoryMarshal.AsBytes(new ReadOnlySpan<Color>(pixels));
			Span<byte> Target = MemoryMarshal.AsBytes(new Span<T>(data));
			if (Source.Length != Target.Length)
				throw new ArgumentException("The size of the data passed in is too large or too small for this resource.", "data");
			Source.CopyTo(Target);
		}
	}

	/// <summary>
	/// A volume texture: an empty holder (its .dds file is only required to exist).
	/// </summary>
	public class Texture3D : Texture
	{
		internal Texture3D()
		{
		}
	}

	#endregion

	#region Sprites

	public enum SpriteBlendMode
	{
		None = 0,
		AlphaBlend = 1,
		Additive = 2
	}

	public enum SpriteSortMode
	{
		Deferred = 0,
		Immediate = 1,
		Texture = 2,
		BackToFront = 3,
		FrontToBack = 4
	}

	public enum SaveStateMode
	{
		None = 0,
		SaveState = 1
	}

	[Flags]
	public enum SpriteEffects
	{
		None = 0,
		FlipHorizontally = 1,
		FlipVertically = 256
	}

	/// <summary>
	/// Draws nothing, but keeps XNA's rule: Draw, DrawString and End need a Begin first, and
	/// Begin may not be called again before End (InvalidOperationException otherwise). A null
	/// texture or font throws ArgumentNullException, as in XNA.
	/// </summary>
	public class SpriteBatch
	{
		private bool InBeginEnd = false;

		public SpriteBatch(GraphicsDevice graphicsDevice)
		{
			if (graphicsDevice == null)
				throw new ArgumentNullException("graphicsDevice");
		}

		public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
		{
			if (InBeginEnd)
				throw new InvalidOperationException("Begin cannot be called again until End has been successfully called.");
			InBeginEnd = true;
		}

		public void End()
		{
			if (!InBeginEnd)
				throw new InvalidOperationException("Begin must be called successfully before End can be called.");
			InBeginEnd = false;
		}

		private void CheckDraw(object source, string name)
		{
			if (source == null)
				throw new ArgumentNullException(name);
			if (!InBeginEnd)
				throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
		}

		public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
		{
			CheckDraw(texture, "texture");
		}

		public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
		{
			CheckDraw(texture, "texture");
		}

		public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
		{
			CheckDraw(texture, "texture");
		}

		public void Draw(Texture2D texture, Vector2 position, Color color)
		{
			CheckDraw(texture, "texture");
		}

		public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
		{
			CheckDraw(texture, "texture");
		}

		public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
		{
			CheckDraw(spriteFont, "spriteFont");
			if (text == null)
				throw new ArgumentNullException("text");
		}
	}

	/// <summary>
	/// A font described by its .spritefont file. Every character advances by the same width:
	/// half the font's em (Size in points at 96 dpi), plus Spacing between characters; each line
	/// is LineSpacing high, the em rounded up.
	/// </summary>
	public class SpriteFont
	{
		private const float PixelsPerPoint = 96f / 72f;
		private readonly float Advance;
		private readonly int lineSpacing;

		internal SpriteFont(float size, float spacing)
		{
			Advance = size * PixelsPerPoint / 2f;
			lineSpacing = (int)Math.Ceiling(size * PixelsPerPoint);
			Spacing = spacing;
		}

		public int LineSpacing { get { return lineSpacing; } }

		/// <summary>
		/// Extra pixels between characters (negative draws them closer).
		/// </summary>
		public float Spacing { get; set; }

		public char? DefaultCharacter { get; set; }

		/// <summary>
		/// Width of the longest line and LineSpacing times the number of lines; '\r' is ignored.
		/// </summary>
		public Vector2 MeasureString(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			if (text.Length == 0)
				return Vector2.Zero;
			float Widest = 0f;
			int Lines = 0;
			foreach (string Line in text.Split('\n'))
			{
				int Count = Line.Replace("\r", "").Length;
				float Width = Count == 0 ? 0f : Count * Advance + (Count - 1) * Spacing;
				Widest = Math.Max(Widest, Width);
				Lines++;
			}
			return new Vector2(Widest, Lines * lineSpacing);
		}
	}

	#endregion

	#region Effects

	/// <summary>
	/// A shader: nothing runs. Parameters and techniques appear on their first lookup by name
	/// (XNA would find them in the compiled shader); parameters keep the values SetValue gives
	/// them; each technique has one pass; Begin, End and the passes do nothing.
	/// </summary>
	public class Effect : IDisposable
	{
		private readonly EffectParameterCollection parameters = new EffectParameterCollection();
		private readonly EffectTechniqueCollection techniques = new EffectTechniqueCollection();

		internal Effect()
		{
		}

		public EffectParameterCollection Parameters { get { return parameters; } }
		public EffectTechniqueCollection Techniques { get { return techniques; } }

		/// <summary>
		/// Null until the caller sets one (the stand-in's shader file lists no techniques).
		/// </summary>
		public EffectTechnique CurrentTechnique { get; set; }

		public void Begin(SaveStateMode saveStateMode)
		{
		}

		public void End()
		{
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Parameters by name, or (for array elements) by index; either lookup creates a missing one.
	/// </summary>
	public sealed class EffectParameterCollection
	{
		private readonly List<EffectParameter> List = new List<EffectParameter>();
		private readonly Dictionary<string, EffectParameter> ByName = new Dictionary<string, EffectParameter>();

		internal EffectParameterCollection()
		{
		}

		public EffectParameter this[string name]
		{
			get
			{
				EffectParameter Parameter;
				if (!ByName.TryGetValue(name, out Parameter))
				{
					Parameter = new EffectParameter();
					ByName.Add(name, Parameter);
					List.Add(Parameter);
				}
				return Parameter;
			}
		}

		public EffectParameter this[int index]
		{
			get
			{
				if (index < 0)
					throw new ArgumentOutOfRangeException("index");
				while (List.Count <= index)
					List.Add(new EffectParameter());
				return List[index];
			}
		}
	}

	/// <summary>
	/// One shader parameter: keeps the last value given by SetValue.
	/// </summary>
	public sealed class EffectParameter
	{
		private readonly EffectParameterCollection elements = new EffectParameterCollection();
		private readonly EffectParameterCollection structureMembers = new EffectParameterCollection();
		private object Value;

		internal EffectParameter()
		{
		}

		public EffectParameterCollection Elements { get { return elements; } }
		public EffectParameterCollection StructureMembers { get { return structureMembers; } }

		public void SetValue(float value)
		{
			Value = value;
		}

		public void SetValue(Vector3 value)
		{
			Value = value;
		}

		public void SetValue(Vector4 value)
		{
			Value = value;
		}

		public void SetValue(Matrix value)
		{
			Value = value;
		}

		public void SetValue(Texture value)
		{
			Value = value;
		}
	}

	/// <summary>
	/// Techniques by name (created on first lookup) or by index.
	/// </summary>
	public sealed class EffectTechniqueCollection
	{
		private readonly List<EffectTechnique> List = new List<EffectTechnique>();

		internal EffectTechniqueCollection()
		{
		}

		public int Count { get { return List.Count; } }

		public EffectTechnique this[int index] { get { return List[index]; } }

		public EffectTechnique this[string name]
		{
			get
			{
				EffectTechnique Technique = List.Find(t => t.Name == name);
				if (Technique == null)
				{
					Technique = new EffectTechnique(name);
					List.Add(Technique);
				}
				return Technique;
			}
		}
	}

	/// <summary>
	/// A technique with a single pass.
	/// </summary>
	public sealed class EffectTechnique
	{
		private readonly string name;
		private readonly EffectPassCollection passes = new EffectPassCollection();

		internal EffectTechnique(string name)
		{
			this.name = name;
		}

		public string Name { get { return name; } }
		public EffectPassCollection Passes { get { return passes; } }
	}

	public sealed class EffectPassCollection : IEnumerable<EffectPass>
	{
		private readonly EffectPass[] List = { new EffectPass() };

		internal EffectPassCollection()
		{
		}

		public EffectPass this[int index] { get { return List[index]; } }

		public IEnumerator<EffectPass> GetEnumerator()
		{
			return ((IEnumerable<EffectPass>)List).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// A pass: Begin and End do nothing.
	/// </summary>
	public sealed class EffectPass
	{
		internal EffectPass()
		{
		}

		public void Begin()
		{
		}

		public void End()
		{
		}
	}

	#endregion

	#region Models

	/// <summary>
	/// A model: empty (its .x file is only required to exist), so it has no meshes.
	/// </summary>
	public sealed class Model
	{
		private readonly ModelMeshCollection meshes = new ModelMeshCollection(new List<ModelMesh>());

		internal Model()
		{
		}

		public ModelMeshCollection Meshes { get { return meshes; } }
	}

	public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
	{
		internal ModelMeshCollection(IList<ModelMesh> list)
			: base(list)
		{
		}
	}

	public sealed class ModelMesh
	{
		internal ModelMesh()
		{
		}

		public VertexBuffer VertexBuffer { get; internal set; }
		public IndexBuffer IndexBuffer { get; internal set; }
		public ModelMeshPartCollection MeshParts { get; internal set; }
	}

	public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
	{
		internal ModelMeshPartCollection(IList<ModelMeshPart> list)
			: base(list)
		{
		}
	}

	public sealed class ModelMeshPart
	{
		internal ModelMeshPart()
		{
		}

		public int BaseVertex { get; internal set; }
		public int NumVertices { get; internal set; }
		public int PrimitiveCount { get; internal set; }
		public int StartIndex { get; internal set; }
		public int StreamOffset { get; internal set; }
		public int VertexStride { get; internal set; }
		public VertexDeclaration VertexDeclaration { get; internal set; }
	}

	#endregion
}
