using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using Comms.Tests;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Commands;
using FenveZa.Virgo.Drive.UniM.Commands;
using FenveZa.Virgo.Drive.UniM.DeviceCommandHandlers;
using UniM_Support.DeviceCommandHandlers;
using Xunit;
using StandInDrive = DriveSimulator.Drive;

namespace Commands.Tests
{
    /// <summary>
    /// The drive commands that hand their work to 120's handlers for the GT8 family, on the sample M700 of a project gone
    /// online (079's online command) against the drive stand-in playing an M700 (its data's parameters at their defaults).
    /// </summary>
    [Collection("Drive")]
    public class DriveCommandHandlersTests
    {
        private static StandInDrive StartM700()
        {
            var drive = new StandInDrive(DriveFixture.FreePort(), "1234567890", "Drive stand-in");
            drive.LoadProduct(Products.GT8Family, Products.UnidriveM700);
            drive.Start();
            return drive;
        }

        private static int Value(StandInDrive drive, int menu, int parameter)
        {
            Assert.True(drive.TryGet(menu, parameter, out int value));
            return value;
        }

        private static async Task<(CompositionContainer, IDrive)> OnlineM700(StandInDrive standIn)
        {
            var (container, transfers, devices) = await GoingOnlineTests.ComposeProject(standIn, typeof(CommandHandlerService), typeof(SetClockCommand),
                typeof(SetClockCommandHandler), typeof(RenameDriveCommand), typeof(RenameDriveHandler), typeof(DefaultDriveCommand), typeof(DefaultDriveCommandHandler));
            var drive = devices.CreateDrive(devices.GetSupportedDevice(Products.UnidriveM700, Products.GT8Family));
            ((IConnectionSettingsProvider)drive).Settings.Address = transfers.Settings.Address;
            var (online, _) = GoingOnlineTests.GoOnline(container, drive);
            Assert.True(online.Success, online.FailureReason);
            return (container, drive);
        }

        // Set Clock, offered for a drive with a handler (the GT8 family's, not the sample SD200's), writes the PC's date
        // (ddmmyy) and time (hhmmss) into the drive, holding the date/time selector at 0 meanwhile and giving it back.
        [Fact]
        public async Task SetClock_OnTheM700_WritesThePcsDateAndTimeIntoTheDrive()
        {
            using (var m700 = StartM700())
            {
                var (container, drive) = await OnlineM700(m700);
                var setClock = Shell.Command<SetClockCommand>(container);
                Assert.False(Shell.Available(setClock, Shell.Device<IDrive>(5 << 8 | 2).Object));
                var before = DateTime.Now;

                Assert.True(Shell.Available(setClock, drive) && Shell.CanExecute(setClock, drive));
                Shell.Execute(setClock, drive);

                var after = DateTime.Now;
                int date = Value(m700, 11, 51), time = Value(m700, 11, 52);
                Assert.Contains(date, new[] { before, after }.Select(t => t.Day * 10000 + t.Month * 100 + t.Year % 100));
                Assert.InRange(before.Date.AddHours(time / 10000).AddMinutes(time / 100 % 100).AddSeconds(time % 100), before.AddSeconds(-1), after);
                Assert.Equal(1, Value(m700, 11, 50));
            }
        }

        // Rename finds 120's rename handler for the M700; its dialog (a WPF window, which Mono cannot show) gives the drive
        // the name typed, which the GT8 drive keeps in its name parameters, four characters each (first in the top byte).
        [Fact]
        public async Task Rename_OnTheM700_WritesTheNameIntoTheDrivesNameParameters()
        {
            using (var m700 = StartM700())
            {
                var (container, drive) = await OnlineM700(m700);
                Assert.True(Shell.Available(Shell.Command<RenameDriveCommand>(container), drive));
                Assert.IsType<RenameDriveHandler>(container.GetExportedValue<IDeviceCommandHandlerService>().GetHandler(drive, "RenameDriveCommand"));

                drive.DisplayName = "Pump 7 line 2";

                int Chars(string four) => four[0] << 24 | four[1] << 16 | four[2] << 8 | four[3];
                Assert.Equal(new[] { Chars("Pump"), Chars(" 7 l"), Chars("ine "), Chars("2   ") }, new[] { 3, 4, 5, 6 }.Select(p => Value(m700, 11, p)));
            }
        }

        // Default is enabled by 120's default handler for the M700; its dialog (a WPF window) applies the drive's default
        // in the drive's region, which the GT8 drive takes as the standard load code in menu 11's ParameterMm00 (136),
        // then a reset of the drive over its link.
        [Fact]
        public async Task Default_OnTheM700_LoadsTheStandardDefaultsAndResetsTheDrive()
        {
            using (var m700 = StartM700())
            {
                var (container, drive) = await OnlineM700(m700);
                Assert.True(Shell.CanExecute(Shell.Command<DefaultDriveCommand>(container), drive));

                Assert.True(drive.Default(drive.Region, DefaultScope.AllSet));

                Assert.Equal(1233, Value(m700, 11, 0));
                Assert.Equal(1, m700.Resets);
            }
        }
    }
}
