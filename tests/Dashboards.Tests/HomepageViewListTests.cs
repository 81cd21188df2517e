using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Views.GT8.ProjectHomepage.Imports;
using FenveZa.Virgo.Views.GT8.SharedHomepage.Imports;
using Xunit;

namespace Dashboards.Tests
{
    /// <summary>
    /// A homepage view info with only an id, a category and an index set; every other member
    /// returns a fixed value, and PropertyChanged ignores handlers.
    /// </summary>
    public class HomepageView : IProjectHomepageView
    {
        public HomepageView(string id, string category, int index) { ViewId = id; Category = category; CategoryIndex = index; }
        public string ViewId { get; }
        public string Category { get; }
        public int CategoryIndex { get; }
        public ViewStartup StartupOption => ViewStartup.Never;
        public bool AllowMultipleOpen => false;
        public string ProviderName => "MEFViewProvider";
        public string Text => ViewId;
        public object ToolTip => null;
        public string DisabledText { get; set; }
        public string Description => "";
        public Uri ImageUri => null;
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
    }

    /// <summary>
    /// Adds device applicability: IsViewApplicableForDevice returns the flag given to the
    /// constructor, whatever the device.
    /// </summary>
    public class HomepageDeviceView : HomepageView, IDeviceViewInfo
    {
        private readonly bool _applicable;
        public HomepageDeviceView(string id, string category, int index, bool applicable = true) : base(id, category, index) { _applicable = applicable; }
        public bool IsViewApplicableForDevice(IDevice device) => _applicable;
        public IEnumerable<DeviceModes> CompatibleModes => null;
        public ViewDataMode DataMode => ViewDataMode.Both;
    }

    /// <summary>
    /// Only the view-info listing works; both GetViewInfos overloads ignore forObject and filter
    /// Views by type, and every other member throws NotSupportedException, so a call to one of them
    /// fails the test.
    /// </summary>
    public class ViewList : IViewManager
    {
        public List<IViewInfo> Views = new List<IViewInfo>();
        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>() where TViewInfo : IViewInfo => Views.OfType<TViewInfo>();
        public IEnumerable<IViewInfo> AvailableViews => Views;
        public void Initialise<TViewInfo>() where TViewInfo : IViewInfo => throw new NotSupportedException();
        public IViewInfo GetViewInfo(string viewId) => throw new NotSupportedException();
        public TViewInfo GetViewInfo<TViewInfo>(string viewId) where TViewInfo : class, IViewInfo => throw new NotSupportedException();
        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>(object forObject) where TViewInfo : IViewInfo => Views.OfType<TViewInfo>();
        public void CreateView(IViewInfo viewInfo, object associatedObject, IDictionary<string, object> arguments) => throw new NotSupportedException();
        public IViewHost GetViewHost(IViewHostInfo hostInfo) => throw new NotSupportedException();
        public void ReleaseView(IView view) => throw new NotSupportedException();
        /// <summary>
        /// The events have empty accessors, so subscribing does nothing and they never fire.
        /// </summary>
        public event EventHandler<ViewEventArgs> ViewCreated { add { } remove { } }
        public event EventHandler<ViewInfoEventArgs> AvailableViewAdded { add { } remove { } }
        public event EventHandler<ViewInfoEventArgs> AvailableViewRemoved { add { } remove { } }
        public TViewInfo CreateViewInfo<TViewInfo>(string viewId, IDictionary<string, object> arguments) where TViewInfo : class, IViewInfo => throw new NotSupportedException();
    }

    /// <summary>
    /// Checks how ProjectViewInfoFinder builds the two homepage lists from a view manager that
    /// holds a fixed set of view infos.
    /// </summary>
    public class HomepageViewListTests
    {
        // The project homepage lists the device views of its drive in two groups, in category index order: views
        // (parameter views, monitoring, diagnostics) and tools (any other category); other view infos are left out.
        [Fact]
        public void ProjectHomepage_SplitsTheDrivesViewsIntoViewsAndTools_InCategoryIndexOrder()
        {
            var manager = new ViewList();
            // Listing (20) and Monitor (10) are in view categories, so they sorted give Monitor
            // then Listing.
            manager.Views.Add(new HomepageDeviceView("Listing", "Root.ParameterViews", 20));
            manager.Views.Add(new HomepageDeviceView("Monitor", "Root.Monitoring", 10));
            // Trips is in a view category but says it does not apply to the device, so neither
            // list shows it.
            manager.Views.Add(new HomepageDeviceView("Trips", "Root.Diagnostics", 5, applicable: false));
            // Setup and Autotune have other categories and become tools, sorted as Autotune (1)
            // then Setup (30); Autotune shows that "Root.Diagnostics.Tuning" does not count as
            // diagnostics.
            manager.Views.Add(new HomepageDeviceView("Setup", "Workspace.DriveSetup", 30));
            manager.Views.Add(new HomepageDeviceView("Autotune", "Root.Diagnostics.Tuning", 1));
            // A plain HomepageView is not an IDeviceViewInfo, so it is left out even though its
            // category is "Root".
            manager.Views.Add(new HomepageView("Landing", "Root", 0));
            IViewInfoFinder finder = new ProjectViewInfoFinder();

            // The same manager is asked twice, once for each ViewInfoType, to get the two lists.
            var views = finder.GetViewInfoAndCommands(ViewInfoType.View, manager, null);
            var tools = finder.GetViewInfoAndCommands(ViewInfoType.Tool, manager, null);

            Assert.Equal(new[] { "Monitor", "Listing" }, views.Select(v => v.ViewInfo.ViewId));
            Assert.Equal(new[] { "Autotune", "Setup" }, tools.Select(v => v.ViewInfo.ViewId));
        }
    }
}
