using System;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.References;
using Moq;
using Xunit;

namespace SetupControls.Tests
{
    /// <summary>The drive setup tree re-checks its tools when the drive's configuration changes: References shows only in drive modes 1 to 3.</summary>
    public class DriveSetupToolTests
    {
        [Theory]
        [InlineData(1, true)]
        [InlineData(3, true)]
        [InlineData(4, false)]
        public void ReferencesTool_ShownOnlyInDriveModes1To3(long mode, bool shown)
        {
            var drive = new Mock<IWorkspaceDrive>();
            drive.Setup(d => d.Device.Mode.Value).Returns(2);
            IToolInfo references = new ReferencesToolFactory().CreateToolInfo(drive.Object);

            drive.Setup(d => d.Device.Mode.Value).Returns(mode);
            drive.Raise(d => d.CheckDriveConfiguration += null, EventArgs.Empty);

            Assert.Equal(ReferencesToolFactory.ReferencesGuid, references.Guid);
            Assert.Equal(shown, references.Visible);
        }
    }
}
