/*
 * Keeps a per-level leaderboard of gamer tags and scores, ranks it, and stores it as XML in a
 * storage container on UISystem.GlobalSettingsDevice, in a file named Rankings plus the level
 * number. Update adds or improves an entry and then calls Sort, which assigns ranks. Save and Load
 * move the whole object through XmlSerializer, so the public fields Changed, Reversed and Data are
 * what gets written. Changed tracks unsaved edits: Update sets it, and a finished Save or a Load
 * clears it. Reversed switches the class to lower-is-better scoring.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
    [Serializable()]
    public class WorldStatsClass
    {
        public bool Changed = false;
        /// <summary>
        /// When true, a lower score is better: Update keeps the smaller score and Sort starts a new
        /// rank at each higher score.
        /// </summary>
        public bool Reversed = false;

        public List<WorldStatData> Data = new List<WorldStatData>();

        public WorldStatsClass()
        {
            //None
        }


        /// <summary>
        /// flag for sorting
        /// </summary>
        public static bool ReverseSort = false;

        /// <summary>
        /// Updates local data
        /// </summary>
        public void Update(string GamerTag, float Score)
        {
            // Entries under the tag "Player" are never recorded.
            if (GamerTag == "Player") return;

            // Lookup uses an exact, case-sensitive string match; -1 means the tag has no entry
            // yet.
            int j = GetGamertagsIndex(ref GamerTag);

            if (j < 0)
            { //Not Found            
                // A new tag is added with whatever score it brings, and the ranks are rebuilt.
                Data.Add(new WorldStatData(GamerTag, Score));
                Sort();
                Changed = true;
            }
            else
            {

                // An existing entry changes only when the new score beats the stored one: higher
                // when Reversed is false, lower when it is true. Equal or worse scores leave both
                // the list and Changed untouched. Example: a stored 50 is replaced by a new 60
                // normally, but the 60 is ignored when Reversed.
                if ((Data[j].Score < Score) && Reversed == false)
                {
                    Data[j].GamerTag = GamerTag;
                    Data[j].Score = Score;

                    Sort();
                    Changed = true;
                }
                else if ((Data[j].Score > Score) && Reversed == true)
                {
                    Data[j].GamerTag = GamerTag;
                    Data[j].Score = Score;

                    Sort();
                    Changed = true;
                }

            }

        }

        /// <summary>
        /// returns the index of the given gamertag's data in the list
        /// </summary>
        private int GetGamertagsIndex(ref string GamerTag)
        {
            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i].GamerTag == GamerTag)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Same linear search as the private overload, open to callers; it returns the first
        /// matching index or -1.
        /// </summary>
        public int GetGamertagsIndex(string GamerTag)
        {            
            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i].GamerTag == GamerTag)
                    return i;
            }
            return -1;
        }

        public long GetGamertagsRank(string GamerTag)
        {

            // -1 signals both an empty list and an unknown tag; real ranks start at 1.
            if (Data.Count == 0) return -1;
            
            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i].GamerTag == GamerTag)
                    return Data[i].Rank;
            }
            return -1;
        }

        public float GetGamertagsScore(string GamerTag)
        {

            // -1.0f is returned for an empty list or an unknown tag.
            if (Data.Count == 0) return -1.0f;

            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i].GamerTag == GamerTag)
                    return Data[i].Score;
            }
            return -1.0f;
        }

        /// <summary>
        /// Sorts 
        /// </summary>        
        public void Sort()
        {
            // Returning early on an empty list keeps Data[0] below from throwing.
            if (Data.Count == 0) return;

            // Ranks are dense: tied scores share a rank and the next distinct score gets the
            // following number. With the list in descending order, scores 90, 80, 80, 70 get ranks
            // 1, 2, 2, 3.
            long NuRank = 1;

            if (Reversed == false)
            {
                // The order comes from WorldStatData's own comparison.
                Data.Sort();

                Data[0].Rank = 1;


                for (int i = 1; i < Data.Count; i++)
                {
                    if (Data[i].Score < Data[i - 1].Score) NuRank++;

                    Data[i].Rank = NuRank;
                }
            }
            else
            {

                // The static flag is shared by every instance and is raised only for the length of
                // this sort, then lowered again.
                ReverseSort = true;

                Data.Sort();

                Data[0].Rank = 1;


                for (int i = 1; i < Data.Count; i++)
                {
                    // This loop is the lower-is-better mirror of the one above. For example,
                    // ascending scores 10, 12, 12, 15 get ranks 1, 2, 2, 3.
                    if (Data[i].Score > Data[i - 1].Score) NuRank++;

                    Data[i].Rank = NuRank;
                }

                ReverseSort = false;
            }            
        }

        /// <summary>
        /// Saves the word world data to device's stats container
        /// </summary>
        public void Save(int Which)
        {
            // Which selects the level; for example, 2 writes the file Rankings2 in the container.
            string FinalName = "Rankings" + Which.ToString();


            StorageDevice MyDevice = UISystem.GlobalSettingsDevice;
            // Without a connected device nothing is written and Changed stays true, so the data
            // can still be saved later.
            if (MyDevice == null) return;
            if (MyDevice.IsConnected == false) return;

            StorageContainer MyContainer = null;

            try
            {
                MyContainer = MyDevice.OpenContainer("RC Airplane Challenge");
            }
            catch
            {
                // If the container cannot be opened, the save is dropped silently.
                return;
            }

            try
            {
                string FileName = Path.Combine(MyContainer.Path, FinalName);
                Stream File;
                XmlSerializer Serializer;

                // File.Create overwrites any earlier rankings for this level. Write errors are
                // ignored, and the file is closed even then. Only a finished write marks the data
                // as saved, so a missing device or a failed write leaves it changed.
                using (File = System.IO.File.Create(FileName))
                {
                    Serializer = new XmlSerializer(typeof(WorldStatsClass));
                    Serializer.Serialize(File, this);
                    File.Close();
                }
                Changed = false;
            }
            catch
            {
            }

            try
            {
                // The container is released whether or not the write succeeded, and errors from
                // disposing it are ignored.
                MyContainer.Dispose();
            }
            catch
            {
            }
        }


        public static bool SaveFileExists(int Which)
        {
            string FinalName = "Rankings" + Which.ToString();

            StorageDevice MyDevice = UISystem.GlobalSettingsDevice;

            try
            {
                // Each path that returns false first leaves a reason in UISystem.ErrorMessage.
                if (MyDevice == null)
                {
                    UISystem.ErrorMessage = "Load Global Data: Storage is null.";
                    return false;
                }
                if (MyDevice.IsConnected == false)
                {
                    UISystem.ErrorMessage = "Load Global Data: Storage not connected.";
                    return false;
                }

                StorageContainer MyContainer = MyDevice.OpenContainer("RC Airplane Challenge");
                string FileName = Path.Combine(MyContainer.Path, FinalName);

                bool Exists = System.IO.File.Exists(FileName);

                if (Exists == false)
                {
                    UISystem.ErrorMessage = "Load Global Data: Could not find " + FileName;
                }
                // The container is opened only for this check and is released before returning.
                MyContainer.Dispose();

                return Exists;
            }
            catch (Exception e)
            {
                // Any exception, including a failed container open, becomes false, with its text
                // kept in ErrorMessage.
                UISystem.ErrorMessage = "Exception in loading global data:" + e.ToString();

                return false;
            }

        }

        /// <summary>
        /// Loads the stats container for this player if found else, returns new container.
        /// </summary>        
        public static WorldStatsClass Load(int Which)
        {
            string FinalName = "Rankings" + Which.ToString();

            StorageDevice MyDevice = UISystem.GlobalSettingsDevice;
            WorldStatsClass NuData;

            if (MyDevice == null)
                return new WorldStatsClass();            

            if (MyDevice.IsConnected == false)
                return new WorldStatsClass();

            // This check opens and releases the container once on its own, before the read below
            // opens it again.
            if (SaveFileExists(Which) == false)
            {
                return new WorldStatsClass();
            }

            try
            {
                StorageContainer MyContainer = MyDevice.OpenContainer("RC Airplane Challenge");

                try
                {

                    string FileName = Path.Combine(MyContainer.Path, FinalName);

                    // The file is closed even if the data is unreadable.
                    using (Stream File = System.IO.File.OpenRead(FileName))
                    {
                        XmlSerializer LoadSave = new XmlSerializer(typeof(WorldStatsClass));
                        NuData = (WorldStatsClass)LoadSave.Deserialize(File);

                        File.Close();
                    }
                    MyContainer.Dispose();
                }
                catch
                {
                    // A read or parse failure still releases the container and yields an empty
                    // leaderboard.
                    MyContainer.Dispose();
                    return new WorldStatsClass();
                }


                // Changed is stored in the file too, so it is reset here. Sort rebuilds the ranks
                // using the loaded Reversed flag instead of relying on the saved ranks.
                NuData.Changed = false;
                NuData.Sort();
            }
            catch
            {
                 // A failure to open the container likewise gives an empty leaderboard, so callers
                 // get an object back in every case.
                 return new WorldStatsClass();
            }

            return NuData;
        }
    }
}
