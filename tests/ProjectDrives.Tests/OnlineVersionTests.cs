using System.Linq;
using System.Runtime.Serialization;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Drives.Online;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using Moq;
using Xunit;
using Version = FenveZa.Devices.Implementation.Version;

namespace ProjectDrives.Tests
{
    public class OnlineVersionTests
    {
        private static IDevice Device(int version, params int[] versions) =>
            Mock.Of<IDevice>(d => d.Version == new Version("V" + version, version)
                && d.Versions == versions.Select(v => (IVersion)new Version("V" + v, v)).ToList());

        private static DatabaseVersionMatchResult Check(IDevice offline, IDevice online) =>
            ((OnlineValidator)FormatterServices.GetUninitializedObject(typeof(OnlineValidator))).DatabaseVersionMatchChecker(offline, online);

        [Fact]
        public void VersionCheckPicksWhatTheResolverDoesToTheProjectDrive()
        {
            // Same version: nothing to resolve.
            Assert.Equal(DatabaseVersionMatchResult.NoDifference, Check(Device(20, 10, 20, 30), Device(20)));
            // The drive's version is in the project drive's list: the project drive takes it.
            Assert.Equal(DatabaseVersionMatchResult.OnlineVersionHigher, Check(Device(30, 10, 20, 30), Device(20)));
            // The drive's version is not listed: the project drive takes the next listed version above it.
            Assert.Equal(DatabaseVersionMatchResult.OnlineFirmwareHigher, Check(Device(30, 10, 20, 30), Device(15)));
            // ... unless it already has that version.
            Assert.Equal(DatabaseVersionMatchResult.Match, Check(Device(20, 10, 20, 30), Device(15)));
            // The drive is above every listed version: the project drive takes the last one.
            Assert.Equal(DatabaseVersionMatchResult.OfflineVersionHigher, Check(Device(20, 10, 20, 30), Device(40)));
            Assert.Equal(DatabaseVersionMatchResult.Match, Check(Device(30, 10, 20, 30), Device(40)));
        }
    }
}
