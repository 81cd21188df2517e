using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DriveViews.Tests;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Virgo.Drive.UniM.DeviceCommandHandlers;
using FenveZa.Virgo.Drive.UniM.Strings;
using FenveZa.Virgo.Drive.UniM.UI.ConnectionChange.ViewModel;
using FenveZa.Virgo.Drive.UniM.UI.ModeChange;
using Moq;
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

        // The clock is written as the PC's date (ddmmyy) and time (hhmmss), the day of week from Sunday = 0 and the
        // date order of the UI culture, with the selector held at 0 meanwhile and given back its value at the end.
        [Fact]
        public void SetClock_WritesThePcDateTimeDayAndFormat_AndRestoresTheSelector()
        {
            var drive = new ScopeTestDevice((11, 1, "DateTimeSelector", 3m), (11, 2, "Date", 0m), (11, 3, "Time", 0m),
                (11, 4, "DayOfWeek", 9m), (11, 5, "DateFormat", 9m));
            var before = DateTime.Now;

            Assert.True(new SetClockCommandHandler().Execute(drive));

            var after = DateTime.Now;
            Assert.Equal(3m, drive.Parameter("DateTimeSelector").GetValue().Value);
            Assert.Contains(drive.Parameter("Date").GetValue().Value, new[] { before, after }.Select(t => (decimal)(t.Day * 10000 + t.Month * 100 + t.Year % 100)));
            var time = (int)drive.Parameter("Time").GetValue().Value;
            var written = before.Date.AddHours(time / 10000).AddMinutes(time / 100 % 100).AddSeconds(time % 100);
            Assert.InRange(written, before.AddSeconds(-1), after);
            Assert.Contains(drive.Parameter("DayOfWeek").GetValue().Value, new[] { (decimal)before.DayOfWeek, (decimal)after.DayOfWeek });
            Assert.Equal(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern.StartsWith("M") ? 1m : 0m,
                drive.Parameter("DateFormat").GetValue().Value);
        }

        // The connection-change dialog refuses an address outside the subnet of the drive's address and netmask (Pr 2.06,
        // 2.07) before any ping, and writes neither DHCP (2.05) nor the address.
        [Fact]
        public void ConnectionChange_AddressOutsideTheDrivesSubnet_IsRefusedAndNothingWritten()
        {
            var drive = new ScopeTestDevice((2, 5, "Dhcp", 1m), (2, 6, "IpAddress", 3232235786m), (2, 7, "Netmask", 4294967040m));
            var viewModel = new ConnectionChangeDialogViewModel(drive) { IPAddress = IPAddress.Parse("192.168.2.10") };

            viewModel.ContinueUpdateCommand.Execute(null);

            Assert.Equal(SR.ErrorMessageText_InvalidIPAddress, viewModel.ErrorMessageText);
            Assert.False(viewModel.IsUpdating);
            Assert.Equal(1m, drive.Parameter(2, 5).GetValue().Value);
            Assert.Equal(3232235786m, drive.Parameter(2, 6).GetValue().Value);
        }

        // The change-mode handler's dialog starts on the drive's own mode and region and applies nothing for them; a
        // different mode is set on the drive with the drive's region.
        [Fact]
        public void ModeChange_AppliesOnlyAnotherMode_WithTheDrivesRegion()
        {
            IMode Mode(long value) => Mock.Of<IMode>(m => m.Value == value);
            var modes = new[] { Mode(1), Mode(2) };
            var region = Mock.Of<IRegion>(r => r.Value == 0);
            var device = new Mock<IDevice>();
            device.Setup(d => d.Modes).Returns(modes);
            device.Setup(d => d.Regions).Returns(new[] { region });
            device.Setup(d => d.Mode).Returns(Mode(1));
            device.Setup(d => d.Region).Returns(region);
            device.Setup(d => d.SetMode(It.IsAny<FenveZa.Parameters.IEnum>(), It.IsAny<FenveZa.Parameters.IEnum>(), It.IsAny<DefaultScope>())).Returns(true);
            var viewModel = new ModeChangeViewModel(device.Object);

            Assert.Same(modes[0], viewModel.SelectedMode);
            Assert.False(viewModel.Apply());
            device.Verify(d => d.SetMode(It.IsAny<FenveZa.Parameters.IEnum>(), It.IsAny<FenveZa.Parameters.IEnum>(), It.IsAny<DefaultScope>()), Times.Never);

            viewModel.SelectedMode = modes[1];
            Assert.True(viewModel.Apply());
            device.Verify(d => d.SetMode(modes[1], region, DefaultScope.Drive), Times.Once);
        }
    }
}
