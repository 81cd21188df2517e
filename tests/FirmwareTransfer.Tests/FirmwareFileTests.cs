/*
 * Checks how the firmware transfer code recognizes firmware files, reads their version, compares
 * versions and picks a rating table. It reaches those types through reflection on the assembly
 * that holds Connection. Image and File write a synthetic 5000-byte image to a fresh temp path,
 * Call runs a static method on such a path, and each test compares what comes back. Temp itself
 * creates nothing, so a Temp path that is never written stands for a missing file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using FenveZa.Virgo.Drive.FirmwareTransfer;
using FenveZa.Virgo.Drive.FirmwareTransfer.Options;
using FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver;
using Ionic.Zip;
using Xunit;

namespace FirmwareTransfer.Tests
{
    /// <summary>074's firmware file identification, versions and rating table index, as the start page and updater use them.</summary>
    public class FirmwareFileTests
    {
        /// <summary>
        /// Every reflective lookup below starts from this assembly, so the type names used are full
        /// names inside it.
        /// </summary>
        private static readonly Assembly Part = typeof(Connection).Assembly;

        /// <summary>
        /// Finds the overload whose parameter types equal the runtime types of the arguments and
        /// invokes it with a null target, so only static methods fit. A null argument would throw
        /// at GetType, and an unknown type or method name gives null and then a
        /// NullReferenceException. For example, Call("Common.CommonFileTasks", "GetFileInfo", path)
        /// runs GetFileInfo(string) on FenveZa.Virgo.Drive.FirmwareTransfer.Common.CommonFileTasks.
        /// </summary>
        private static object Call(string type, string method, params object[] args) =>
            Part.GetType("FenveZa.Virgo.Drive.FirmwareTransfer." + type).GetMethod(method, Array.ConvertAll(args, a => a.GetType())).Invoke(null, args);

        // The start page lowercases file names, so they are kept lowercase here.
        private static string Temp(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);

        /// <summary>An image of 5000 bytes with the first bytes, the product key at 12..15 and the version at 16..19.</summary>
        private static byte[] Image(int key, params byte[] start)
        {
            // Every byte not set below stays zero.
            var bytes = new byte[5000];
            // The leading bytes go in first, so anything given past offset 11 would be overwritten
            // by the key and version.
            start.CopyTo(bytes, 0);
            // The key is stored big-endian, each cast keeping the low eight bits: 0x07900002
            // becomes 07 90 00 02 at bytes 12 to 15, followed by the version bytes 1, 2, 3, 4 at
            // 16 to 19.
            new[] { (byte)(key >> 24), (byte)(key >> 16), (byte)(key >> 8), (byte)key, (byte)1, (byte)2, (byte)3, (byte)4 }.CopyTo(bytes, 12);
            return bytes;
        }

        /// <summary>
        /// Inside this class the method name File hides System.IO.File, which is why the write
        /// below is fully qualified.
        /// </summary>
        private static string File(byte[] bytes, string extension = ".img")
        {
            var path = Temp(extension);
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void GetFileInfo_IdentifiesDrivePowerAndOptionImages_AndReadsTheVersion()
        {
            // Every image below has the same layout; only the key and, in the EtherCAT case, the
            // leading bytes change.
            var drive = File(Image(0x07900002));
            Assert.Equal(FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_BASE, Call("Common.CommonFileTasks", "GetFileInfo", drive));
            // The four version bytes 1, 2, 3, 4 come back as two-digit groups after a V.
            Assert.Equal("V01.02.03.04", Call("Common.CommonFileTasks", "GetFirmwareVersion", drive));
            Assert.Equal(FileHeaderKey.AD_POWER_IMAGE, Call("Common.CommonFileTasks", "GetFileInfo", File(Image(0x079B0002))));
            // This image carries the leading bytes 12 34 04 99 as well as its key.
            Assert.Equal(FileHeaderKey.ETHERCAT_APPLICATION_IMAGE, Call("Common.CommonFileTasks", "GetFileInfo", File(Image(0x0A000002, 0x12, 0x34, 0x04, 0x99))));
            // Four bytes end before the key at offset 12, so no family can be read.
            Assert.Equal(FileHeaderKey.UNKNOWN, Call("Common.CommonFileTasks", "GetFileInfo", File(new byte[] { 1, 2, 3, 4 })));
            // Temp only builds a path, so this file does not exist.
            Assert.Equal(FileHeaderKey.FILE_NOT_EXIST, Call("Common.CommonFileTasks", "GetFileInfo", Temp(".img")));

            // A signed GT8 ARM package: one image and its signature in a .ctfirmware zip.
            var package = Temp(".ctfirmware");
            // Ionic's ZipFile collects the entries and writes the archive on Save, and the using
            // block disposes it before the package is read.
            using (var zip = new ZipFile())
            {
                zip.AddEntry("app.img", Image(0x06910002));
                zip.AddEntry("app.dat", new byte[] { 0 });
                zip.Save(package);
            }
            // The package path is passed as it is, and the expected family matches the key
            // 0x06910002 written into app.img.
            Assert.Equal(FileHeaderKey.PRODUCT_FAMILY_GT8_ARM_IMAGE, Call("Common.CommonFileTasks", "GetFileInfo", package));
        }

        /// <summary>The start page compares the drive's version parameter (decimal pairs) with a file's version text.</summary>
        [Fact]
        public void SemanticVersions_FromParameterAndText_CompareNumerically()
        {
            // Activator picks the constructor by the argument's runtime type, so an int builds the
            // version from the drive parameter and a string parses text.
            var type = Part.GetType("FenveZa.Virgo.Drive.FirmwareTransfer.Common.SemanticVersion");
            Func<object, IComparable> version = v => (IComparable)Activator.CreateInstance(type, v);

            // The parameter 1020304 splits into the decimal pairs 01, 02, 03 and 04, the same
            // version as the text.
            Assert.Equal(0, version(1020304).CompareTo(version("V01.02.03.04")));
            // The groups compare as numbers, so 10 beats 9 even though the text "1.9" sorts after
            // "1.10". The V prefix and the missing trailing groups do not stop the comparison.
            Assert.True(version("V01.10.00.00").CompareTo(version("1.9")) > 0);
            // A comma also separates groups here, and 20 against 21 in the second group decides
            // the order.
            Assert.True(version("V02.20,01").CompareTo(version("V02.21.00.00")) < 0);
            // The reverse direction: the parameter value formatted back into V text.
            Assert.Equal("V01.02.03.04", new FenveZa.Virgo.Drive.FirmwareTransfer.Common.FirmwareVersion(1020304).Version);
        }

        /// <summary>The updater picks the rating table the index lists for the drive's model parameters, unless the drive is newer.</summary>
        [Fact]
        public void RatingTableIndex_FindsTheTableForTheDriveModel()
        {
            var path = Temp(".xml");
            new XElement("RatingTableArchive",
                new XElement("DriveModels",
                    new XElement("DriveModel", new XAttribute("version", "1.2.0.0"), new XAttribute("fileName", "small"), new XElement("Frame", 3), new XElement("Voltage", 400)),
                    new XElement("DriveModel", new XAttribute("version", "1.2.0.0"), new XAttribute("fileName", "large"), new XElement("Frame", 5), new XElement("Voltage", 400))),
                new XElement("ParameterIndex",
                    new XElement("Parameter", new XAttribute("name", "Frame"), new XAttribute("menu", 11), new XAttribute("param", 30)),
                    new XElement("Parameter", new XAttribute("name", "Voltage"), new XAttribute("menu", 11), new XAttribute("param", 33))),
                new XElement("VersionNumberParameter", new XAttribute("menu", 11), new XAttribute("param", 29))).Save(path);
            // The index is built from the saved XML path and has to be opened before any lookup;
            // Open returning true means the file loaded.
            var index = Activator.CreateInstance(Part.GetType("FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver.RatingTableIndex"), path);
            Assert.True((bool)index.GetType().GetMethod("Open").Invoke(index, null));

            // Each call builds a drive model with the given frame, voltage 400 and drive version,
            // then asks the index for its table file name.
            Func<int, string, object> table = (frame, driveVersion) =>
            {
                var model = new DriveModelEntry { VersionNumber = new Version(driveVersion) };
                model.SetParameterValue("Frame", frame, true);
                model.SetParameterValue("Voltage", 400, true);
                return index.GetType().GetMethod("GetRatingTableFileName").Invoke(index, new object[] { model });
            };
            Assert.Equal("large", table(5, "1.1.0.0"));
            Assert.Equal("small", table(3, "1.2.0.0"));
            // No entry has frame 4, so no file name is found.
            Assert.Null(table(4, "1.2.0.0"));
            Assert.Null(table(5, "1.3.0.0"));
        }
    }
}
