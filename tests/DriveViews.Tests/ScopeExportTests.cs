/*
 * Builds a data-logger file byte by byte, loads it with LoggerFileData and exports it as CSV. It
 * then checks the header line and the three sample rows.
 */
using System.Collections.Generic;
using System.IO;
using FenveZa.Virgo.UI.Views.Scope.Common;
using Xunit;

namespace DriveViews.Tests
{
    // The scope view loads a data-logger file captured by the drive and exports its traces as CSV.
    public class ScopeExportTests
    {
        /// <summary>
        /// Writes a 32-bit value most significant byte first.
        /// </summary>
        private static void Word(List<byte> b, int v) => b.AddRange(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });

        /// <summary>
        /// Writes the low 16 bits most significant byte first, so -5 is stored as its
        /// two's-complement bytes.
        /// </summary>
        private static void Half(List<byte> b, int v) => b.AddRange(new[] { (byte)(v >> 8), (byte)v });

        [Fact]
        public void ExportDataToDisk_Csv_WritesEachSampleOfTheLoadedTraces()
        {
            // Header: start of data 0, trigger at sample 2, 100 us per sample, 13/12/26 10:30:00, 4 traces.
            var b = new List<byte>();
            foreach (var v in new[] { 0, 0, 0, 2, 3, 100, 131226, 103000, 0, 4, 1, 3, 1000, 120, 0, 0 }) Word(b, v);
            for (int t = 0; t < 4; t++)
            {
                Word(b, 14); Half(b, 2); Half(b, 1);       // three Int16 samples, one decimal place
                // Trace t's first sample is 10 + t, so with one decimal place the four traces read
                // 1, 1.1, 1.2 and 1.3 in the first row. The later samples, 20 and -5, read 2 and
                // -0.5.
                Half(b, 10 + t); Half(b, 20); Half(b, -5);
            }
            for (int t = 1; t <= 4; t++) { b.Add(0); b.Add(5); Half(b, t); }   // sources Pr 5.001 .. 5.004
            string dir = Path.Combine(Path.GetTempPath(), "DriveViews.Tests");
            Directory.CreateDirectory(dir);
            string dat = Path.Combine(dir, "scope.dat"), csv = Path.Combine(dir, "scope.csv");
            File.WriteAllBytes(dat, b.ToArray());

            var data = new LoggerFileData(new ScopeTestDevice((11, 1, "DateFormat", 0)));
            Assert.True(data.LoadDataFromFile(dat, out string error), error);
            Assert.True(data.ExportDataToDisk(csv, out error, FileExportType.CSVFormat), error);

            string[] lines = File.ReadAllLines(csv);
            Assert.Equal(4, lines.Length);
            Assert.Contains("3000001000", lines[0]);
            Assert.StartsWith("-100,0,1,1.1,1.2,1.3,2026", lines[1]);
            Assert.StartsWith("0,1,2,2,2,2,", lines[2]);
            Assert.StartsWith("100,1,-0.5,-0.5,-0.5,-0.5,", lines[3]);
            // The third sample, two 100 us steps after the first, is stamped 200 us past the
            // capture time.
            Assert.EndsWith("10:30:00.000200", lines[3]);
        }
    }
}
