namespace FenveZa.Virgo.UI.Views.Scope.ViewInfo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using ActivityShell.UI.VisualStructure;
    using FenveZa.Common.Utils;
    using GT8.DriveViewCommon.ViewInfo;
    using Services.UI.Views;
    using Virgo.ProjectActivity.UI;
    using Virgo.UI.Views.Scope.Strings;

    /// <summary>
    /// Implements IDeviceViewInfo.
    /// </summary>
    [InheritedExport(typeof(IViewInfo))]
    [InheritedExport(typeof(IDeviceViewInfo))]
    [InheritedExport(typeof(IProjectActivityView))]
    [InheritedExport(typeof(IProjectRibbonView))]
    [InheritedExport(typeof(IProjectTreeView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public abstract class ScopeViewInfo : VisualStructure, IDeviceViewInfo, IProjectActivityView, IProjectRibbonView, IProjectTreeView, IViewInfoSharedView
    {
        private string _disabledText;

        /// <summary>
        /// Gets ViewInfo's unique identifier for the DriveViewsViewInfos.
        /// </summary>
        public abstract string ViewId { get; }

        /// <summary>
        /// Returns whether this ViewInfo is applicable for the device.
        /// </summary>
        /// <param name="device">The device to check.</param>
        /// <returns>The status.</returns>
        public abstract bool IsViewApplicableForDevice(Devices.IDevice device);

        /// <summary>
        /// Icon and tooltip are shared by both variants; each subclass sets only Text.
        /// </summary>
        protected ScopeViewInfo()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/ScopeIcon.png");
            ToolTip = SR.ToolDescription;
            // DataObject points back at this instance so consumers of the visual structure can
            // recover the view info from it.
            DataObject = this;
        }

        /// <summary>
        /// Gets the unique ID for this ViewInfo.
        /// </summary>
        public string ViewImplId
        {
            // This is the same for both variants, unlike ViewId, so both resolve to one view
            // implementation.
            get { return "Virgo.UI.Views.GT8.Scope"; }
        }

        /// <summary>
        /// Required, but not used.
        /// </summary>
        public ViewStartup StartupOption
        {
            get { return ViewStartup.DoNotStart; }
        }

        /// <summary>
        /// Gets a flag indicating if only one view can be open at a time (with the same ViewId, or data context).
        /// </summary>
        public bool AllowMultipleOpen
        {
            // With false, a second open with the same ViewId or data context is not allowed.
            get { return false; }
        }

        /// <summary>
        /// Gets the ViewProvider name responsible for providing Views that are targeted for this ViewInfo.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return "MEFViewProvider";
            }
        }

        /// <summary>
        /// Gets or sets text presented to user when View is disabled.
        /// </summary>
        public string DisabledText
        {
            get
            {
                return _disabledText;
            }

            set
            {
                _disabledText = value;
                // Raised so bindings on DisabledText refresh when the text changes.
                RaisePropertyChanged("DisabledText");
            }
        }

        /// <summary>
        /// Gets the Description.
        /// </summary>
        public string Description
        {
            get { return SR.ToolDescription; }
        }

        /// <summary>
        /// Return true if given device is an elevator drive.
        /// </summary>
        /// <param name="device">Drive to test for Elevator.</param>
        /// <returns> True if drive is an elevator. False otherwise. </returns>
        protected bool IsElevatorDrive(Devices.IDevice device)
        {
            // Both variants use this test, so changing these codes moves devices from one variant
            // to the other.
            return Devices.Products.IsOneOf(device.Classifier, 8) ||
                   Devices.Products.IsOneOf(device.Classifier, 9);
        }

        /// <summary>
        /// Gets the enumarble list of modes that indicate when this view may be accessed.
        /// </summary>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            // A new list is built on each read, so a caller that modifies it does not affect later
            // reads.
            get { return new List<DeviceModes>() { Services.UI.Views.DeviceModes.Any }; }
        }

        public ViewDataMode DataMode
        {
            get { return Services.UI.Views.ViewDataMode.ConnectedOrOffline; }
        }

        public string Category
        {
            get { return "Root.Diagnostics"; }
        }

        /// <summary>
        /// gets the order in which this tab shows up in the workbench category.
        /// </summary>
        public int CategoryIndex
        {
            // Position of this view among the others in the Root.Diagnostics category.
            get { return 30; }
        }

        #region IViewInfo
        /// <summary>
        /// Explicit implementations expose the inherited ToolTip and ImageUri through the IViewInfo
        /// member types.
        /// </summary>
        object IViewInfo.ToolTip
        {
            get { return this.ToolTip; }
        }

        Uri IViewInfo.ImageUri
        {
            get { return this.ImageUri; }
        }
        #endregion
    }
}
