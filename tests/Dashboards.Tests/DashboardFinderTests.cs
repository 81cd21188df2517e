/*
 * Checks how DashboardViewFinder picks a view for the project activity from views exported with
 * activity names and supported families and products. Three views are built so that only one both
 * names the activity and supports the drive's family and product. ProjectFinder returns null for
 * the fallback and the empty-slot cases, so only a real match can produce a view. The container is
 * set up through SystemInstances before the finder runs, so the finder resolves views through it.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Common.SharedDashboard.Tools;
using ParameterViews.Tests;
using Xunit;

namespace Dashboards.Tests
{
    /// <summary>
    /// Host is accepted and ignored, and Initialise keeps the device so the test can check which
    /// drive the view was opened on.
    /// </summary>
    public abstract class TestView : IDashboardDeviceView
    {
        public IDashboardHost Host { set { } }
        public IDevice Device { get; private set; }
        public void Initialise(IDevice device) => Device = device;
    }

    /// <summary>
    /// Family 5 with products 2 and 3 (Product + 1 and Product + 2), so it names Project but misses
    /// the drive's product 1.
    /// </summary>
    [ExportDashboardDeviceView("QDT,Project", DeviceType.Drive), SupportedDevice(Family, Product + 1, Product + 2)]
    public class OtherProductView : TestView { internal const int Family = 5, Product = 1; }

    /// <summary>
    /// Supports family 5, product 1, but names only the "QDT" activity, so Project does not pick
    /// it.
    /// </summary>
    [ExportDashboardDeviceView("QDT", DeviceType.Drive), SupportedDevice(OtherProductView.Family, OtherProductView.Product)]
    public class OtherActivityView : TestView { }

    /// <summary>
    /// Names Project and supports family 5, product 1, so this is the view expected; NonShared
    /// gives a new instance for each request.
    /// </summary>
    [ExportDashboardDeviceView("QDT,Project", DeviceType.Drive), PartCreationPolicy(CreationPolicy.NonShared)]
    [SupportedDevice(Products.HeliumFamily), SupportedDevice(OtherProductView.Family, OtherProductView.Product)]
    public class ProductView : TestView { }

    public class ProjectFinder : DashboardViewFinder
    {
        protected override string ActivityName => "Project";
        protected override IDashboardDeviceView GetFallbackView() => null;
        protected override IDashboardDeviceView FindDashboardViewForEmptySlot(IDevice parentDrive, ISlot slot) => null;
    }

    public class DashboardFinderTests
    {
        /// <summary>
        /// Waits until the sample devices are built, then makes a project drive classified as
        /// family 5, product 1, version 0.
        /// </summary>
        private static async Task<IDrive> Drive()
        {
            Assert.True(await SampleDevices.Built);
            var drive = SampleDevices.ProjectDrive(DeviceSupportProvider.DeviceProvider.GetClassifier(OtherProductView.Family, OtherProductView.Product, 0));
            return drive;
        }

        // The dashboard of the project activity is the exported view whose activities name it and whose supported
        // devices (family, and products of that family) take the drive; the view is opened on the drive.
        [Fact]
        public async Task FindDashboardView_TakesTheViewForTheActivityAndTheDrivesFamilyAndProduct()
        {
            var drive = await Drive();
            // ViewCreator is looked up by its full name in the finder's assembly so that it can be
            // put in the catalog.
            var viewCreator = typeof(DashboardViewFinder).Assembly.GetType("FenveZa.Virgo.Views.Common.SharedDashboard.Tools.ViewCreator");
            var container = new CompositionContainer(new TypeCatalog(viewCreator, typeof(OtherProductView), typeof(OtherActivityView), typeof(ProductView)));
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);

            var view = new ProjectFinder().FindDashboardView(drive);

            Assert.IsType<ProductView>(view);
            Assert.Same(drive, view.Device);
        }
    }
}
