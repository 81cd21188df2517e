using System.Collections.Generic;
using System.ComponentModel.Composition;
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
    /// View Information for the Document Explorer view
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectHomepageView))]
    [Export(typeof(IProjectTreeView))]
    public class DocumentExplorerViewInfo : VisualStructure, IDeviceViewInfo, IProjectTreeView, IProjectHomepageView
    {
        /// <summary>
        /// Backing field for DisabledText property
        /// </summary>
        private string _disabledText;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentExplorerViewInfo"/> class. 
        /// </summary>
        protected DocumentExplorerViewInfo()
        {
            // ImageUri resolves against this assembly, so DocumentExplorer.png must be built into
            // it as a resource.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DocumentExplorer.png");
            Text = SR.DocumentExplorerTitle;                  // May not be const, may require translation
            // ToolTip takes the translated Description.
            ToolTip = Description;
            // Unlike the other two safety views, no DisabledText is set here, so it stays null
            // until a caller assigns it.
            DataObject = this;
        }

        #region IViewInfo Properties

        /// <summary>
        /// Gets ID for the home view
        /// </summary>
        public string ViewId
        {
            // The ID differs from the other safety views only in its last segment, which must stay
            // unique.
            get { return "Virgo.Views.Options.SafetyViews.DocumentExplorer"; }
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
                // The field is stored before the notification so bindings read the new value. The
                // name must match the property.
                _disabledText = value;
                RaisePropertyChanged("DisabledText");
            }
        }

        /// <summary>
        /// Gets the synopsis of the view role in a chain editing scenario
        /// </summary>
        public string Description
        {
            get { return SR.DocumentExplorerDescription; }    // May not be const, may require translation
        }

        /// <summary>
        /// Gets the set of device modes applicable for view
        /// </summary>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            // Returns null, not an empty sequence.
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating where data of this view resides (on host device, offline, etc.)
        /// </summary>
        public ViewDataMode DataMode
        {
            // Device and offline data, so there is neither an offline-only nor an online-only
            // disabled text to format.
            get { return ViewDataMode.Both; }
        }

        /// <summary>
        /// Check whether this adaptor view is applicable for the device.
        /// </summary>
        /// <param name="device">The device that will be checked for compatibility</param>
        /// <returns>True if it is applicable; false if not</returns>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // A non-IOption device reaches the extension as null through the cast.
            return (device as IOption).OptionIsMinimumVersionSafetyOption();
        }

        /// <summary>
        /// Gets the category under which this view must be listed
        /// </summary>
        public string Category
        {
            get { return "Root.SafetyReports"; }
        }

        /// <summary>
        /// Gets the category index of the category under which this view must be listed
        /// </summary>
        public int CategoryIndex
        {
            // Index 120 lists this view after setup (100) and diagnostics (110).
            get { return 120; }
        }
        #endregion

    }
}
