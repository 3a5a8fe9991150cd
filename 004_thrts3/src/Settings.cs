/*
 * Persists the static option fields to settings.dat as packed bytes and reads them back; Load
 * walks an index through the bytes in Save's order, reading AO and MinimumObjects only when the
 * leading version byte shows they are present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace thrts3
{
    class Settings
    {
        public const byte CurrentVersion = 3;
        /// <summary>
        /// Load sets this only when the file starts with a version byte; otherwise it keeps its
        /// prior value.
        /// </summary>
        public static byte Version = 0;
        public static bool LightweightMode = false;
        public static bool LightBloom = true;
        public static bool AO = true;
        public static bool MinimumObjects = false;
        public static int SelectedStories = 0;

        public static void Save()
        {
            List<byte[]> b = new List<byte[]>();
            b.Add(new byte[]{CurrentVersion});
            b.Add(BitConverter.GetBytes(LightweightMode));
            b.Add(BitConverter.GetBytes(LightBloom));
            b.Add(BitConverter.GetBytes(AO));
            b.Add(BitConverter.GetBytes(MinimumObjects));
            b.Add(BitConverter.GetBytes(SelectedStories));
            // At version 3 this gives 9 bytes: version at 0, four flags at 1 to 4, SelectedStories
            // at 5 to 8.
            byte[] data = b.SelectMany(e => e).ToArray();
            File.WriteAllBytes("settings.dat",data);
        }
        public static void Load()
        {
            if (File.Exists("settings.dat"))
            {
                byte[] data = File.ReadAllBytes("settings.dat");
                if (data.Length == 0)
                {
                    return;
                }
                int i = 0;
                // A saved bool byte is 0 or 1, so a first byte of 2 or more must be a version;
                // otherwise the file starts with LightweightMode.
                if (data[0] >= 2)
                {
                    Version = data[0];
                    i++;
                }
                LightweightMode = BitConverter.ToBoolean(data, i);
                i++;
                LightBloom = BitConverter.ToBoolean(data, i);
                i++;

                if (Version >= 2)
                {
                    AO = BitConverter.ToBoolean(data, i);
                    i++;
                }

                if (data[0] >= 3)
                {
                    MinimumObjects = BitConverter.ToBoolean(data,i);
                    i++;
                }
                // For a version 3 file i is 5 here; for an unversioned file it is 2.
                SelectedStories = BitConverter.ToInt32(data, i);
                i+=4;
            }
        }
    }
}
