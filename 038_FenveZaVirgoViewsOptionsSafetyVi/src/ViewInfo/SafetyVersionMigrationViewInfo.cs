/*
 * Describes the safety version migration tool as a view that the shell can discover through MEF
 * and list under the safety tools category. The constructor fills the display values: image,
 * title, tooltip, disabled text and the data object. The read-only properties report identity,
 * startup and hosting rules, and that the view works offline only. Whether the view is offered for
 * a device is decided by treating the device as an option and asking whether it is a safety
 * option.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewInfo
{
    /// <summary>
    /// Each of the five Export attributes registers this class with MEF under that contract type,
    /// so importers of any of these interfaces can receive it.
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(FenveZa.Virgo.ProjectActivity.UI.IProjectActivityView))]
    [Export(typeof(FenveZa.Virgo.ProjectActivity.UI.IProjectTreeView))]
    [Export(typeof(FenveZa.Virgo.ProjectActivity.UI.IProjectHomepageView))]
    internal class SafetyVersionMigrationViewInfo : VisualStructure, IDeviceViewInfo
    {
        #region Fields and Properties

        public int CategoryIndex { get; } = 130;

        #endregion Fields and Properties

        #region Constructors

        /// <summary>
        /// Order matters here: Text must be assigned before the disabled text is built, because
        /// that format call takes Text as its argument; ToolTip takes the Description text.
        /// </summary>
        protected SafetyVersionMigrationViewInfo()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/VersionConvert.png");
            Text = SR.VersionMigration_Title;
            ToolTip = Description;
            DisabledText = string.Format(SR.ViewInfo_OfflineOnlyDisabledText, Text);
            // The descriptor passes itself as its own data object.
            DataObject = this;
        }

        #endregion Constructors

        #region Implementation

        #region IViewInfo Implementation

        public string ViewId
        {
            get { return "Virgo.Views.Options.SafetyViews.SafetyVersionTool"; }
        }

        public ViewStartup StartupOption
        {
            get { return ViewStartup.Optional; }
        }

        public bool AllowMultipleOpen
        {
            get { return false; }
        }

        public string ProviderName
        {
            get { return "MEFViewProvider"; }
        }

        /// <summary>
        /// Backing field for DisabledText, set from the constructor.
        /// </summary>
        string _disabledText;
        public string DisabledText
        {
            get { return _disabledText; }
            // Raises a change notification on every assignment, including the first one in the
            // constructor, so bound UI shows the current text.
            set
            {
                _disabledText = value;
                RaisePropertyChanged("DisabledText");
            }
        }

        #endregion IViewInfo Implementation
        public string Description
        {
            get { return SR.VersionMigration_Description; }
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            get { return null; }
        }

        public ViewDataMode DataMode
        {
            get { return ViewDataMode.OfflineOnly; }
        }

        /// <summary>
        /// A device that is not an IOption becomes null after the cast and is still handed to the
        /// IsSafetyOption extension, which makes the decision.
        /// </summary>
        public bool IsViewApplicableForDevice(Devices.IDevice device)
        {
            return (device as IOption).IsSafetyOption();
        }

        public string Category
        {
            get { return "Root.SafetyTools"; }
        }

        public Devices.IDevice Device { get; set; }

        public HostViewHeaderSize HostViewHeaderSize { get; } = HostViewHeaderSize.Small;

        public ViewTitleFormat TitleFormat { get; } = ViewTitleFormat.Default;

        /// <summary>
        /// Ties the view to one named host; the string must match that host's id exactly.
        /// </summary>
        public string RequiredViewHostId
        {
            get { return "Virgo.UI.Hosts.SafetyViewHost"; }
        }

        public IDictionary<string, object> Arguments
        {
            get { return null; }
        }
        #endregion Implementation
    }
}
