using System.IO;
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace UILibrary 
{
    /// <summary>
    /// Audio settings kept as the XML file "Global Data" inside the "RC Airplane Challenge"
    /// container; XmlSerializer needs the public fields and the parameterless constructor.
    /// </summary>
    public class GlobalGameData
    {
        public float MusicVolume = 1.0f;
        public float SoundEffectVolume = 1.0f;

        public bool MusicOn = true;
        public bool SoundOn = true;

        public GlobalGameData()
        {
        }

        public void Save(StorageDevice Storage)
        {
            if (Storage == null)
            {
                UISystem.ErrorMessage = "Storage is null.";
                return;
            }

            // A disconnected device is skipped silently, with no error message, unlike a null one.
            if (!Storage.IsConnected) return;

            // Open a storage container.
            StorageContainer container = null;
            try
            {
                container = Storage.OpenContainer("RC Airplane Challenge");
            }
            catch
            {
                // Bail if no drive is found.
                return;
            }

            // A failed write is swallowed, but the container is still disposed afterwards.
            try
            {
                // Get the path of the save game.
                string filename = System.IO.Path.Combine(container.Path, "Global Data");

                // Open the file, creating it if necessary. It is closed even if writing fails.
                using (Stream stream = File.Create(filename))
                {
                    // Convert the object to XML data and put it in the stream.
                    XmlSerializer serializer = new XmlSerializer(typeof(GlobalGameData));
                    serializer.Serialize(stream, this);

                    // Close the file.
                    stream.Close();
                }
            }
            catch { }

            // Dispose the container, to commit changes.
            try
            {
                // Changes are committed to the device only when the container is disposed.
                container.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Only looks for the file; each failure leaves a reason in UISystem.ErrorMessage and
        /// returns false.
        /// </summary>
        public static bool SaveFileExists(StorageDevice Storage)
        {
            try
            {
                if (Storage == null)
                {
                    UISystem.ErrorMessage = "Load Global Data: Storage is null.";
                    return false;
                }

                if (!Storage.IsConnected)
                {
                    UISystem.ErrorMessage = "Load Global Data: Storage not connected.";
                    return false;
                }

                StorageContainer container = Storage.OpenContainer("RC Airplane Challenge");
                string filename = System.IO.Path.Combine(container.Path, "Global Data");

                bool Exists = File.Exists(filename);
                if (!Exists)
                {
                    UISystem.ErrorMessage = "Load Global Data: Could not find " + filename;
                }
                container.Dispose();
                return Exists;
            }
            catch (Exception e)
            {
                UISystem.ErrorMessage = "Exception in loading global data:" + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Never throws: a missing device, a missing file or a read error all give default settings
        /// (full volume, music and sound on).
        /// </summary>
        public static GlobalGameData Load(StorageDevice Storage)
        {
            if (Storage == null) return new GlobalGameData();

            if (!Storage.IsConnected) return new GlobalGameData();

            // Opens and disposes the container once here and once more below to read.
            if (!SaveFileExists(Storage))
            {
                return new GlobalGameData();
            }

            try
            {
                // Open a storage container.
                StorageContainer container = Storage.OpenContainer("RC Airplane Challenge");
                // Get the path of the save game.
                string filename = System.IO.Path.Combine(container.Path, "Global Data");

                // Open the file. The file and the container are closed even if the data is
                // unreadable.
                using (container)
                using (Stream stream = File.OpenRead(filename))
                {
                    // Read the data from the file.
                    XmlSerializer serializer = new XmlSerializer(typeof(GlobalGameData));
                    GlobalGameData GGD = (GlobalGameData)serializer.Deserialize(stream);

                    // Close the file.
                    stream.Close();
                    container.Dispose();

                    return GGD;
                }
            }
            catch (Exception)
            {
                UISystem.ErrorMessage = "Exception in loading global data.";
                return new GlobalGameData();
            }
        }
    }
}
