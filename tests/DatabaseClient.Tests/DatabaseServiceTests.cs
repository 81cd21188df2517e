/*
 * Starts a local database over device XML files written to a temp folder and checks what the
 * client sees through it. The first test walks family, product and version down to menu and
 * parameter, with search and language text. The second test checks that a newer file wins for a
 * repeated version and which file answers for a version that has no file. xUnit builds a new
 * instance for each test and disposes it after, so each test has its own folder and host.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using FenveZa.DatabaseServices;
using Xunit;

namespace DatabaseClient.Tests
{
    public class DatabaseServiceTests : IDisposable
    {
        /// <summary>
        /// A new GUID gives every test instance a folder of its own.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "FenveZaDb" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set by Open through its out argument, and closed in Dispose.
        /// </summary>
        private ServiceHost _host;

        /// <summary>
        /// Builds the smallest device XML that is used here: family Unidrive 2, product M700 3, the
        /// given version, the Modified time, one English text and a SpeedLimit parameter. Its
        /// number appears both in Number and in the Writeable binding.
        /// </summary>
        private static string DeviceFile(string version, string modified, string speedLimitNumber) =>
            "<Device Schema='1' Version='1'><Project Modified='" + modified + "' FirmwareVersion='v1.2.3.4'/>" +
            "<Properties>" +
            "<Property Name='Family' Value='' Type='10' Ovrd='False'><Item Name='Unidrive' Value='2'/></Property>" +
            "<Property Name='Product' Value='' Type='10' Ovrd='False'><Item Name='M700' Value='3'/></Property>" +
            "<Property Name='Version' Value='' Type='10' Ovrd='False'><Item Name='" + version + "' Value='" + version + "'/></Property>" +
            "<Property Name='DeviceType' Value='0' Type='2' Ovrd='False'/><Property Name='DeviceName' Value='M700' Type='10' Ovrd='False'/>" +
            "</Properties>" +
            "<Languages><Language Lcid='2057' Default='True'><Text Id='1'>Speed Limit</Text></Language></Languages>" +
            "<Menus><Menu Name='Menu1'><Parameters><Parameter Number='" + speedLimitNumber + "' Name='SpeedLimit'>" +
            "<Properties><Property Name='Caption' Value='1' Type='6' Ovrd='False'/>" +
            "<Property Name='Writeable' Value='0' Type='1' Ovrd='False'><Binding Menu='1' Parameter='" + speedLimitNumber + "'/></Property></Properties>" +
            "</Parameter></Parameters></Menu></Menus></Device>";

        /// <summary>
        /// Writes each XML as Device0.xml, Device1.xml and so on, then opens the database over the
        /// folder and keeps the service host so it can be closed later.
        /// </summary>
        private IDatabase Open(params string[] files)
        {
            Directory.CreateDirectory(_directory);
            for (int i = 0; i < files.Length; i++)
                File.WriteAllText(Path.Combine(_directory, "Device" + i + ".xml"), files[i]);
            return LocalDatabase.Open(_directory, out _host);
        }

        public void Dispose()
        {
            // The host may be null if the test failed before Open, hence the null-conditional
            // call.
            _host?.Close();
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void ClientWalksFamilyProductVersionMenuAndParameterOverLoopback()
        {
            var database = Open(DeviceFile("10200", "01/02/2020 10:00:00", "7"));

            var family = database.GetFamilies("client").Single();
            Assert.Equal("Unidrive", family.Family.Name);
            var product = database.GetProducts("client", family).Single();
            Assert.Equal(3, product.Product.Value);
            var version = database.GetVersions("client", product).Single();
            Assert.Equal(10200, version.Version.Value);
            Assert.Equal("M700", version.DeviceName);
            Assert.Equal(1020304, version.FirmwareVersion);

            Assert.Equal("SpeedLimit", database.GetMenu("client", version, "Menu1").Parameters.Single().Name);
            var parameter = database.GetParameter("client", version, "Menu1", "SpeedLimit");
            Assert.Equal(7, parameter.Number);
            Assert.Equal("0", parameter.Properties.Single(p => p.Name == "Writeable").Value);
            // The file has no Readable property, yet it reads as "1".
            Assert.Equal("1", parameter.Properties.Single(p => p.Name == "Readable").Value);
            // Menu 1 goes in the upper 16 bits and parameter 7 in the lower 16 bits, giving
            // 0x00010007; an unknown name gives 0xFFFF.
            Assert.Equal(0x00010007u, database.GetMenuParam("client", version, "SpeedLimit"));
            Assert.Equal(0xFFFFu, database.GetMenuParam("client", version, "Unknown"));
            // "StartName=speed" in lower case matches "SpeedLimit", and 2057 matches the Lcid of
            // the file's only language.
            Assert.Equal("SpeedLimit", database.ParameterSearch("client", version, "Menu1", "StartName=speed", 2057).Single().ParameterName);
            Assert.Equal("Speed Limit", database.GetLanguageText("client", version, 2057, 0, 10).Single().String);
        }

        [Fact]
        public void NewerFileOwnsARepeatedVersionAndMissingVersionsFallToTheClosest()
        {
            // Two files give version 10200 with parameter numbers 7 and 8, and the file with 8 has
            // the later Modified value; a third file gives 20000 with 9.
            var database = Open(DeviceFile("10200", "01/02/2020 10:00:00", "7"), DeviceFile("10200", "01/03/2020 10:00:00", "8"),
                DeviceFile("20000", "01/01/2020 10:00:00", "9"));
            var product = database.GetProducts("client", database.GetFamilies("client").Single()).Single();
            // Sorted so the assertions do not depend on the order the service returns.
            var versions = database.GetVersions("client", product).OrderBy(v => v.Version.Value).ToList();
            // The repeated version shows up once.
            Assert.Equal(new[] { 10200, 20000 }, versions.Select(v => v.Version.Value));

            // Number 8 shows that the file with the later Modified value answers for 10200.
            Assert.Equal(8, database.GetParameter("client", versions[0], "Menu1", "SpeedLimit").Number);
            // 15000 has no file; it lies between 10200 and 20000, and the test expects the lookup
            // to use the 20000 file, whose number is 9.
            versions[0].Version = new FenveZa.DatabaseServices.Version(null) { Value = 15000 };
            Assert.Equal(9, database.GetParameter("client", versions[0], "Menu1", "SpeedLimit").Number);
        }
    }
}
