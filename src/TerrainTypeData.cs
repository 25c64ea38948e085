/*
 * Holds two 255 by 255 grids of terrain-type characters, stored row-major so cell (x, y) sits at
 * index y * 255 + x. FileMap is filled cell by cell through SetFileMapCell or by XML
 * deserialization in Load. RebuildMainMap then copies it into MainMap and marks water bands around
 * beaches there, so MainMap is current only after that call. Load falls back to an empty instance
 * when the content file is missing or unreadable.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Storage;

namespace UILibrary
{
    [Serializable()]
    public class TerrainTypeData
    {
        public char[] FileMap = new char[255 * 255];

        public char[] MainMap = new char[255 * 255];

        public TerrainTypeData()
        {
            //None
        }

        /// <summary>
        /// x and y must each lie in 0..254; the index is not range-checked, so x = 255 lands on the
        /// first cell of the next row.
        /// </summary>
        public void SetFileMapCell(int x, int y, char NewType)
        {
            FileMap[y * 255 + x] = NewType;
        }

        public void RebuildMainMap()
        {
            //Move from file to main
            for (int y = 0; y < 255; y++)
            {
                for (int x = 0; x < 255; x++)
                {
                    MainMap[y * 255 + x] = FileMap[y * 255 + x];
                }

            }

            // MainMap is overwritten from FileMap first, so repeated calls start from the file
            // data rather than from bands made by an earlier call.
            MakeBeaches();
        }

        private void MakeBeaches()
        {
            //First translate all the Beaches into 4's
            for (int y = 0; y < 255; y++)
            {
                for (int x = 0; x < 255; x++)
                {
                    // Beach cells become '4' so the passes below can find them by that single
                    // code.
                    if (MainMap[y * 255 + x] == 'B') MainMap[y * 255 + x] = '4';
                }
            }

            // Two passes mark bands of water around beaches. Water touching a '4' in any of its
            // eight neighbours becomes '3', then remaining water touching a '3' becomes '2'. Only
            // rows and columns 1 to 253 are scanned so every neighbour index stays inside the
            // grid, and edge cells are left as they are. Example: the row W W B becomes 2 3 4.
            bool FoundOne = false;

            //Now find all the waters that are next to 4's and make them 3's
            for (int y = 1; y < 254; y++)
            {
                for (int x = 1; x < 254; x++)
                {
                    FoundOne = false;
                    if (MainMap[y * 255 + x] == 'W')
                    {
                        for (int i = -1; i <= 1; i++)
                        {
                            for (int j = -1; j <= 1; j++)
                            {
                                if (j == 0 && i == 0) continue;
                                if (MainMap[(y + i) * 255 + x + j] == '4') FoundOne = true;
                            }
                        }

                        // Each pass tests only for the code it looks for, so cells changed earlier
                        // in the same pass cannot spread a band further than one cell.
                        if (FoundOne) MainMap[y * 255 + x] = '3';
                    }
                }
            }

            //Now findall waters that are next to 3's and make them 2;     
            for (int y = 1; y < 254; y++)
            {
                for (int x = 1; x < 254; x++)
                {
                    FoundOne = false;
                    if (MainMap[y * 255 + x] == 'W')
                    {
                        for (int i = -1; i <= 1; i++)
                        {
                            for (int j = -1; j <= 1; j++)
                            {
                                if (j == 0 && i == 0) continue;
                                if (MainMap[(y + i) * 255 + x + j] == '3') FoundOne = true;
                            }
                        }

                        if (FoundOne) MainMap[y * 255 + x] = '2';
                    }
                }
            }
        }

        public static TerrainTypeData Load(int Which)
        {
            // The file name ends in the level number; for example, Which = 3 reads
            // TerrainTypeData3.xml under the title's Content folder.
            string FileToOpen = Path.Combine(StorageContainer.TitleLocation, "Content\\UILibrary\\Terrain\\TerrainTypeData" + Which.ToString() + ".xml");

            try
            {
                Stream File;
                XmlSerializer Serializer;
                TerrainTypeData LoadedData;
                // The file is closed even if its content is unreadable.
                using (File = System.IO.File.OpenRead(FileToOpen))
                {
                    Serializer = new XmlSerializer(typeof(TerrainTypeData));
                    LoadedData = (TerrainTypeData)Serializer.Deserialize(File);
                    File.Close();
                }

                return LoadedData;
            }
            catch
            {
                // Any failure, such as a missing file or bad XML, yields a fresh instance whose
                // maps hold only default chars instead of an exception.
                return new TerrainTypeData();
            }
        }

        public void Save()
        {

        }
    }
}
