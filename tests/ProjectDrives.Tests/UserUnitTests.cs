/*
 * Takes UserUnitManager through adding, saving, undoing, removing and reloading units on a sample
 * project drive. The manager is composed alone in a MEF container together with a mocked
 * IProjectManager. Reloading is triggered by raising CurrentProjectChanged on that mock with a
 * project whose Devices holds the drive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Identification;
using FenveZa.Services.UI.UserUnitManager;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace ProjectDrives.Tests
{
    // User units are kept per project drive in the drive's settings: units saved on a drive come back when a project
    // holding it becomes current (and after an undo); each applies to the parameters of its unit that its lists allow.
    public class UserUnitTests
    {
        [Fact]
        public async Task UnitsSavedOnADrive_LoadWithItsProject_AndApplyToTheParametersTheirListsAllow()
        {
            // Waits until the sample device catalogue is built, which the classifier lookup on the
            // next line needs.
            Assert.True(await SampleDevices.Built);
            var drive = SampleDevices.ProjectDrive(DeviceSupportProvider.DeviceProvider.GetClassifier(5, 2));
            var projects = new Mock<IProjectManager>();
            var container = new CompositionContainer(new TypeCatalog(typeof(UserUnitManager)));
            // The mock is exported into the container before the manager is requested; later the
            // test raises the manager's project events on this same mock.
            container.ComposeExportedValue(projects.Object);
            var units = container.GetExportedValue<IUserUnitManager>();
            var speed = drive.Parameter(1, 6);
            // This unit applies to parameters with speed's unit that are named in the first list;
            // the other unit added below names speed in the last argument instead.
            var rpm = new UserUnit(Guid.NewGuid(), "Revolutions", "rpm", 60m, 1m, speed.UnitId, new List<string> { speed.Name }, null);

            units.Add(drive, rpm);
            Assert.Same(rpm, units.GetUserUnit(speed));
            // Parameter 1.10 is not in the unit's list, so no unit applies to it.
            Assert.Null(units.GetUserUnit(drive.Parameter(1, 10)));
            units.SaveChanges(drive);
            units.Add(drive, new UserUnit(Guid.NewGuid(), "Other", "x", 1m, 2m, speed.UnitId, null, new List<string> { speed.Name }));
            // Undo returns to the state that SaveChanges stored, dropping the Other unit added
            // afterwards, so exactly one unit, rpm, remains.
            units.UndoChanges(drive);
            Assert.Equal(rpm.Id, Assert.Single(units.GetUserUnits(drive)).Id);

            // After Remove no unit applies in memory, yet the saved rpm comes back when a project
            // holding the drive becomes current.
            units.Remove(drive);
            Assert.Null(units.GetUserUnit(speed));
            var project = new Mock<IProject>();
            project.Setup(p => p.Devices).Returns(new[] { (IDevice)drive });
            projects.Raise(p => p.CurrentProjectChanged += null, new ProjectChangedEventArgs(null, project.Object));
            var loaded = units.GetUserUnit(speed);
            Assert.Equal(new object[] { rpm.Id, "rpm", 60m }, new object[] { loaded.Id, loaded.Symbol, loaded.Ratio });
        }
    }
}
