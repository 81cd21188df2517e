using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.Strings;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.ViewInfo
{
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectHomepageView))]
    [Export(typeof(IProjectTreeView))]
    public class DriveHelpViewInfo : VisualStructure, IDeviceViewInfo, IProjectRibbonView, IProjectActivityView, IProjectHomepageView, IProjectTreeView
    {
        private string _disabledText;

        public DriveHelpViewInfo()
            : base()
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/UserGuide.png");
            //Setup view info tooltips to show brief documentation about the purpose of the view.
            this.Text = SR.Title;
            this.ToolTip = SR.MainTooltip;
            // The view info acts as its own data object.
            this.DataObject = this;
        }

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
                return SR.DescriptionTooltip;
            }
        }

        public string ProviderName
        {
            get
            {
                // Selects which provider creates the view; must match a registered provider name.
                return "MEFViewProvider";
            }
        }

        public ViewStartup StartupOption
        {
            get
            {
                return ViewStartup.ConfiguredDevice;
            }
        }

        public string ViewId
        {
            get
            {
                // Must equal the ExportDriveView key on DriveHelpViewModel, otherwise the view
                // cannot be resolved.
                return "Virgo.UI.Views.GT8.DriveHelpView";
            }
        }

        /// <summary>
        /// Returns the text message that should be displayed when the view is disabled. 
        /// </summary>
        public string DisabledText
        {
            get { return _disabledText; }
            set
            {
                _disabledText = value;
                RaisePropertyChanged("DisabledText");
            }
        }

        public ViewDataMode DataMode
        {
            get
            {
                return ViewDataMode.AssociatedObject;
            }
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is returned on every read.
                return new List<DeviceModes> { DeviceModes.All };
            }
        }

        public string DeviceFamily
        {
            get
            {
                return "All";
            }
        }

        /// <summary>
        /// Returns whether the view is applicable for the current given drive.
        /// </summary>
        /// <param name="device">The model to apply MEF filters to - in this case, 
        /// this model is an IDevice - and will return whether the view is applicable for the given drive.</param>
        /// <returns>Whether the view is applicable for the current given drive</returns>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // A device needs a non-empty guide URL to show this view, and null is never
            // applicable.
            bool applicable = device != null && !string.IsNullOrEmpty(device.ParameterReferenceGuide);

            if (device != null)
            {
                // Family 500 is excluded even when it has a guide.
                bool applicableToDeviceFamily = device.Classifier.Family.Value != 500;
                applicable &= applicableToDeviceFamily;
            }

            return applicable;
        }

        public string Category
        {
            get
            {
                return "Root.Help";
            }
        }

        public int CategoryIndex
        {
            get
            {
                // Orders the entry among other items in the Root.Help category.
                return 40;
            }
        }
    }
}
