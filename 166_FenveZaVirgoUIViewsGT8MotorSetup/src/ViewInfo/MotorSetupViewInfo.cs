using System.ComponentModel.Composition;
using System.Collections.Generic;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewInfo
{
    /// <summary>
    /// MotorSetupViewInfo Implements the ViewInfo for the GT8 Motor Setup View
    /// </summary>
    [Export( typeof( IViewInfo ) )]
    [Export( typeof( IDeviceViewInfo ) )]
    [Export( typeof( IProjectActivityView ) )]
    [Export( typeof( IProjectRibbonView ) )]
    [Export( typeof( IProjectHomepageView ) )]
    [Export( typeof( IProjectTreeView ) )]
    public class MotorSetupViewInfo : VisualStructure, IDeviceViewInfo, IProjectRibbonView, IProjectActivityView, IProjectHomepageView, IProjectTreeView
    {
        #region Class Instance Data

        /// <summary>
        /// Stays null until DisabledText is first assigned.
        /// </summary>
        private string _disabledText;

        #endregion Class Instance Data

        /// <summary>
        /// MotorSetupViewInfo Constructor
        /// </summary>
        public MotorSetupViewInfo()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri( "/Images/MotorSetupViewIcon.png" );
            Text = SR.MotorSetupTitle;
            ToolTip = SR.MotorSetupToolTip;
            // The view info serves as its own data object.
            DataObject = this;
        }

        #region IViewInfo Members

        /// <summary>
        /// Gets the allow multiple open.
        /// </summary>
        /// <value>The allow multiple open.</value>
        public bool AllowMultipleOpen
        {
            // False keeps this view to a single open instance.
            get { return false; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return SR.MotorSetupViewDescription; }
        }

        /// <summary>
        /// Gets the name of the provider.
        /// </summary>
        /// <value>The name of the provider.</value>
        public string ProviderName
        {
            get { return "MEFViewProvider"; }
        }

        /// <summary>
        /// Gets the startup option.
        /// </summary>
        /// <value>The startup option.</value>
        public ViewStartup StartupOption
        {
            get { return ViewStartup.DoNotOpen; }
        }

        /// <summary>
        /// Gets the view ID.
        /// </summary>
        /// <value>The view ID.</value>
        public string ViewId
        {
            get { return "Virgo.UI.Views.GT8.MotorSetup"; }
        }

        #endregion IViewInfo Members

        #region IDeviceViewInfo Members

        /// <summary>
        /// Gets or sets the disabled text.
        /// </summary>
        /// <value>The disabled text.</value>
        public string DisabledText
        {
            get { return _disabledText; }
            set
            {
                _disabledText = value;
                // The name passed must stay equal to the property name, or bindings on
                // DisabledText will not refresh.
                RaisePropertyChanged( "DisabledText" );
            }
        }

        /// <summary>
        /// Gets the type of the data mode.
        /// </summary>
        /// <value>The type of the data mode.</value>
        public ViewDataMode DataMode
        {
            get { return ViewDataMode.ParameterControl; }
        }

        /// <summary>
        /// Returns true if this view is applicable for the specified device.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool IsViewApplicableForDevice( IDevice device )
        {
            // Only Unidrive_G or Unidrive_SP devices qualify. Mx250, Mx400 and LANTERIX drives are
            // refused even when they also match one of those two. The device and its Classifier
            // are used without a check, so a null device throws.
            return ( ( device.Classifier.IsOneOf( Products.Unidrive_G ) ||
                device.Classifier.IsOneOf( Products.Unidrive_SP ) ) &&
                !device.Classifier.IsOneOf( Products.Unidrive_Mx250 ) &&
                !device.Classifier.IsOneOf( Products.Unidrive_Mx400 ) &&
                !device.Classifier.IsLanterixDrive() );
        }

        /// <summary>
        /// Returns the compatible modes that this view works in
        /// </summary>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on each read, so a caller that changes it never affects
                // later reads. The view is offered only in Idle, Standby or Ready mode.
                return new List<DeviceModes>()
                {
                    DeviceModes.Idle,
                    DeviceModes.Standby,
                    DeviceModes.Ready
                };
            }
        }
        #endregion // IDeviceViewInfo Members

        #region IProjectRibbonView implementation

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>The category.</value>
        public string Category
        {
            get { return "Root.SetupTools"; }
        }

        /// <summary>
        /// Gets the index of the category.
        /// </summary>
        /// <value>The index of the category.</value>
        public int CategoryIndex
        {
            get { return 100; }
        }

        /// <summary>
        /// Gets the tool tip
        /// </summary>
        /// <value>The tool tip.</value>
        object IViewInfo.ToolTip
        {
            // These explicit IViewInfo members forward to the inherited ToolTip and ImageUri.
            // Callers going through the interface therefore see the values set in the constructor.
            get { return ToolTip; }
        }

        /// <summary>
        /// Gets the image URI.
        /// </summary>
        /// <value>The image URI.</value>
        System.Uri IViewInfo.ImageUri
        {
            // Same forwarding as ToolTip, so the icon set in the constructor is what the interface
            // exposes.
            get { return ImageUri; }
        }

        #endregion // IProjectRibbonView implementation

    }
}
