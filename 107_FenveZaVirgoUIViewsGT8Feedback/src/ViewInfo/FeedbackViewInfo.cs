using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;


namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewInfo
{
    /// <summary>
    /// Base class for the Feedback view
    /// </summary>
    [InheritedExport(typeof(IViewInfo))]
    [InheritedExport(typeof(IDeviceViewInfo))]
    [InheritedExport(typeof(IProjectActivityView))]
    [InheritedExport(typeof(IProjectRibbonView))]
    [InheritedExport(typeof(IProjectHomepageView))]
    [InheritedExport(typeof(IProjectTreeView))]
    public abstract class FeedbackViewInfo : VisualStructure, IDeviceViewInfo, IViewInfo, INotifyPropertyChanged, IProjectRibbonView, IProjectActivityView, IProjectHomepageView, IProjectTreeView, IViewInfoSharedView
    {
        /// <summary>
        /// The disabled text
        /// </summary>
        private string _disabledText;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackViewInfo"/> class.
        /// </summary>
        protected FeedbackViewInfo()
        {
            // The image path is resolved relative to this assembly, so the image must be built
            // into the same assembly as the view.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/MotorFeedback.png");
            ToolTip = SR.FeedbackTooltip;
            // The view info serves as its own data object, so bindings on the visual structure
            // resolve against these properties.
            DataObject = this;
        }

        #region IViewInfo Members

        /// <summary>
        /// Only one instance of this view may be open at a time.
        /// </summary>
        public bool AllowMultipleOpen
        {
            get
            {
                return false;
            }
        }
        
        public string Description
        {
            get
            {
                return SR.FeedbackViewInfoDescription;
            }
        }
        
        public string ProviderName
        {
            get
            {
                return "MEFViewProvider";
            }
        }
        
        public ViewStartup StartupOption
        {
            get
            {
                return ViewStartup.NotRequired;
            }
        }
        
        /// <summary>
        /// Each concrete view supplies its own id, while ViewImplId below stays the same for every
        /// variant, so all variants share one implementation.
        /// </summary>
        public abstract string ViewId
        {
            get;
        }
        
        public string ViewImplId
        {
            get
            {
                return "Virgo.UI.Views.GT8.Feedback";
            }
        }

        #endregion

        #region IDisabledViewInfo Members

        /// <summary>
        /// Gets or sets the disabled text.
        /// </summary>
        /// <value>
        /// The disabled text.
        /// </value>
        public string DisabledText
        {
            get
            {
                return _disabledText;
            }

            // The change is raised even when the value is unchanged, so bound disabled-state text
            // always refreshes after assignment.
            set
            {
                _disabledText = value;
                RaisePropertyChanged("DisabledText");
            }
        }

        #endregion

        #region IViewInfoSharedView Members

        /// <summary>
        /// Gets the data mode of the view.
        /// </summary>
        /// <value>
        /// The data mode.
        /// </value>
        public ViewDataMode DataMode
        {
            get
            {
                // The view works on parameter data, not on other data modes.
                return ViewDataMode.Parameters;
            }
        }

        #endregion

        #region IDeviceViewInfo Members

        /// <summary>
        /// Check if device is an elevator drive
        /// </summary>
        /// <param name="device">Device to check</param>
        /// <returns>true if elevator drive</returns>
        protected bool IsElevatorDrive(IDevice device)
        {
            // An elevator drive is one of the elevator products; subclasses use this to include or
            // exclude those drives.
            return Products.IsOneOf(device.Classifier, Products.ElevatorDrives);
        }

        /// <summary>
        /// Gets the compatible modes for the device type.
        /// </summary>
        /// <value>
        /// The compatible modes.
        /// </value>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on each read, so callers may change it without affecting
                // this view.
                return new List<DeviceModes> { DeviceModes.Offline, DeviceModes.Online };
            }
        }

        #endregion

        #region IProjectRibbonView Members

        /// <summary>
        /// Gets the category for the Ribbon button under which this view is to appear.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public string Category
        {
            get
            {
                // The ribbon groups this view under the setup tools category, and CategoryIndex
                // orders it within that category.
                return "Root.SetupTools";
            }
        }

        /// <summary>
        /// Gets the index of the category.
        /// </summary>
        /// <value>
        /// The index of the category.
        /// </value>
        public int CategoryIndex
        {
            get
            {
                return 110;
            }
        }

        /// <summary>
        /// Gets the tool tip to be placed on the Ribbon button.
        /// </summary>
        /// <value>
        /// The tool tip.
        /// </value>
        object IViewInfo.ToolTip
        {
            // Explicit interface implementation exposes the base visual-structure tooltip set in
            // the constructor.
            get
            {
                return base.ToolTip;
            }
        }

        /// <summary>
        /// Gets the URI of the image file to be displayed on the Ribbon button.
        /// </summary>
        /// <value>
        /// The image URI.
        /// </value>
        Uri IViewInfo.ImageUri
        {
            // Explicit interface implementation exposes the base image set in the constructor.
            get
            {
                return base.ImageUri;
            }
        }

        /// <summary>
        /// Determines whether [is view applicable for device] [the specified device].
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// <c>true</c> if Feedback Version to be applicable for the device; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsViewApplicableForDevice(IDevice device);
                
        #endregion
    }
}
