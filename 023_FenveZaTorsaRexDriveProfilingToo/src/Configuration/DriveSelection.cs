/*
 * Lists the drives packed as .bin entries in a zip in the running assembly's Resources folder, and
 * loads the bytes of the one picked. GetDrivesFromZip must run first. It fills DriveNames and
 * DriveCodeTablePath in step, so an index into one fits the other. ReadCodeTableFromZip takes that
 * index, reopens the zip and stores the bytes in CodeTable.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace FenveZa.TorsaRex.DriveProfilingTool.Configuration
{
    public class DriveSelection
    {
        public byte[] CodeTable { get; set; }


        public List<string> DriveNames { get; private set; } = new List<string>();
        public List<string> DriveCodeTablePath { get; private set; } = new List<string>();

        /// <summary>
        /// The path is built from the running assembly's location, not from the working directory.
        /// </summary>
        private readonly string _zipPath = Path.Combine(
Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
       "Resources\\DPT_Drives.zip");

        public bool GetDrivesFromZip()
        {
            // Both lists are cleared first, so a repeated call, or one that finds no zip, never
            // leaves stale entries.
            DriveNames.Clear();
            DriveCodeTablePath.Clear();

            if (!new FileInfo(_zipPath).Exists)
            {
                return false;
            }
            else
            {
                using (var fs = new FileStream(_zipPath, FileMode.Open, FileAccess.Read))
                using (var zip = new ZipArchive(fs, ZipArchiveMode.Read))
                {
                    foreach (var e in zip.Entries)
                    {
                        // The match is case-sensitive, so an entry ending in .BIN is skipped.
                        if (e.FullName.EndsWith(".bin"))
                        {
                            using (var dfs = zip.GetEntry(e.FullName).Open())
                            using (var br = new BinaryReader(dfs))
                            {
                                // At most 8192 bytes are passed on, and ReadBytes returns fewer if
                                // the entry is shorter. An entry whose name comes back null is
                                // left out of both lists, which keeps them paired.
                                string driveName = CodeTableProcessing.GetDriveName(br.ReadBytes(8192));
                                if (driveName != null)
                                {
                                    DriveNames.Add(driveName);
                                    DriveCodeTablePath.Add(e.FullName);
                                }
                            }
                        }
                    }
                }
            }
            // Returns false both when the zip is missing and when it held no usable drive.
            return DriveNames.Count > 0;
        }

        public bool ReadCodeTableFromZip(int selectedDriveIndex)
        {
            if (!new FileInfo(_zipPath).Exists)
            {
                return false;
            }
            // The index must come from the last GetDrivesFromZip call. If it is out of range, the
            // method returns false and CodeTable keeps its old value.
            if (selectedDriveIndex < 0 || selectedDriveIndex >= DriveCodeTablePath.Count)
            {
                return false;
            }
            var path = DriveCodeTablePath[selectedDriveIndex];
            using (var fs = new FileStream(_zipPath, FileMode.Open, FileAccess.Read))
            using (var zip = new ZipArchive(fs, ZipArchiveMode.Read))
            {
                var e = zip.GetEntry(path);
                if (e == null)
                {
                    return false;
                }
                if (!e.FullName.EndsWith(".bin"))
                {
                    return false;
                }
                using (var dfs = e.Open())
                using (var br = new BinaryReader(dfs))
                {
                    // CodeTable is replaced only on this path. For example, a 5000-byte entry
                    // gives a 5000-byte array.
                    CodeTable = br.ReadBytes(8192);
                }
            }
            return true;
        }
    }
}
