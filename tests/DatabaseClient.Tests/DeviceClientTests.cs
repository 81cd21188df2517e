/*
 * Hosts the database service over a generated device file in a fresh temporary folder and reads
 * devices back through a DeviceProvider built on it. Open writes the XML as Device.xml, opens the
 * local database, which hands out its service host, and wraps the result in a provider. Dispose
 * closes that host and removes the folder. The first test reaches the hosted service over a WCF
 * channel to pick the only classifier, and the second rewrites one property of the file before
 * opening. Open must run before _host is read, since the host only exists once the database is
 * open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using FenveZa.DatabaseClient;
using FenveZa.DatabaseServices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Xunit;

// The database service keeps its index and caches in static fields, so the tests that host it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DatabaseClient.Tests
{
    public class DeviceClientTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and its own
        /// Device.xml.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "FenveZaClient" + Guid.NewGuid().ToString("N"));
        private ServiceHost _host;

        /// <summary>
        /// One family, product and version, one unit and one customisable menu holding parameter 7.
        /// Captions and the unit symbol are numbers pointing at Text ids of the default language:
        /// menu Caption 2 reads "Speed", parameter Caption 1 reads "Speed Limit", and unit 5's
        /// UnitSymbol 3 reads "rpm".
        /// </summary>
        private const string DeviceFile =
            "<Device Schema='1' Version='1'><Project Modified='01/02/2020 10:00:00' FirmwareVersion='v1.2.3.4'/>" +
            "<Properties>" +
            "<Property Name='Family' Value='' Type='10' Ovrd='False'><Item Name='Unidrive' Value='2'/></Property>" +
            "<Property Name='Product' Value='' Type='10' Ovrd='False'><Item Name='M700' Value='3'/></Property>" +
            "<Property Name='Version' Value='' Type='10' Ovrd='False'><Item Name='10200' Value='10200'/></Property>" +
            "<Property Name='DeviceType' Value='0' Type='2' Ovrd='False'/><Property Name='DeviceName' Value='M700' Type='10' Ovrd='False'/>" +
            "</Properties>" +
            "<Languages><Language Lcid='2057' Default='True'><Text Id='1'>Speed Limit</Text><Text Id='2'>Speed</Text><Text Id='3'>rpm</Text></Language></Languages>" +
            "<Units><Unit Value='5'><Properties><Property Name='UnitSymbol' Value='3' Type='6' Ovrd='False'/></Properties></Unit></Units>" +
            "<MenuMaps><Menu Number='1' Type='0' Slot='0'/></MenuMaps>" +
            "<Menus><Menu Name='Menu1'><Properties><Property Name='Caption' Value='2' Type='6' Ovrd='False'/>" +
            "<Property Name='Customisable' Value='1' Type='1' Ovrd='False'/></Properties>" +
            "<Parameters><Parameter Number='7' Name='SpeedLimit'>" +
            "<Properties><Property Name='Caption' Value='1' Type='6' Ovrd='False'/><Property Name='Unit' Value='5' Type='2' Ovrd='False'/>" +
            "<Property Name='Maximum' Value='3000' Type='2' Ovrd='False'/><Property Name='Default' Value='1500' Type='2' Ovrd='False'/>" +
            "<Property Name='Value' Value='0' Type='2' Ovrd='True'><Binding Menu='1' Parameter='7'/></Property></Properties>" +
            "</Parameter></Parameters></Menu></Menus></Device>";

        private DeviceProvider Open(string deviceFile = DeviceFile)
        {
            Directory.CreateDirectory(_directory);
            File.WriteAllText(Path.Combine(_directory, "Device.xml"), deviceFile);
            // The host comes back through the out parameter into _host, which Dispose and the
            // tests' channels use.
            return new DeviceProvider(LocalDatabase.Open(_directory, out _host));
        }

        public void Dispose()
        {
            // Null-conditional because a test that fails before Open never set the host; the host
            // is closed before the folder is deleted.
            _host?.Close();
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void DeviceBuiltForAClassifierReadsItsMenusAndParametersAndTakesACustomMenuFromAParameterFile()
        {
            var provider = Open();
            // The service's first endpoint, reached with a plain BasicHttpBinding. The device file
            // has one family, one product and one version, so each Single holds and the version is
            // the classifier the provider builds from.
            var database = new ChannelFactory<IDatabase>(new BasicHttpBinding(), _host.Description.Endpoints[0].Address).CreateChannel();
            var product = database.GetProducts("test", database.GetFamilies("test").Single()).Single();
            var classifier = database.GetVersions("test", product).Single();

            var device = provider.GetDevice(classifier);
            var menu = device.Menus.Single();
            Assert.Equal(1, menu.Number);
            Assert.Equal("Speed", menu.Caption);
            var speedLimit = device.Parameter(1, 7);
            Assert.Equal("SpeedLimit", speedLimit.Name);
            Assert.Equal("Speed Limit", speedLimit.Caption);
            Assert.Equal("rpm", speedLimit.UnitSymbol);
            // Maximum and default come straight from the parameter's own properties in the file.
            Assert.Equal(3000m, speedLimit.Maximum.AsDecimal);
            // Without a value provider the value is the default, flagged as having no data.
            Assert.Equal(1500m, speedLimit.Value.AsDecimal);
            Assert.Equal(ValueStatus.NoDataAvailable, speedLimit.Value.Status);

            // A parameter file holding menu 1 turns the customisable menu into a custom menu of the
            // file's parameters, whose values come from the file.
            var file = new ParameterFile();
            // The file is created for the same classifier the device above came from.
            file.Create(Path.Combine(_directory, "Custom.parfile"), classifier);
            var ramp = new FenveZa.Parameters.Parameter(1, 3, new PValue(250), "Ramp") { Name = "Ramp", Minimum = new PValue(0), Maximum = new PValue(1000), Default = new PValue(10) };
            file.AddMenu(new FileMenu(1, new List<IParameter> { ramp }));
            // Menu 1 is marked Customisable in the device file, so the file's menu replaces its
            // parameter list: only parameter 3 is left and parameter 7 is gone.
            var fileDevice = provider.GetDevice(file);
            var customMenu = fileDevice.Menu(1);
            Assert.True(customMenu.IsUserCustomised);
            Assert.Equal(new[] { 3 }, customMenu.ParameterNumbers);
            Assert.Equal("Ramp", customMenu.Parameter(3).Caption);
            Assert.Equal(250m, customMenu.Parameter(3).Value.AsDecimal);
        }

        // A condition that picks a word, not a number, leaves the stored maximum.
        [Fact]
        public void ConditionPickingAWordKeepsTheStoredMaximum()
        {
            // Wraps the Maximum in a condition that holds for this device, since its DeviceName is
            // M700, not M600. The condition's expression is the word Unlimited rather than a
            // number.
            var provider = Open(DeviceFile.Replace("<Property Name='Maximum' Value='3000' Type='2' Ovrd='False'/>",
                "<Property Name='Maximum' Value='3000' Type='2' Ovrd='False'><If Property='DeviceName' Op='!=' Name='M600'><Expression Value='Unlimited'/></If></Property>"));
            var database = new ChannelFactory<IDatabase>(new BasicHttpBinding(), _host.Description.Endpoints[0].Address).CreateChannel();
            var classifier = database.GetVersions("test", database.GetProducts("test", database.GetFamilies("test").Single()).Single()).Single();

            // The stored 3000 survives the condition.
            Assert.Equal(3000m, provider.GetDevice(classifier).Parameter(1, 7).Maximum.AsDecimal);
        }
    }
}
