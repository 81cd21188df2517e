using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FenveZa.Connect.Views.KeypadTool.Files;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.KeypadSupport;
using ParameterViews.Tests;
using Xunit;

namespace DriveViews.Tests
{
    /// <summary>
    /// The keypad tool's language programming: the drive's keypad string data (IDevice.GenerateFile) turned into a
    /// keypad string database (KeypadStrings) that the tool's strings file accepts, with the keypad's character map.
    /// </summary>
    public class KeypadToolTests
    {
        [Fact]
        public async Task StringDatabase_IsBuiltFromTheDrivesStringsInTheCharacterMap_AndTextTheMapLacksIsRefused()
        {
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;
            var drive = (FenveZa.DeviceSupport.Devices.Device)provider.GetDevice(provider.GetClassifier(5, 2));
            drive.Mode = new FenveZa.Devices.Implementation.Mode("STD", 1); // as a configured drive has one
            // A user's own keypad text for the Ramps menu, with a character the keypad has not got.
            var ramps = (FenveZa.Properties.IStringProperty)drive.Menu(2).Property("Keypad");
            ramps.Value = "Ramps 50€";
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "keypad" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                string data = Path.Combine(folder, "data.xml"), output = Path.Combine(folder, "strings.db");
                ((IDevice)drive).GenerateFile((GeneratedFileType)FilterId.StringDatabase, DeviceScope.DriveStack, data);

                new KeypadStrings().GenerateStringDatabase(data, output, "ENGLISH", 2057, new Version(1, 2, 3, 4), 3);
                var strings = StringsFile.Open(output, 2);
                Assert.True(strings.IsValid);
                Assert.Equal(new object[] { 3, 2057, new Version(1, 2, 3, 4), "ENGLISH", "/lang2strdb" },
                    new object[] { strings.SchemaVersion, strings.LCID, strings.DatabaseVersion, strings.LanguageNameNative, strings.DeviceFilePath });
                string text = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(output));
                Assert.Contains("Speed\0", text);
                Assert.Contains("Maximum speed\0", text);
                Assert.Contains("Ramps 50 \0", text); // the substitute for the missing character

                byte[] corrupted = File.ReadAllBytes(output);
                corrupted[corrupted.Length - 1] ^= 0xFF;
                File.WriteAllBytes(output, corrupted);
                Assert.False(StringsFile.Open(output, 2).IsValid);
            }
            finally
            {
                ramps.Value = ramps.BaseValue;
                Directory.Delete(folder, true);
            }

            Assert.Equal("€中", KeypadStrings.CheckStringContent("Max speed 50€ 中€"));
            Assert.Equal(string.Empty, KeypadStrings.CheckStringContent("Vitesse à 50"));
            Assert.Equal(12, KeypadStrings.GetStringSize("Vitesse à 50", StringType.Caption));
            Assert.Equal(16, KeypadStrings.GetMaximumStringSize(StringType.Caption));
        }
    }
}
