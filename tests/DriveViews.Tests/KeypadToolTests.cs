using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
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
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "keypad" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                string data = Path.Combine(folder, "data.xml"), output = Path.Combine(folder, "strings.db");
                ((IDevice)drive).GenerateFile((GeneratedFileType)FilterId.StringDatabase, DeviceScope.DriveStack, data);

                // The sample drive's menus show no parameters on the keypad: give its Speed menu a keypad name and two
                // parameters, one named with a character the keypad has not got.
                var xml = XDocument.Load(data);
                var speed = xml.Descendants("menu").Single(m => (string)m.Attribute("name") == "Speed");
                speed.SetAttributeValue("keypadId", 30);
                speed.Element("parameters").Add(Parameter(6, 1), Parameter(7, 40));
                xml.Descendants("strings").Single().Add(new XElement("string", new XAttribute("id", 40), "Max speed 50€"));
                xml.Save(data);

                new KeypadStrings().GenerateStringDatabase(data, output, "ENGLISH", 2057, new Version(1, 2, 3, 4), 3);
                var strings = StringsFile.Open(output, 2);
                Assert.True(strings.IsValid);
                Assert.Equal(new object[] { 3, 2057, new Version(1, 2, 3, 4), "ENGLISH", "/lang2strdb" },
                    new object[] { strings.SchemaVersion, strings.LCID, strings.DatabaseVersion, strings.LanguageNameNative, strings.DeviceFilePath });
                string text = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(output));
                Assert.Contains("Speed\0", text);
                Assert.Contains("Maximum speed\0", text);
                Assert.Contains("Max speed 50 \0", text); // the substitute for the missing character

                byte[] corrupted = File.ReadAllBytes(output);
                corrupted[corrupted.Length - 1] ^= 0xFF;
                File.WriteAllBytes(output, corrupted);
                Assert.False(StringsFile.Open(output, 2).IsValid);
            }
            finally
            {
                Directory.Delete(folder, true);
            }

            Assert.Equal("€中", KeypadStrings.CheckStringContent("Max speed 50€ 中€"));
            Assert.Equal(string.Empty, KeypadStrings.CheckStringContent("Vitesse à 50"));
            Assert.Equal(12, KeypadStrings.GetStringSize("Vitesse à 50", StringType.Caption));
            Assert.Equal(16, KeypadStrings.GetMaximumStringSize(StringType.Caption));
        }

        private static XElement Parameter(int number, int keypadId)
        {
            return new XElement("parameter", new XAttribute("name", "P" + number), new XAttribute("number", number), new XElement("tooltip", 0),
                new XElement("keypadIds", new XElement("keypadId", new XAttribute("mode", ""), new XAttribute("id", keypadId))));
        }
    }
}
