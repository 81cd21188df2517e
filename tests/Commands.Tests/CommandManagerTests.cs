/*
 * Checks the shell's command manager end to end. It is composed through MEF with a mocked activity
 * manager, whose default activity sets the starting activity, and with a mocked switcher. It is
 * filled with real device and transfer commands, then queried for a drive and for an option. It is
 * queried again after a switch event is raised on the mock.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.Common.Devices;
using FenveZa.Connect.Views.MediaCard;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Commands;
using FenveZa.Services.TransferManager.UI.Commands;
using Moq;
using Xunit;

namespace Commands.Tests
{
    public class CommandManagerTests
    {
        // The manager lists the commands the current activity supports that are available for the selection, in sort
        // order, a separator between commands of different kinds, and follows activity switches. (Its command bindings are
        // WPF, so the commands join its collection directly rather than through MEF's import.)
        [Fact]
        public void Manager_ListsAvailableCommandsOfCurrentActivity_GroupedByKind()
        {
            var activity = new Mock<IActivity>();
            activity.Setup(a => a.ActivityId).Returns("Virgo.Activity.Landing");
            var activities = new Mock<IActivityManager>();
            activities.Setup(a => a.DefaultActivity).Returns(activity.Object);
            var switcher = new Mock<IActivitySwitcher>();
            // Only the manager is in this catalog. The activity manager and switcher are exported
            // before the manager is first requested, so its imports can be met when MEF creates
            // it.
            var container = Shell.Compose(typeof(FenveZa.ActivityShell.Commands.CommandManager));
            container.ComposeExportedValue(activities.Object);
            container.ComposeExportedValue(switcher.Object);
            var manager = container.GetExportedValue<FenveZa.ActivityShell.Commands.ICommandManager>();
            var devices = Shell.Compose(typeof(ResetDeviceCommand), typeof(NvRamSaveCommand));
            manager.Commands.AddRange(new[] { Shell.Command<NvRamSaveCommand>(devices), Shell.Command<ResetDeviceCommand>(devices), new SingleItemDownloadCommand(),
                (FenveZa.ActivityShell.Commands.Command)Activator.CreateInstance(typeof(MediaCardManagerViewInfo).Assembly.GetType("FenveZa.Connect.Views.MediaCard.OpenMediaCardManagerCommand")) });
            var drive = Shell.Device<IDrive>(Products.UnidriveM200, OnlineState.Online).Object;

            Assert.Equal(new[] { "SingleItemDownloadCommand", "SeparatorCommand", "ResetDeviceCommand", "NvRamSaveCommand" },
                manager.GetAvailableCommands(new DeviceCommandContext("ribbon", null, drive), true).Select(c => c.GetType().Name));
            // This call leaves out the true argument passed above, and only the number of commands
            // offered for the option is checked.
            Assert.Equal(2, manager.GetAvailableCommands(new DeviceCommandContext("ribbon", null, Shell.Device<IOption>(65840).Object)).Count());

            // Raising the mock's event moves the manager to the project activity, where the media
            // card command is listed in its own group between two separators.
            switcher.Raise(s => s.ActivitySwitching += null, new ActivitySwitchingEventArgs("Virgo.Activity.Landing", "Virgo.Activity.Project"));
            Assert.Equal(new[] { "SingleItemDownloadCommand", "SeparatorCommand", "OpenMediaCardManagerCommand", "SeparatorCommand", "ResetDeviceCommand", "NvRamSaveCommand" },
                manager.GetAvailableCommands(new DeviceCommandContext("ribbon", null, drive), true).Select(c => c.GetType().Name));
            Assert.Same(drive, manager.GetDefaultCommand("ribbon", null, drive).Target);
        }
    }
}
