/*
 * Abstract base that describes a dashboard view to the host shell. MEF exports every concrete
 * subclass as a view info, a device view info and a ribbon control. The base fixes most settings:
 * one open instance, deferred data, a non-tabbed header, full titles and the "Root" category at
 * index 1000. Subclasses supply only the description, view id and startup option. The view applies
 * to a device whose classifier matches any of four product types, in the watching, connected,
 * disconnected or offline modes.
 */
namespace FenveZa.Virgo.Views.Common.SharedDashboard.ViewInfo
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using FenveZa.ActivityShell.Contracts;
    using FenveZa.ActivityShell.UI.Ribbon;
    using FenveZa.ActivityShell.UI.VisualStructure;
    using FenveZa.Devices;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.Views.Common.SharedDashboard.Strings;

    /// <summary>
    /// InheritedExport makes MEF export each concrete subclass under these three contracts, so a
    /// subclass needs no export attributes of its own.
    /// </summary>
    [InheritedExport(typeof(IViewInfo))]
    [InheritedExport(typeof(IDeviceViewInfo))]
    [InheritedExport(typeof(IRibbonControl))]
    public abstract class DashboardViewInfo : VisualStructure, IViewInfo2, IDeviceViewInfo, IRibbonControl
    {
        private IDevice _device;
        private string _disabledText;
        protected DashboardViewInfo()
        {
            // The instance acts as its own data object, and the title and tooltip come from the
            // shared string resources.
            DataObject = this;
            Text = SR.HomepageTitle;
            ToolTip = SR.HomepageTooltip;
        }

        public abstract string Description { get; }
        public abstract string ViewId { get; }
        public abstract ViewStartup StartupOption { get; }

        public override void Dispose()
         {
            // Drops the device reference so a disposed view info no longer keeps the device alive.
            _device = null;
            base.Dispose();
         }

        public bool AllowMultipleOpen
        {
            get { return false; }
        }

        public string ProviderName
        {
            get { return "MEFViewProvider"; }
        }

        public string DisabledText
        {
            get { return _disabledText; }
            set
            {
                _disabledText = value;
                // Notification is raised on every assignment, even when the value has not changed.
                RaisePropertyChanged("DisabledText");
            }
        }

        public ViewDataMode DataMode
        {
            get { return ViewDataMode.Deferred; }
        }

        public bool IsViewApplicableForDevice(IDevice device)
        {
            // Each product type is tested separately, and a match on any one is enough; a null
            // device throws when its Classifier is read.
            return device.Classifier.IsOneOf(ProductType.Mentor)
                   || device.Classifier.IsOneOf(ProductType.Delta)
                   || device.Classifier.IsOneOf(ProductType.NewGeneration)
                   || device.Classifier.IsOneOf(ProductType.NewGenDelta);
        }

        /// <summary>
        ///     Returns a list of compatible device modes.
        ///     This View is compatible with Connected, Watching, Disconnected, and Offline.
        /// </summary>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on each read, so a caller that changes it does not affect
                // later reads.
                return new List<DeviceModes>
                {
                    DeviceModes.Watching,
                    DeviceModes.Connected,
                    DeviceModes.Disconnected,
                    DeviceModes.Offline
                };
            }
        }

        public int CategoryIndex
        {
            get { return 1000; }
        }

        public string Category
        {
            get { return "Root"; }
        }

        public IDictionary<string, object> Arguments
        {
            // Null rather than an empty dictionary, so consumers must treat null as no arguments.
            get { return null; }
        }

        public HostViewHeaderSize HostViewHeaderSize
        {
            get { return HostViewHeaderSize.NonTabbed; }
        }

        public string RequiredViewHostId
        {
            get { return string.Empty; }
        }

        public ViewTitleFormat TitleFormat
        {
            get { return ViewTitleFormat.Full; }
        }

        public IDevice Device
        {
            get { return _device; }
            // Plain field with no change notification, unlike DisabledText.
            set { _device = value; }
        }

        // The ribbon button members (it is exported as an IRibbonControl).
        public System.Windows.Input.ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public Margin Margin { get; set; }
        public string Label { get; set; }
    }
}
