using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using FenveZa.DatabaseClient;
using FenveZa.DatabaseServices;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class GT8PluginsTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "FenveZaPlugins" + Guid.NewGuid().ToString("N"));
        private ServiceHost _host;

        // An open-loop GT8 drive: parameter 1.07 is in the general speed unit (15) and its maximum is the
        // VM_SWITCHING_FREQUENCY variable; unit 12 is Hz.
        private const string DeviceFile =
            "<Device Schema='1' Version='1'><Project Modified='01/02/2020 10:00:00' FirmwareVersion='v1.2.3.4'/>" +
            "<Properties>" +
            "<Property Name='Family' Value='' Type='10' Ovrd='False'><Item Name='Unidrive' Value='2'/></Property>" +
            "<Property Name='Product' Value='' Type='10' Ovrd='False'><Item Name='GT8' Value='3'/></Property>" +
            "<Property Name='Version' Value='' Type='10' Ovrd='False'><Item Name='10200' Value='10200'/></Property>" +
            "<Property Name='Mode' Value='0' Type='7' Ovrd='False'><Item Name='OpenLoop' Value='1'/></Property>" +
            "<Property Name='DeviceType' Value='0' Type='2' Ovrd='False'/><Property Name='DeviceName' Value='GT8' Type='10' Ovrd='False'/>" +
            "</Properties>" +
            "<Languages><Language Lcid='2057' Default='True'><Text Id='1'>Speed</Text><Text Id='2'>speed unit</Text><Text Id='3'>Hz</Text></Language></Languages>" +
            "<Units><Unit Value='15'><Properties><Property Name='UnitSymbol' Value='2' Type='6' Ovrd='True'/></Properties></Unit>" +
            "<Unit Value='12'><Properties><Property Name='UnitSymbol' Value='3' Type='6' Ovrd='True'/></Properties></Unit></Units>" +
            "<MenuMaps><Menu Number='1' Type='0' Slot='0'/></MenuMaps>" +
            "<Menus><Menu Name='Menu1'><Properties><Property Name='Caption' Value='1' Type='6' Ovrd='False'/></Properties>" +
            "<Parameters><Parameter Number='7' Name='SpeedLimit'>" +
            "<Properties><Property Name='Caption' Value='1' Type='6' Ovrd='False'/><Property Name='Unit' Value='15' Type='2' Ovrd='False'/>" +
            "<Property Name='Maximum' Value='0' Type='2' Ovrd='False'><Reference Type='Variable' Name='VM_SWITCHING_FREQUENCY' Minimum='0' Maximum='0'/></Property>" +
            "<Property Name='Value' Value='0' Type='2' Ovrd='True'><Binding Menu='1' Parameter='7'/></Property></Properties>" +
            "</Parameter></Parameters></Menu></Menus></Device>";

        private FenveZa.Parameters.IParameter OpenParameter()
        {
            Directory.CreateDirectory(_directory);
            File.WriteAllText(Path.Combine(_directory, "Device.xml"), DeviceFile);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = "http://127.0.0.1:" + port + "/Database";
            _host = new ServiceHost(new Database(_directory));
            _host.AddServiceEndpoint(typeof(IDatabase), new BasicHttpBinding(), address);
            _host.Open();
            var database = new ChannelFactory<IDatabase>(new BasicHttpBinding(), address).CreateChannel();
            var product = database.GetProducts("test", database.GetFamilies("test").Single()).Single();
            var device = new DeviceProvider(database).GetDevice(database.GetVersions("test", product).Single());
            return device.Parameter(1, 7);
        }

        public void Dispose()
        {
            _host?.Close();
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void GeneralSpeedUnitShowsHertzInOpenLoopAndTheMaximumComesFromTheVariablePlugin()
        {
            var parameter = OpenParameter();

            // UnitConversion (GT8 plug-in) copies unit 12's texts into the general speed unit.
            Assert.Equal("Hz", parameter.UnitSymbol);
            // VM_SWITCHING_FREQUENCY (GT8 plug-in) gives 0..6.
            Assert.Equal(6m, parameter.Maximum.AsDecimal);
        }
    }
}
