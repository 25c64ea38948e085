// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.Content.
// XNA loads compiled .xnb assets; this stand-in reads the asset's source file instead, found under
// the program's folder / RootDirectory / asset name (backslashes work on any system): a .png for
// Texture2D, decoded with StbImageSharp; a .spritefont description for SpriteFont (its Size and
// Spacing); the usual source extension for the rest (.fx for Effect, .x for Model, .dds for
// Texture3D), which only have to exist and load as empty stand-ins. A missing or unreadable file
// throws ContentLoadException, as XNA does. Loads are cached until Unload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using StbImageSharp;

namespace Microsoft.Xna.Framework.Content
{
	/// <summary>
	/// Thrown when an asset cannot be found or read.
	/// </summary>
	public class ContentLoadException : Exception
	{
		public ContentLoadException(string message)
			: base(message)
		{
		}

		public ContentLoadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Loads assets from files and keeps each one until Unload.
	/// </summary>
	public class ContentManager : IDisposable
	{
		private readonly IServiceProvider serviceProvider;
		private readonly Dictionary<string, object> LoadedAssets = new Dictionary<string, object>();
		private string rootDirectory = string.Empty;

		/// <summary>
		/// The service provider is only kept (the stand-in needs no graphics service), so null is
		/// accepted.
		/// </summary>
		public ContentManager(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
		}

		public IServiceProvider ServiceProvider { get { return serviceProvider; } }

		public string RootDirectory
		{
			get { return rootDirectory; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				rootDirectory = value;
			}
		}

		/// <summary>
		/// Gives the asset, reading its file on the first load. The same name as another type
		/// throws ContentLoadException, as in XNA.
		/// </summary>
		public virtual T Load<T>(string assetName)
		{
			if (string.IsNullOrEmpty(assetName))
				throw new ArgumentNullException("assetName");
			string Key = assetName.Replace('/', '\\');
			object Asset;
			if (!LoadedAssets.TryGetValue(Key, out Asset))
			{
				Asset = ReadAsset(assetName, typeof(T));
				LoadedAssets.Add(Key, Asset);
			}
			if (!(Asset is T))
				throw new ContentLoadException("Error loading \"" + assetName + "\". File contains " + Asset.GetType() + " but trying to load as " + typeof(T) + ".");
			return (T)Asset;
		}

		/// <summary>
		/// Disposes every loaded asset and forgets them, so the next Load reads the file again.
		/// </summary>
		public virtual void Unload()
		{
			foreach (object Asset in LoadedAssets.Values)
			{
				IDisposable Disposable = Asset as IDisposable;
				if (Disposable != null)
					Disposable.Dispose();
			}
			LoadedAssets.Clear();
		}

		public void Dispose()
		{
			Unload();
		}

		private object ReadAsset(string assetName, Type type)
		{
			string Extension;
			if (type == typeof(Texture2D))
				Extension = ".png";
			else if (type == typeof(SpriteFont))
				Extension = ".spritefont";
			else if (type == typeof(Effect))
				Extension = ".fx";
			else if (type == typeof(Model))
				Extension = ".x";
			else if (type == typeof(Texture3D))
				Extension = ".dds";
			else
				throw new ContentLoadException("Error loading \"" + assetName + "\". The stand-in cannot read assets of type " + type + ".");

			string FileName = TitleFiles.Resolve(Path.Combine(rootDirectory.Replace('\\', Path.DirectorySeparatorChar), assetName.Replace('\\', Path.DirectorySeparatorChar))) + Extension;
			if (!File.Exists(FileName))
				throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.", new FileNotFoundException(null, FileName));

			try
			{
				if (type == typeof(Texture2D))
					return ReadTexture(FileName);
				if (type == typeof(SpriteFont))
					return ReadFont(FileName);
				if (type == typeof(Effect))
					return new Effect();
				if (type == typeof(Model))
					return new Model();
				return new Texture3D();
			}
			catch (Exception e) when (!(e is ContentLoadException))
			{
				throw new ContentLoadException("Error loading \"" + assetName + "\". " + e.Message, e);
			}
		}

		private static Texture2D ReadTexture(string fileName)
		{
			ImageResult Image = ImageResult.FromMemory(File.ReadAllBytes(fileName), ColorComponents.RedGreenBlueAlpha);
			Color[] Pixels = new Color[Image.Width * Image.Height];
			for (int i = 0; i < Pixels.Length; i++)
				Pixels[i] = new Color(Image.Data[i * 4], Image.Data[i * 4 + 1], Image.Data[i * 4 + 2], Image.Data[i * 4 + 3]);
			return new Texture2D(Image.Width, Image.Height, Pixels);
		}

		/// <summary>
		/// Reads Size (required) and Spacing (0 if absent) from the font description.
		/// </summary>
		private static SpriteFont ReadFont(string fileName)
		{
			XDocument Description = XDocument.Load(fileName);
			XElement Size = Description.Descendants().FirstOrDefault(e => e.Name.LocalName == "Size");
			if (Size == null)
				throw new ContentLoadException("The font description has no <Size>.");
			XElement Spacing = Description.Descendants().FirstOrDefault(e => e.Name.LocalName == "Spacing");
			float SpacingValue = Spacing == null ? 0f : float.Parse(Spacing.Value.Trim(), System.Globalization.CultureInfo.InvariantCulture);
			return new SpriteFont(float.Parse(Size.Value.Trim(), System.Globalization.CultureInfo.InvariantCulture), SpacingValue);
		}
	}
}
