// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.Storage.
// A replacement that does the real work on this machine's disk: the one storage device opens a
// container as the folder <storage root>/<title>, created if missing. The storage root is the
// environment variable XNA_STORAGE_ROOT, else the folder "Storage" under the current folder (read
// at each OpenContainer). StorageContainer.TitleLocation is the program's folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
	/// <summary>
	/// The one storage device (Guide's storage selector hands it out); always connected.
	/// </summary>
	public sealed class StorageDevice
	{
		internal StorageDevice()
		{
		}

		public bool IsConnected { get { return true; } }

		/// <summary>
		/// The title's folder under the storage root, created if missing.
		/// </summary>
		public StorageContainer OpenContainer(string titleName)
		{
			if (string.IsNullOrEmpty(titleName))
				throw new ArgumentNullException("titleName");
			string Root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
			if (string.IsNullOrEmpty(Root))
				Root = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "Storage");
			string Folder = System.IO.Path.Combine(Root, titleName);
			Directory.CreateDirectory(Folder);
			return new StorageContainer(Folder);
		}
	}

	/// <summary>
	/// An open container: a folder on disk.
	/// </summary>
	public sealed class StorageContainer : IDisposable
	{
		private readonly string path;

		internal StorageContainer(string path)
		{
			this.path = path;
		}

		/// <summary>
		/// The program's folder, where the title's own files are.
		/// </summary>
		public static string TitleLocation { get { return TitleFiles.Location; } }

		/// <summary>
		/// The container's folder.
		/// </summary>
		public string Path { get { return path; } }

		/// <summary>
		/// Nothing to release: the files are written straight to the folder.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
