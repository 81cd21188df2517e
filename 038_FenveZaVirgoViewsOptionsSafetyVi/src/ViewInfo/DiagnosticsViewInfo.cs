using System.Collections.Generic;
using System.Globalization;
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
    /// View Information for the Diagnostics view
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectHomepageView))]
    [Export(typeof(IProjectTreeView))]
    public class DiagnosticsViewInfo : VisualStructure, IDeviceViewInfo, IProjectTreeView, IProjectHomepageView
    {
        /// <summary>
        /// Backing field for DisabledText property
        /// </summary>
        private string _disabledText;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsViewInfo"/> class. 
        /// </summary>
        protected DiagnosticsViewInfo()
        {
            // ImageUri resolves against this assembly, so Diagnostics.png must be built into it as
            // a resource.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/Diagnostics.png");
            Text = SR.DiagnosticsTitle;                  // May not be const, may require translation
            // ToolTip takes the translated Description.
            ToolTip = Description;
            // Text must already hold the title, because it is formatted into the online-only
            // message. The culture is read once, here.
            DisabledText = string.Format(CultureInfo.CurrentCulture, SR.ViewInfo_OnlineOnlyDisabledText, Text);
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
            get { return "Virgo.Views.Options.SafetyViews.Diagnostics"; }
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
            get { return SR.DiagnosticsDescription; }    // May not be const, may require translation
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
            // Online-device data, which matches the online-only disabled text set in the
            // constructor.
            get { return ViewDataMode.LiveOnly; }
        }

        /// <summary>
        /// Check whether this adaptor view is applicable for the device.
        /// </summary>
        /// <param name="device">The device that will be checked for compatibility</param>
        /// <returns>True if it is applicable; false if not</returns>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // A non-IOption device reaches the extension as null through the cast. This is the
            // same gate as on the other safety views.
            return (device as IOption).OptionIsMinimumVersionSafetyOption();
        }

        /// <summary>
        /// Gets the category under which this view must be listed
        /// </summary>
        public string Category
        {
            // Category and index 110 place this view after the setup view (100) and before the
            // report view (120).
            get { return "Root.SafetyDiagnostics"; }
        }

        /// <summary>
        /// Gets the category index of the category under which this view must be listed
        /// </summary>
        public int CategoryIndex
        {
            get { return 110; }
        }
        #endregion
    }
}
