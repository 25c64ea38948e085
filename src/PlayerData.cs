using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;


namespace UILibrary
{
    /// <summary>
    /// Player settings and award progress; public fields are written to XML, XmlIgnore fields live
    /// only in memory.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        [XmlIgnore]
        public string PlayerName = "Unknown";

        //Awards Section
        public bool[] AwardsComplete = new bool[13];            //Saved To Disk? (Yes)
        /// <summary>
        /// The 13 entries match AwardsComplete and ContentUnlocked and are all cleared by the
        /// constructor.
        /// </summary>
        public int[] AwardProgress = new int[13];               //Saved To Disk? (Yes)

        public int PlaneModel = 0;                              //Saved To Disk? (Yes)
        public int PlaneTexture = 0;                            //Saved To Disk? (Yes)
        public int GameMode = 0;                                //Saved To Disk? (Yes)
        public int GameMap = 0;                                 //Saved To Disk? (Yes)
        public bool[] ContentUnlocked = new bool[13];           //Saved To Disk? (Yes)
        public bool SwapSticks = false;                         //Saved To Disk? (Yes)
        public bool SwapY = true;                               //Saved To Disk? (Yes)
        public bool VibrateOn = true;                           //Saved To Disk? (Yes)
        public bool SimpleChaseCamera = false;                  //Saved To Disk? (Yes)
        public bool WindowsMouseOn = true;                      //Saved To Disk? (Yes)
        public float Sensitivity = 1.0f;                        //Saved To Disk? (Yes)
        /// <summary>
        /// Written to the file with the rest but not checked by Load.
        /// </summary>
        public int Version = 1;
        public bool[] TimedMessageShown = new bool[25];         //Saved To Disk? (Yes)
        public int FavoriteAward = 0;                           //Saved To Disk? (Yes)
        public int PlayGameSelection = 0;                       //Saved To Disk? (Yes)
        public int[] DataInts = new int[5];                     //Saved To Disk? (Yes)
        public bool EasyFly = false;                         //Saved To Disk? (Yes)
        public bool FlapsDownOnStart = false;                //Saved To Disk? (Yes)
        public bool ShowBombView = true;                    //Saved To Disk? (Yes)
        public bool SelectedFlightType = false;               //Saved To Disk? (Yes)

        /// <summary>
        /// Set when the player backs out of choosing a device, so menus stop asking for one.
        /// </summary>
        [XmlIgnore]
        public bool SaveCancelled = false;       //Did the Player cancel a save device request?

        [XmlIgnore]
        public Texture2D GamerIcon = null;       //Saved To Disk? (No)

        [XmlIgnore]
        public StorageDevice Device = null;      //Saved To Disk? (No)

        /// <summary>
        /// XmlSerializer runs this constructor before filling fields, so these values are defaults
        /// for anything missing from an older file.
        /// </summary>
        public PlayerData()
        {
            // These overwrite the field initialisers, so a new player gets EasyFly and
            // FlapsDownOnStart on.
            EasyFly = true;
            FlapsDownOnStart = true;
            ShowBombView = true;
            SelectedFlightType = false;

            for (int i = 0; i < 5; i++ )
                DataInts[i] = 0;

            for (int i = 0; i < 13; i++)
            {
                AwardsComplete[i] = false;
                AwardProgress[i] = 0;
                ContentUnlocked[i] = false;
            }

            for (int i = 0; i < 25; i++)
            {
                TimedMessageShown[i] = false;
            }
        }

        /// <summary>
        /// Writes this object to the "Player Data" file in the game's container; failures are
        /// reported through UISystem.ErrorMessage, not thrown.
        /// </summary>
        public void Save(StorageDevice Storage)
        {
            // Trial games never save.
            if (Guide.IsTrialMode == true)
            {
                UISystem.ErrorMessage = "Save Player Data: In Trial Mode.";
                return;
            }

            if (Storage == null)
            {
                UISystem.ErrorMessage = "Save Player Data: Storage Device is NULL.";
                return;
            }

            if (Storage.IsConnected == false)
            {
                UISystem.ErrorMessage = "Save Player Data: Storage Device is not connected.";
                return;
            }

            StorageContainer SC = null;
            try
            {
                SC = Storage.OpenContainer("RC Airplane Challenge");
            }
            catch (Exception Ex)
            {
                UISystem.ErrorMessage = "Save Player Data: Exception - " + Ex.ToString();
                return;
            }

            try
            {
                string FilePath = System.IO.Path.Combine(SC.Path, "Player Data");

                //Serialize savedata class to XML; the file is closed even if writing fails
                using (Stream Writer = File.Create(FilePath))
                {
                    XmlSerializer SerializeMe = new XmlSerializer(typeof(PlayerData));
                    SerializeMe.Serialize(Writer, this);
                    Writer.Close();
                }
            }
            catch (Exception Ex)
            {
                UISystem.ErrorMessage = "Save Player Data: Exception - " + Ex.ToString();
            }

            try
            {
                // The container is disposed even if writing failed, so the device is not left with
                // an open container.
                SC.Dispose();
            }
            catch (Exception)
            {
                UISystem.ErrorMessage = "Save Player Data: Container failed to dispose.";
            }
        }

        /// <summary>
        /// Any failure, including a disconnected device or trial mode, counts as no save file.
        /// </summary>
        public static bool SaveFileExists(StorageDevice Storage)
        {
            if (Guide.IsTrialMode == true)
            {
                return false;
            }

            try
            {
                if (Storage == null)
                    return false;

                if (Storage.IsConnected == false)
                    return false;

                StorageContainer SC = Storage.OpenContainer("RC Airplane Challenge");
                string FilePath = System.IO.Path.Combine(SC.Path, "Player Data");
                bool DoesIt = System.IO.File.Exists(FilePath);

                SC.Dispose();

                return DoesIt;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Never returns null: with no device, no file or an unreadable file the player gets fresh
        /// default data.
        /// </summary>
        public static PlayerData Load(StorageDevice Storage)
        {
            // The connected check and SaveFileExists each open and close the container before this
            // one opens it again.
            if (Storage == null)
                return new PlayerData();

            if (Storage.IsConnected == false)
                return new PlayerData();

            if (SaveFileExists(Storage) == false)
                return new PlayerData();
                
            try
            {
                StorageContainer SC = Storage.OpenContainer("RC Airplane Challenge");
                string FilePath = System.IO.Path.Combine(SC.Path, "Player Data");
                // The file and the container are closed even if the data is unreadable.
                using (SC)
                using (Stream Reader = File.OpenRead(FilePath))
                {
                    XmlSerializer SerializeMe = new XmlSerializer(typeof(PlayerData));
                    PlayerData Data;
                    Data = (PlayerData)SerializeMe.Deserialize(Reader);
                    Reader.Close();
                    SC.Dispose();
                    return Data;
                }
            }
            catch (Exception)
            {
                return new PlayerData();
            }
        }
    }
}
