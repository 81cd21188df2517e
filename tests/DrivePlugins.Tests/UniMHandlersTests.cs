using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DriveViews.Tests;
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
    }
}
