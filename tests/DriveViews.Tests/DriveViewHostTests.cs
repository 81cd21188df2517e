using System;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.DeviceSupport;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.Common.DriveViewHost.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using ParameterViews.Tests;
using Xunit;

namespace DriveViews.Tests
{
    // The plain drive view host (125) as the workspace opens a device view in it (083 WorkspaceViewHandler):
    // the host hands its device, title and commit state through from the hosted view.
    public class DriveViewHostTests
    {
        // The filtered host keeps its local toolbar's Controls. WpfStandIn is shared with TorsaRex.Tests, which makes a
        // Control of its own, so this one is made here.
        static DriveViewHostTests() => ConnectExtensions.Tests.Wpf.Module("PresentationFramework").DefineType("System.Windows.Controls.Control", System.Reflection.TypeAttributes.Public).CreateType();

        private class SpeedView : CachedMainViewModel
        {
            protected override void InitialiseMain()
            {
                AddValidParameter(new CachedToolParameter(ViewDevice.Parameter(1, 6).Name, ViewDevice));
            }
        }

        private class RegionView : SpeedView
        {
            internal IEnum Region;

            public override void OnRegionChange(IEnum newRegion) => Region = newRegion;
        }

        // Both hosts (the plain one and the filtered one) hand the drive's new region to the hosted view when it changes
        // (the sample drives have one region, so the new one is made here).
        [Fact]
        public async Task DrivesRegionChanges_HostedViewGetsTheNewRegion()
        {
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;
            foreach (var host in new IViewHost[] { new DriveViewHostViewModel(), new FilteredHostViewModel() })
            {
                var drive = provider.GetDevice(provider.GetClassifier(5, 2));
                var view = new RegionView();
                host.HostedView = view;
                host.AssociatedObject = drive;
                host.Initialise();

                var region = new FenveZa.Devices.Implementation.Region("Other", 1);
                drive.Region = region;
                Assert.Same(region, view.Region);
            }
        }

        [Fact]
        public async Task HostedDeviceView_GetsDeviceAndPassesTitleAndUncommittedDataThrough()
        {
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;
            var drive = provider.GetDevice(provider.GetClassifier(5, 2));
            var view = new SpeedView { Title = "Speed" };
            var host = new DriveViewHostViewModel { HostedView = view };
            host.AssociatedObject = drive;
            host.EnableCommsLossOverlay = true;
            host.Initialise();

            Assert.Same(drive, host.ViewDevice);
            Assert.True(host.IsOpenFor(drive, null));
            int titleChanges = 0;
            host.TitleChanged += (s, e) => titleChanges++;
            view.Title = "Speed 2";
            Assert.Equal(("Speed 2", 1), (host.Title, titleChanges));

            Assert.True(host.HasDataBeenCommitted && host.CommitButtonVisible);
            var speed = (CachedToolParameter)view.ViewParameters.Single();
            speed.Value = new PValue(drive.Parameter(1, 6).Value.AsDecimal - 1);
            Assert.False(host.HasDataBeenCommitted);
            Assert.False(host.IsOverlayVisible);
        }
    }
}
