using FenveZa.Virgo.Project.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using Moq;
using Xunit;

namespace ProjectDrives.Tests
{
    public class ResolverDialogTests
    {
        [Fact]
        public void ResolverDialogOffersTheDrivesModeOnlyWhenTheModesDiffer()
        {
            var context = new OnlineResolverDialogContext();

            context.Initialise(Mock.Of<IOnlineValidator>(v => v.HasDifferentVersion));
            Assert.Equal(OnlineResolutionForMode.KeepOffline, context.OnlineResolutionForMode);
            Assert.True(context.WillUpdateOfflineVersion);
            Assert.True(context.IsValid);

            // A mode difference proposes reading the drive's mode into the project drive (what the resolver does
            // for FullUpload); the version flag follows the validator every time.
            context.Initialise(Mock.Of<IOnlineValidator>(v => v.HasDifferentMode));
            Assert.Equal(OnlineResolutionForMode.FullUpload, context.OnlineResolutionForMode);
            Assert.False(context.WillUpdateOfflineVersion);
        }
    }
}
