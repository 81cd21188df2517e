using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using FenveZa.DatabaseClient;
using Device = FenveZa.DatabaseClient.Device;
using FenveZa.DatabaseServices;
using FenveZa.Parameters.Values;
using Moq;
using DatabaseClient.Tests;
using Xunit;

// The database service keeps its index and caches in static fields, so the tests that host it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DatabasePlugins.Tests
{
    /// <summary>
    /// A database client device over a local Database service holding one device file, and the
    /// exports of the plug-in assemblies.
    /// </summary>
    public abstract class DeviceTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "FenveZaPlugins" + Guid.NewGuid().ToString("N"));
        private ServiceHost _host;

        // Mode (Item value), texts (Id 1, 2...), units, and menus as "number:parameters" pairs.
        protected Device OpenDevice(int mode, string texts, string units, params string[] menus)
        {
            var file =
                "<Device Schema='1' Version='1'><Project Modified='01/02/2020 10:00:00' FirmwareVersion='v1.2.3.4'/><Properties>" +
                "<Property Name='Family' Value='' Type='10' Ovrd='False'><Item Name='Unidrive' Value='2'/></Property>" +
                "<Property Name='Product' Value='' Type='10' Ovrd='False'><Item Name='GT8' Value='3'/></Property>" +
                "<Property Name='Version' Value='' Type='10' Ovrd='False'><Item Name='10200' Value='10200'/></Property>" +
                "<Property Name='Mode' Value='0' Type='7' Ovrd='False'><Item Name='M' Value='" + mode + "'/></Property>" +
                "<Property Name='DeviceType' Value='0' Type='2' Ovrd='False'/><Property Name='DeviceName' Value='GT8' Type='10' Ovrd='False'/>" +
                "</Properties><Languages><Language Lcid='2057' Default='True'>" +
                string.Concat(texts.Split(',').Select((t, i) => "<Text Id='" + (i + 1) + "'>" + t + "</Text>")) + "</Language></Languages>" +
                "<Units>" + units + "</Units><MenuMaps>" +
                string.Concat(menus.Select(m => "<Menu Number='" + m.Split(':')[0] + "' Type='0' Slot='0'/>")) + "</MenuMaps><Menus>" +
                string.Concat(menus.Select(m => "<Menu Name='Menu" + m.Split(':')[0] + "'><Parameters>" + m.Split(new[] { ':' }, 2)[1] + "</Parameters></Menu>")) +
                "</Menus></Device>";
            Directory.CreateDirectory(_directory);
            File.WriteAllText(Path.Combine(_directory, "Device.xml"), file);
            var database = LocalDatabase.Open(_directory, out _host);
            var product = database.GetProducts("test", database.GetFamilies("test").Single()).Single();
            return (Device)new DeviceProvider(database).GetDevice(database.GetVersions("test", product).Single());
        }

        protected static string Unit(int value, int symbolText) =>
            "<Unit Value='" + value + "'><Properties><Property Name='UnitSymbol' Value='" + symbolText + "' Type='6' Ovrd='True'/></Properties></Unit>";

        // A visible parameter bound to the drive; extra holds more properties.
        protected static string Parameter(int menu, int number, string name, string extra = "") =>
            "<Parameter Number='" + number + "' Name='" + name + "'><Properties><Property Name='Visible' Value='1' Type='1' Ovrd='False'/>" + extra +
            "<Property Name='Value' Value='0' Type='2' Ovrd='True'><Binding Menu='" + menu + "' Parameter='" + number + "'/></Property></Properties></Parameter>";

        // A drive (comms or file) answering from the given values, keyed menu * 100 + parameter; written values go in too.
        protected static Mock<T> Drive<T>(Dictionary<int, decimal> values) where T : class, IValueProvider
        {
            var drive = new Mock<T>();
            drive.Setup(d => d.State).Returns(true);
            drive.Setup(d => d.GetValue(It.IsAny<int>(), It.IsAny<int>())).Returns((int m, int p) =>
                values.ContainsKey(m * 100 + p) ? new PValue(values[m * 100 + p]) : new PValue(ValueStatus.NoDataAvailable));
            drive.Setup(d => d.SetValue(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<PValue>())).Returns((int m, int p, PValue v) =>
            {
                values[m * 100 + p] = v.Value;
                return ValueStatus.SetSuccess;
            });
            return drive;
        }

        // The plug-in assemblies other than GT8's sit in plugins/ (see the csproj); each one's exports by name.
        private static CompositionContainer Plugins(string name) => new CompositionContainer(new AssemblyCatalog(
            Path.Combine(Path.GetDirectoryName(typeof(DeviceTests).Assembly.Location), "plugins", "FenveZa.Database." + name + "Plugins.dll")));

        protected static IDeviceMethodExtension Method(string plugins, string name) =>
            Plugins(plugins).GetExports<IDeviceMethodExtension, IDeviceExtensionMetadata>().Single(e => e.Metadata.Name == name).Value;

        protected static IDeviceVariableExtension Variable(string plugins, string name) =>
            Plugins(plugins).GetExports<IDeviceVariableExtension, IDeviceExtensionMetadata>().Single(e => e.Metadata.Name == name).Value;

        public void Dispose()
        {
            _host?.Close();
            Directory.Delete(_directory, true);
        }
    }
}
