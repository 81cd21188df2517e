/*
 * Round-trips parameter files to disk through SaveAs, Save and LoadFile, merges missing parameters
 * from a device, and checks the written type name, differences-from-default serialising, empty
 * menus and refused loads.
 */
using System.IO;
using System.Xml.Linq;
using FenveZa.Parameters;
using Xunit;

namespace Parameters.Tests
{
    public class ParameterFileTests
    {
        /// <summary>
        /// One shared folder under the temp path; files of the same name are rewritten on each run.
        /// </summary>
        internal static string TempFile(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ParametersTests");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void FileFromDevice_SavesLoadsSavesAsAndUpdatesFromDevice()
        {
            // Two parameters, 1.1 and 1.2, each given as menu, number and two values.
            var device = new TestDevice((1, 1, 50m, 0m), (1, 2, 3m, 3m));
            var file = new ParameterFile(device);
            string path = TempFile("drive.parfile"), copy = TempFile("copy.parfile");

            Assert.Equal(ParameterFileStatus.Ok, file.SaveAs(path));
            var loaded = ParameterFile.LoadFile(path);
            Assert.Equal(50m, loaded[1, 1].Value.Value);
            Assert.Equal(1, loaded.Classifier.Family.Value);

            loaded[1, 1].Value = new FenveZa.Parameters.Values.PValue(7m);
            // Save writes back to the path the file was loaded from, as the reload of path then
            // copy shows 7.
            Assert.Equal(ParameterFileStatus.Ok, loaded.Save());
            Assert.Equal(ParameterFileStatus.Ok, ParameterFile.LoadFile(path).SaveAs(copy));
            Assert.Equal(7m, ParameterFile.LoadFile(copy)[1, 1].Value.Value);

            // A parameter the file lacks is added from the device.
            device.AddParameter(new Parameter(2, 5, new FenveZa.Parameters.Values.PValue(12m)));
            // Only the missing 2.5 is taken from the device; 1.1 keeps the file's 7 although the
            // device still holds 50.
            loaded.UpdateFromDevice(device, 0);
            Assert.Equal(12m, loaded[2, 5].Value.Value);
            Assert.Equal(7m, loaded[1, 1].Value.Value);
        }

        // The file type is written by name; it must be the type's own name, not an alias sharing its value.
        [Theory]
        [InlineData(ParameterFileType.Full, "Full")]
        [InlineData(ParameterFileType.DifferenceFromDefault, "DifferenceFromDefault")]
        [InlineData(ParameterFileType.Macro, "Macro")]
        public void SaveAs_WritesTheFileTypeName(ParameterFileType type, string name)
        {
            var file = new ParameterFile(new TestDevice((1, 1, 50m, 0m))) { FileType = type };
            string path = TempFile(name + ".parfile");
            Assert.Equal(ParameterFileStatus.Ok, file.SaveAs(path));
            // The name is read back from the root element's "type" attribute.
            Assert.Equal(name, (string)XDocument.Load(path).Root.Attribute("type"));
        }

        // A file of the differences from default keeps the changed values and leaves out those at their default.
        [Fact]
        public void LastParameterNumber_OfAMenuWithNoParameters_IsZero()
        {
            // Both menu kinds give 0 when they hold no parameters.
            Assert.Equal(0, new Menu(20).LastParameterNumber);
            Assert.Equal(0, new FileMenu(20).LastParameterNumber);
        }

        [Fact]
        public void SerializeDevice_DifferencesFromDefaultOnly_KeepsTheChangedParameters()
        {
            var file = new ParameterFile();
            // 1.1 at 50 against 0 is kept; 1.2 at 3 against 3 is left out.
            file.SerializeDevice(new TestDevice((1, 1, 50m, 0m), (1, 2, 3m, 3m)), true, true);
            Assert.Equal(50m, file[1, 1].Value.Value);
            // The indexer gives null for a parameter the file does not hold.
            Assert.Null(file[1, 2]);
        }

        [Fact]
        public void Load_RefusesMissingAndMalformedFiles()
        {
            var file = new ParameterFile();
            // A path that does not exist gives FileMissing, not an exception.
            Assert.Equal(ParameterFileStatus.FileMissing, file.Load(TempFile("none.parfile")));
            File.WriteAllText(TempFile("bad.parfile"), "<notaparfile");
            // Unclosed XML gives InvalidFormat; the same instance is reused after the earlier
            // failed load.
            Assert.Equal(ParameterFileStatus.InvalidFormat, file.Load(TempFile("bad.parfile")));
        }
    }
}
