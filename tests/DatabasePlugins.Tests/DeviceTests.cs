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
        protected Device OpenDevice(int mode, string texts, string units, params string[] menus) =>
            Open(DeviceFile(0, 3, mode, texts, units, menus))[0];

        // A drive (menus as "number/type/slot:parameters") online through the given provider, and an option plugged
        // into its slot 1 as the program plugs it, online through the drive's slot 1 provider; returns the option.
        protected Device PlugOption<T, U>(Mock<T> drive, Mock<U> option, params string[] menus) where T : class, IValueProvider where U : class, IValueProvider
        {
            var devices = Open(DeviceFile(0, 3, 1, "x", "", menus), DeviceFile(1, 9, 1, "x", ""));
            drive.Setup(d => d.GetSlotValueProvider(1)).Returns(option.Object);
            devices[0].OpenValueProvider(drive.Object);
            devices[0].Slot(1).Device = devices[1];
            return devices[1];
        }

        private static string DeviceFile(int type, int product, int mode, string texts, string units, params string[] menus) =>
            "<Device Schema='1' Version='1'><Project Modified='01/02/2020 10:00:00' FirmwareVersion='v1.2.3.4'/><Properties>" +
            "<Property Name='Family' Value='' Type='10' Ovrd='False'><Item Name='Unidrive' Value='2'/></Property>" +
            "<Property Name='Product' Value='' Type='10' Ovrd='False'><Item Name='GT8' Value='" + product + "'/></Property>" +
            "<Property Name='Version' Value='' Type='10' Ovrd='False'><Item Name='10200' Value='10200'/></Property>" +
            "<Property Name='Mode' Value='0' Type='7' Ovrd='False'><Item Name='M' Value='" + mode + "'/></Property>" +
            "<Property Name='DeviceType' Value='" + type + "' Type='2' Ovrd='False'/><Property Name='DeviceName' Value='GT8' Type='10' Ovrd='False'/>" +
            "</Properties><Languages><Language Lcid='2057' Default='True'>" +
            string.Concat(texts.Split(',').Select((t, i) => "<Text Id='" + (i + 1) + "'>" + t + "</Text>")) + "</Language></Languages>" +
            "<Units>" + units + "</Units><Slots><Slot Number='1'/></Slots><MenuMaps>" +
            string.Concat(menus.Select(m => (m.Split(':')[0] + "/0/0").Split('/')).Select(k => "<Menu Number='" + k[0] + "' Type='" + k[1] + "' Slot='" + k[2] + "'/>")) + "</MenuMaps><Menus>" +
            string.Concat(menus.Select(m => "<Menu Name='Menu" + m.Split('/', ':')[0] + "'><Parameters>" + m.Split(new[] { ':' }, 2)[1] + "</Parameters></Menu>")) +
            "</Menus></Device>";

        // The devices of the files, in product order, from a local Database service.
        private List<Device> Open(params string[] files)
        {
            Directory.CreateDirectory(_directory);
            for (int i = 0; i < files.Length; i++)
            {
                File.WriteAllText(Path.Combine(_directory, "Device" + i + ".xml"), files[i]);
            }
            var database = LocalDatabase.Open(_directory, out _host);
            var provider = new DeviceProvider(database);
            return database.GetProducts("test", database.GetFamilies("test").Single()).OrderBy(p => p.Product.Value)
                .Select(p => (Device)provider.GetDevice(database.GetVersions("test", p).Single())).ToList();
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

        protected static IDevicePropertyExtension Property(string plugins, string name) =>
            Plugins(plugins).GetExports<IDevicePropertyExtension, IDeviceExtensionMetadata>().Single(e => e.Metadata.Name == name).Value;

        public void Dispose()
        {
            _host?.Close();
            Directory.Delete(_directory, true);
        }
    }
}
