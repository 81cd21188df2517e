/*
 * Tests how DriveNameGenerator chooses a unique name against the devices of a mocked project, and
 * which names DriveNameValidator accepts. Generator() sets the generator's private
 * _driveNameValidator field by reflection before the generator is used.
 */
using System.Linq;
using System.Reflection;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Drives.Management;
using FenveZa.Virgo.ProjectActivity;
using Moq;
using Xunit;

namespace ProjectDrives.Tests
{
    public class DriveNamingTests
    {
        private static IProject ProjectWith(params (string name, DeviceType type)[] devices)
        {
            // Mock.Of builds each device from the property values in its predicate, so only
            // DisplayName and Type are set and every other member returns a default.
            var list = devices.Select(d => Mock.Of<IDevice>(x => x.DisplayName == d.name && x.Type == d.type)).ToList();
            return Mock.Of<IProject>(p => p.Devices == list && p.NumberOfDevices == list.Count);
        }

        private static DriveNameGenerator Generator()
        {
            var generator = new DriveNameGenerator();
            typeof(DriveNameGenerator).GetField("_driveNameValidator", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(generator, new DriveNameValidator());
            return generator;
        }

        [Fact]
        public void DuplicatedDriveTakesTheNextFreeNumberOfItsBaseName()
        {
            var project = ProjectWith(("Pump", DeviceType.Drive), ("Pump 2", DeviceType.Drive));

            // With Pump and Pump 2 already taken, asking for Pump 2 gives Pump 3: the name goes
            // back to its base Pump and takes the next free number.
            Assert.Equal("Pump 3", Generator().GenerateUniqueDeviceName(project, "Pump 2"));
        }

        [Fact]
        public void OnlyDrivesWithTheExactNameBlockIt()
        {
            // Pump stays free, because the device named Pump is an Option and the drive's name
            // pump differs in case.
            var project = ProjectWith(("Pump", DeviceType.Option), ("pump", DeviceType.Drive), ("42", DeviceType.Drive));

            Assert.Equal("Pump", Generator().GenerateUniqueDeviceName(project, "Pump"));
            // A name that is only a number keeps it as its base name.
            Assert.Equal("42 2", Generator().GenerateUniqueDeviceName(project, "42"));
        }

        [Fact]
        public void DriveNamesMustBeUsableAsFolderNames()
        {
            var validator = new DriveNameValidator();

            // Blank names and names padded with spaces pass this check; of these three, only the
            // name containing a slash is refused.
            Assert.True(validator.IsValidDriveName("  "));
            Assert.True(validator.IsValidDriveName(" Line 1 drive "));
            Assert.False(validator.IsValidDriveName("Line 1/2"));
        }
    }
}
