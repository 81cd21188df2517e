using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewInfo
{
    /// <summary>
    /// View Information for the Safety Setup view
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectHomepageView))]
    [Export(typeof(IProjectTreeView))]
    [Export(typeof(IProjectRibbonView))]
    internal class SafetySetupViewInfo : VisualStructure, IDeviceViewInfo, IViewInfo2, IProjectRibbonView, IProjectHomepageView, IProjectTreeView
    {
        /// <summary>
        /// Backing field for DisabledText property
        /// </summary>
        private string _disabledText;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetySetupViewInfo"/> class. 
        /// </summary>
        protected SafetySetupViewInfo()
        {
            // ImageUri resolves against this assembly, so SafetySetup.png must be built into it as
            // a resource.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/SafetySetup.png");
            Text = SR.ToolTitle;                  // May not be const, may require translation
            // ToolTip takes Description, which is a resource lookup, so the tooltip is translated
            // along with the title.
            ToolTip = Description;
            // Text must be set before this line because it is formatted into the offline-only
            // message. The string is built once, with the culture current at construction, so a
            // later culture change does not update it.
            DisabledText = string.Format(CultureInfo.CurrentCulture, SR.ViewInfo_OfflineOnlyDisabledText, Text);
            // The view info is its own data object.
            DataObject = this;
        }

        #region IViewInfo Properties

        /// <summary>
        /// Gets ID for the home view
        /// </summary>
        public string ViewId
        {
            // This is the only member that tells the three safety views apart by ID; they share
            // every segment but the last, so keep the last segment distinct.
            get { return "Virgo.Views.Options.SafetyViews.SafetySetup"; }
        }

        /// <summary>
        /// Gets a value indicating whether this view must be started after chain is started or it is started before the chain start up
        /// </summary>
        public ViewStartup StartupOption
        {
            get { return ViewStartup.Optional; }
        }

        /// <summary>
        /// Gets a value indicating whether this view allows muliple documents to be opened
        /// </summary>
        public bool AllowMultipleOpen
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the Name of Provider(MEF or other) which instantiates the view object
        /// </summary>
        public string ProviderName
        {
            get { return "MEFViewProvider"; }
        }

        /// <summary>
        /// Gets or sets disabled text to display in DisabledText menu option for unsupported device types
        /// </summary>
        public string DisabledText
        {
            get { return _disabledText; }
            set
            {
                // The field is stored before the notification so bound menu text reads the new
                // value. The name passed must match the property name.
                _disabledText = value;
                RaisePropertyChanged("DisabledText");
            }
        }

        /// <summary>
        /// Gets the synopsis of the view role in a chain editing scenario
        /// </summary>
        public string Description
        {
            get { return SR.ToolDescription; }    // May not be const, may require translation
        }

        /// <summary>
        /// Gets the set of device modes applicable for view
        /// </summary>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            // Returns null rather than an empty sequence, so consumers must accept a null mode
            // set.
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating where data of this view resides (on host device, offline, etc.)
        /// </summary>
        public ViewDataMode DataMode
        {
            // Offline data, which matches the offline-only disabled text built in the constructor.
            get { return ViewDataMode.OfflineOnly; }
        }

        /// <summary>
        /// Check whether this adaptor view is applicable for the device.
        /// </summary>
        /// <param name="device">The device that will be checked for compatibility</param>
        /// <returns>True if it is applicable; false if not</returns>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // A device that is not an IOption becomes null through the cast, and the extension
            // method receives that null. The same test gates all three safety views.
            return (device as IOption).OptionIsMinimumVersionSafetyOption();
        }

        /// <summary>
        /// Gets the category under which this view must be listed
        /// </summary>
        public string Category
        {
            // Index 100 here, against 110 and 120 on the Diagnostics and Document Explorer views,
            // sets this view's position among them.
            get { return "Root.SafetyTools"; }
        }

        /// <summary>
        /// Gets the category index of the category under which this view must be listed
        /// </summary>
        public int CategoryIndex { get; } = 100;

        /// <summary>
        /// Gets or sets the device associated with this view (if applicable).
        /// </summary>
        public IDevice Device { get; set; }
        #endregion

        #region IViewInfo2 Properties

        /// <summary>
        /// Gets the required size of the view header. For views of data mode DeviceAndOffline, this
        /// is the size of the header when the device is not connected.
        /// </summary>
        public HostViewHeaderSize HostViewHeaderSize { get; }

        /// <summary>
        /// Gets the format to be used for the title of this view in host card view
        /// </summary>
        public ViewTitleFormat TitleFormat { get; }

        /// <summary>
        /// Gets the required ViewHost to host this view
        /// </summary>
        public string RequiredViewHostId
        {
            // Only this view implements IViewInfo2, so it is the only one of the three that names
            // a required host.
            get { return "Virgo.UI.Hosts.SafetyViewHost"; }
        }

        /// <summary>
        /// Gets the arguments this view declares
        /// </summary>
        public IDictionary<string, object> Arguments { get; }
        #endregion

    }
}
