using System;
using System.IO;
using System.Threading.Tasks;
using FenveZa.DeviceSupport;
using FenveZa.Virgo.Drive.UniM.DeviceCommandHandlers;
using ParameterViews.Tests;
using Xunit;

namespace DrivePlugins.Tests
{
    public class UniMHandlersTests
    {
        // The sample drive (family 5, product 2) has no DateTimeSelector, Date or Time parameter, so the set-clock
        // handler must refuse it and write nothing.
        [Fact]
        public async Task SetClock_DeviceWithoutClockParameters_IsRejected()
        {
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;
            var drive = provider.GetDevice(provider.GetClassifier(5, 2, 1010000));
            var before = drive.Parameter(1, 6).GetValue();

            Assert.False(new SetClockCommandHandler().Execute(drive));
            Assert.Equal(before, drive.Parameter(1, 6).GetValue());
        }
    }
}
