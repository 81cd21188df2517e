using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Resources;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Common.Utils;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Strings;
using FenveZa.Devices;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.ViewInfo
{
    /// <summary>
    /// Ramps View.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]
    public class RampsViewInfo : VisualStructure, IDeviceViewInfo, IProjectActivityView, IProjectRibbonView, IProjectTreeView
    {
        private string _disabledText;

        /// <summary>
        /// Initializes a new instance of the <see cref="RampsViewInfo"/> class.
        /// </summary>
        public RampsViewInfo()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/RampsViewIcon.png");
            Text = SR.RampsViewTitle;
            ToolTip = SR.RampsViewToolTip;
            // The view info is its own data object, so bindings against DataObject reach
            // DisabledText and the other members here.
            DataObject = this;
        }

        #region IViewInfo Members
        /// <summary>
        /// Gets a value indicating whether this workspace allows multiple instances to be open concurrently.
        /// </summary>
        /// <value>true if allow multiple open; otherwise, false.</value>
        public bool AllowMultipleOpen
        {
            // Only one ramps view may be open at a time.
            get { return false; }
        }

        /// <summary>
        /// Gets the description filled from resource file.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                // This lookup names "strings" in lowercase, while SR names "Strings"; the names
                // must match the embedded resource or GetString fails to find it.
                ResourceManager mySR = new System.Resources.ResourceManager
                    ("FenveZa.Virgo.UI.Views.GT8.Ramps.strings.SR",
                    Assembly.GetExecutingAssembly());

                return mySR.GetString("RampsViewDescription");
            }
        }

        /// <summary>
        /// Gets the name of the provider for this workspace view.
        /// </summary>
        /// <value>The name of the provider.</value>
        public string ProviderName
        {
            get { return "MEFViewProvider"; }
        }

        /// <summary>
        /// Gets a value that determines whether this workspace view is shown at start up.
        /// </summary>
        /// <value>The startup option.</value>
        public ViewStartup StartupOption
        {
            get { return ViewStartup.DoNotShow; }
        }

        /// <summary>
        /// Gets the ViewId key value. This Id must be unique among workspace view IDs, and cannot be null.
        /// </summary>
        /// <value>The view ID.</value>
        public string ViewId
        {
            get { return "Virgo.UI.Views.GT8.Ramps"; }
        }
        #endregion IViewInfo Members

        #region IDeviceViewInfo Members

        /// <summary>
        /// Get or Sets the text that displayed on the element when the view is disabled (for example, within Project mode)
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
                // Raised on every set, even when the text is unchanged, so bound elements always
                // refresh.
                RaisePropertyChanged("DisabledText");
            }
        }

        /// <summary>
        /// Gets the InformationView DataMode.
        /// </summary>
        /// <value>The DataMode.</value>
        public ViewDataMode DataMode
        {
            get { return ViewDataMode.ProjectLibraryAndDevice; }
        }

        /// <summary>
        /// Check if the View can connect to the device
        /// </summary>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // A device qualifies only if it is classified as Gt8DriveA or Gd8DriveA and is none of
            // the excluded types checked below.
            if (device.Classifier.IsOneOf(Product.Gt8DriveA) || device.Classifier.IsOneOf(Product.Gd8DriveA))
            {
                // Any one of these matches excludes the device, even though it passed the check
                // above.
                if (!ViewInfoHelper.IsLanterixDrive(device.Classifier) &&
                    !device.Classifier.IsOneOf(Product.Gt8DriveK) &&
                    !device.Classifier.IsOneOf(Product.Gt8DriveL) &&
                    !device.Classifier.IsOneOf(Product.Gt8DriveR) &&
                    !device.Classifier.IsOneOf(Product.Gt8DriveX))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Return the device control mode(s) this view is compatible with
        /// </summary>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on every read, so callers may change it without touching the
                // view.
                return new List<DeviceModes>() { DeviceModes.AllCDFCTask, DeviceModes.OnLineLink, DeviceModes.Offline };
            }
        }

        /// <summary>
        /// Category that the view belongs to.
        /// </summary>
        public string Category
        {
            get { return "Root.SetupTools"; }
        }

        /// <summary>
        /// Category index in the folder
        /// </summary>
        public int CategoryIndex
        {
            // Sets this view's order among the other entries in Root.SetupTools.
            get { return 600; }
        }
        #endregion

        #region IViewInfo Explicit Interface Members
        object IViewInfo.ToolTip
        {
            get { return this.ToolTip; }
        }

        Uri IViewInfo.ImageUri
        {
            get { return this.ImageUri; }
        }
        #endregion IViewInfo Explicit Interface Members
    }
}
