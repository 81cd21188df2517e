using System;
using System.Linq;
using Comms.Tests;
using DriveSimulator;
using DriveViews.Tests;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Services.Communications.ECMP;

namespace Autotune.Tests
{
    /// <summary>
    /// A GT8 drive whose named parameters live in the drive stand-in: what a view writes goes to the stand-in over
    /// eCMP, and Poll reads every parameter back, as a comms link's monitoring does.
    /// </summary>
    internal sealed class StandInDrive : IDisposable
    {
        private readonly (int menu, int param, string name)[] _parameters;
        private readonly BlockingComms _comms;
        private string _polled;

        public StandInDrive(params (int menu, int param, string name, int value)[] parameters)
        {
            XDisplay.Ensure();
            SlowLink.Timeouts();
            _parameters = parameters.Select(p => (p.menu, p.param, p.name)).ToArray();
            Drive = new Drive(DriveFixture.FreePort(), "1234567890", "Drive stand-in");
            foreach (var p in parameters) Drive.Set(p.menu, p.param, p.value);
            Drive.Start();
            _comms = new BlockingComms(FenveZa.CommsServer.Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.1", 0, Drive.Port), 0);
            Device = new ScopeTestDevice(parameters.Select(p => (p.menu, p.param, p.name, (decimal)p.value)).ToArray());
            Device.Classifier = new Classifier(0, 1, -1) { DeviceType = DeviceType.Drive };
            foreach (var (menu, param, name) in _parameters)
            {
                Device.Parameter(name).PropertyChanged += (s, e) =>
                {
                    if (name != _polled && e.PropertyName == "Value") _comms.Write(menu, param, Device.Parameter(name).Value.AsInt, 0, out _);
                };
            }
        }

        public Drive Drive { get; }

        public ScopeTestDevice Device { get; }

        public int this[string name] => Drive.TryGet(_parameters.Single(p => p.name == name).menu, _parameters.Single(p => p.name == name).param, out int value) ? value : -1;

        public void Poll()
        {
            foreach (var (menu, param, name) in _parameters)
            {
                _comms.Read(menu, param, out ECMPReadResponse response);
                int value = response.ParameterValues[0].Value.INTData;
                if (Device.Parameter(name).Value.AsInt == value) continue;
                // The value read is not written back; what the view writes on hearing of it is.
                _polled = name;
                Device.Parameter(name).Value = new PValue(value);
                _polled = null;
            }
        }

        public void Dispose()
        {
            _comms.Dispose();
            Drive.Dispose();
        }
    }
}
