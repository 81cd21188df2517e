using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Comms.Tests;
using DriveSimulator;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Connections.ConnectionManager.eCMP;
using FenveZa.Setup.Services.Communications.ECMP;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace Autotune.Tests
{
    /// <summary>
    /// A sample drive online on the drive stand-in: the stand-in plays the drive of the sample device data (its parameters
    /// at their defaults), and the device, 174's of the sample catalogue, holds a link to it as its value provider, as a
    /// drive gone online holds its connection. The eCMP connection (041's) installs WPF's dispatcher, which Mono lacks: the
    /// link stands in for it, reading and writing over eCMP and monitoring through 041's value monitor.
    /// </summary>
    internal sealed class StandInDrive : IDisposable
    {
        private readonly BlockingComms _comms;
        private readonly Mock<IConnection> _link = new Mock<IConnection> { DefaultValue = DefaultValue.Mock };

        public StandInDrive(int family = 0, int product = 1)
        {
            XDisplay.Ensure();
            SlowLink.Timeouts();
            Drive = new Drive(DriveFixture.FreePort(), "1234567890", "Drive stand-in");
            Drive.LoadProduct(family, product);
            Drive.Start();
            var address = CommsAddress.CreateIPAddress("127.0.0.1", 0, Drive.Port);
            _comms = new BlockingComms(FenveZa.CommsServer.Protocol.EthernetProtocol(), address, 0);
            var settings = new ConnectionSettings(address);
            _link.Setup(l => l.Settings).Returns(settings);
            _link.Setup(l => l.State).Returns(true);
            _link.Setup(l => l.IsOnline).Returns(true);
            _link.Setup(l => l.Status).Returns(ConnectionStatus.Online);
            _link.Setup(l => l.GetValue(It.IsAny<int>(), It.IsAny<int>())).Returns((int menu, int parameter) => Read(menu, parameter));
            _link.Setup(l => l.RequestValue(It.IsAny<int>(), It.IsAny<int>())).Returns((int menu, int parameter) =>
            {
                ThreadPool.QueueUserWorkItem(_ => _link.Raise(l => l.ParameterValueReturn += null, menu, parameter, Read(menu, parameter)));
                return true;
            });
            _link.Setup(l => l.RequestValues(It.IsAny<IEnumerable<ParameterNumber>>())).Returns((IEnumerable<ParameterNumber> numbers) =>
            {
                var requested = numbers.ToList();
                ThreadPool.QueueUserWorkItem(_ => _link.Raise(l => l.ParameterValuesReturn += null,
                    (IDictionary<ParameterNumber, PValue>)requested.ToDictionary(n => n, n => Read(n.Menu, n.Parameter))));
                return true;
            });
            _link.Setup(l => l.SetValue(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<PValue>())).Returns((int menu, int parameter, PValue value) => Write(menu, parameter, value));
            _link.Setup(l => l.GetMonitor(It.IsAny<object>())).Returns(() => new ECMPValueMonitor(settings));
            var catalogue = SampleDevices.Catalogue().Result;
            Device = catalogue.GetDevice(catalogue.GetClassifier(family, product));
            Device.OpenValueProvider(_link.Object);
        }

        public Drive Drive { get; }

        public IDevice Device { get; }

        /// <summary>The value the stand-in holds for the drive's parameter of this name (-1 when it has none).</summary>
        public int this[string name]
        {
            get
            {
                var parameter = ((IDeviceParameterAccessor)Device).Parameter(name);
                return Drive.TryGet(parameter.MenuNumber, parameter.Number, out int value) ? value : -1;
            }
        }

        /// <summary>Sets the stand-in's value of the drive's parameter of this name.</summary>
        public void Set(string name, int value)
        {
            var parameter = ((IDeviceParameterAccessor)Device).Parameter(name);
            Drive.Set(parameter.MenuNumber, parameter.Number, value);
        }

        /// <summary>Waits (up to ten seconds) until the condition holds, as the monitor brings the drive's values in.</summary>
        public static void Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "The drive's values did not come in.");
                Thread.Sleep(20);
            }
        }

        private PValue Read(int menu, int parameter)
        {
            lock (_comms)
            {
                var status = _comms.Read(menu, parameter, out ECMPReadResponse response);
                var value = status == T_RESPONSE_STATUS.OK ? response.ParameterValues[0] : null;
                return value != null && value.OK ? new PValue(value.Value.INTData) : new PValue(0m, ValueStatus.FailDoesNotExist);
            }
        }

        private ValueStatus Write(int menu, int parameter, PValue value)
        {
            lock (_comms)
            {
                return _comms.Write(menu, parameter, (int)(value.AsDecimal * (decimal)Math.Pow(10, value.Precision)), value.Precision, out _) == T_RESPONSE_STATUS.OK ? ValueStatus.Ok : ValueStatus.FailWrite;
            }
        }

        public void Dispose()
        {
            Device.DetachValueProvider();
            _comms.Dispose();
            Drive.Dispose();
        }
    }
}
