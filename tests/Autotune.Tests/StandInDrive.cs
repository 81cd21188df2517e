using System;
using System.Threading;
using Commands.Tests;
using Comms.Tests;
using DriveSimulator;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using ParameterViews.Tests;
using Xunit;

namespace Autotune.Tests
{
    /// <summary>
    /// A sample drive online on the drive stand-in: the stand-in plays the drive of the sample device data (its parameters
    /// at their defaults), and the device, 174's of the sample catalogue, holds a link to it as its value provider, as a
    /// drive gone online holds its connection. The eCMP connection (041's) installs WPF's dispatcher, which Mono lacks: the
    /// link (Commands.Tests' StandInLink) stands in for it, reading and writing over eCMP and monitoring through 041's value
    /// monitor.
    /// </summary>
    internal sealed class StandInDrive : IDisposable
    {
        public StandInDrive(int family = 0, int product = 1)
        {
            XDisplay.Ensure();
            SlowLink.Timeouts();
            Drive = new Drive(DriveFixture.FreePort(), "1234567890", "Drive stand-in");
            Drive.LoadProduct(family, product);
            Drive.Start();
            var catalogue = SampleDevices.Catalogue().Result;
            Device = catalogue.GetDevice(catalogue.GetClassifier(family, product));
            Device.OpenValueProvider(StandInLink.Create(new ConnectionSettings(CommsAddress.CreateIPAddress("127.0.0.1", 0, Drive.Port))));
        }

        public Drive Drive { get; }

        public IDevice Device { get; }

        /// <summary>The value the stand-in holds for the drive's parameter of this name (-1 when it has none).</summary>
        public int this[string name]
        {
            get
            {
                var parameter = Device.Parameter(name);
                return Drive.TryGet(parameter.MenuNumber, parameter.Number, out int value) ? value : -1;
            }
        }

        /// <summary>Sets the stand-in's value of the drive's parameter of this name.</summary>
        public void Set(string name, int value)
        {
            var parameter = Device.Parameter(name);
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

        public void Dispose()
        {
            Device.DetachValueProvider();
            Drive.Dispose();
        }
    }
}
