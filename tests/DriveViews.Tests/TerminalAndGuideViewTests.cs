/*
 * Checks which devices the parameter reference guide view info accepts, by classifier family. It
 * then composes the view model under the info's view id and checks its help address and title.
 * Finally it checks that a configuration change hides the help address.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.ViewModels;
using Moq;
using ConnectExtensions.Tests;
using Xunit;

namespace DriveViews.Tests
{
    // The parameter reference guide (090) drive view (144's input/output is in Autotune.Tests, on the sample M700 online).
    public partial class ToolViewTests
    {
        [Fact]
        public void ParameterReferenceGuide_ShowsTheDevicesGuide_OfferedForDevicesWithOneOutsideFamily500()
        {
            Wpf.RegisterPackScheme();
            // Mocks an option in slot 1 whose classifier carries the given family and the name
            // that ends up in the view's title.
            Mock<IDevice> Device(int family)
            {
                var d = new Mock<IDevice>();
                d.Setup(x => x.ParameterReferenceGuide).Returns("sd/guide.html");
                d.Setup(x => x.SlotNumber).Returns(1);
                d.Setup(x => x.Classifier).Returns(new Classifier(DeviceType.Option, family, 2, -1, "SI-IO"));
                return d;
            }
            var device = Device(5);
            var info = new DriveHelpViewInfo();
            Assert.True(info.IsViewApplicableForDevice(device.Object));
            Assert.False(info.IsViewApplicableForDevice(Device(500).Object));

            // The view is looked up under the info's ViewId. ViewInfo and AssociatedObject are set
            // before Initialise, which takes the help address and title from them.
            var view = (DriveHelpViewModel)new CompositionContainer(new TypeCatalog(typeof(DriveHelpViewModel))).GetExportedValue<IView>(info.ViewId);
            view.ViewInfo = info;
            view.AssociatedObject = device.Object;
            view.Initialise();
            Assert.Equal(("sd/guide.html", info.Text + " (SI-IO)"), (view.HelpUrl, view.Title));
            // Raising ConfigurationStateChanged with Present makes the view hide the help address.
            device.Raise(d => d.ConfigurationStateChanged += null, ConfigurationState.Present);
            Assert.True(view.HideHelpURL);
        }
    }
}
