/*
 * Opens a cached GT8 main view over the sample drive and checks that an edited parameter stays in
 * the view until CommitData. OpenView waits for the sample devices to be built, gets the drive
 * from the static device support provider, assigns it to the view and calls Initialise. Initialise
 * runs InitialiseMain, which adds the view's one cached parameter. The test then edits, undoes and
 * commits that parameter, reading the drive in between.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using ParameterViews.Tests;
using Xunit;

namespace DriveViews.Tests
{
    // A GT8 tool view over the sample drive (SD200, from the sample device-data plug-in): the view keeps
    // edits of its cached parameters until it commits them to the drive.
    public class CachedViewTests
    {
        private class SpeedView : CachedMainViewModel
        {
            protected override void InitialiseMain()
            {
                // The cached parameter is found by the name of the drive's parameter 1.6.
                AddValidParameter(new CachedToolParameter(ViewDevice.Parameter(1, 6).Name, ViewDevice));
            }
        }

        private static async Task<(IDevice drive, SpeedView view, CachedToolParameter speed)> OpenView()
        {
            // Waits until the sample plug-in has been built, so the provider below can serve
            // classifier 5, 2.
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;
            var drive = provider.GetDevice(provider.GetClassifier(5, 2));
            // AssociatedObject is set ahead of Initialise, whose InitialiseMain reads ViewDevice.
            var view = new SpeedView { AssociatedObject = drive };
            view.Initialise();
            return (drive, view, (CachedToolParameter)view.ViewParameters.Single());
        }

        [Fact]
        public async Task CommitData_EditedValue_IsWrittenToDriveOnlyOnCommit_AndUndoRestoresIt()
        {
            var (drive, view, speed) = await OpenView();
            decimal original = drive.Parameter(1, 6).Value.AsDecimal;

            speed.Value = new PValue(original - 1);
            Assert.True(view.IsDataModified);
            // The edit lives only in the view: the drive still holds the original value.
            Assert.Equal(original, drive.Parameter(1, 6).Value.AsDecimal);
            speed.UndoChanges();
            Assert.Equal(original, speed.Value.AsDecimal);
            Assert.False(view.IsDataModified);

            speed.Value = new PValue(original - 1);
            CommitDataResult committed = CommitDataResult.Unknown;
            // committed starts as Unknown, so the assert below proves the event fired with the
            // commit's own result.
            view.DataCommitted += (s, e) => committed = e.Result;
            Assert.Equal(CommitDataResult.DataSent, view.CommitData());
            Assert.Equal(CommitDataResult.DataSent, committed);
            // Only after the commit does the drive hold the edited value, and the view no longer
            // counts as modified.
            Assert.Equal(original - 1, drive.Parameter(1, 6).Value.AsDecimal);
            Assert.False(view.IsDataModified);
        }
    }
}
