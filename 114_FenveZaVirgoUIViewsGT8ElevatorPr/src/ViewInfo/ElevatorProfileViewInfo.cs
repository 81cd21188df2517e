/*
 * Describes the elevator travel profile tool to the view host through MEF. It is exported under
 * five view interfaces, with a new instance for each import. The host reads fixed answers from it:
 * the view id, no automatic start, a single open view, project data and the setup-tools category.
 * It also sets an icon from the assembly's images and maps the IViewInfo tool tip and image
 * members onto its own properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewInfo
{
    /// <summary>
    /// The view info of the elevator travel profile, the view id the elevator homepage (095) offers; written after
    /// the elevator tuning's (122).
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ElevatorProfileViewInfo : VisualStructure, IDeviceViewInfo, IProjectActivityView, IProjectRibbonView, IProjectTreeView
    {
        private string _disabledText;

        public ElevatorProfileViewInfo()
        {
            // The icon is addressed relative to this assembly, through
            // PackUriHelper.CreateAssemblyRelativeUri, rather than by an absolute path.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/ElevatorProfileIcon.png");
            Text = SR.ToolTitle;
            ToolTip = SR.ToolDescription;
            DataObject = this;
        }

        public string ViewId
        {
            get { return "Virgo.UI.Views.GT8.ElevatorProfile"; }
        }

        public ViewStartup StartupOption
        {
            get { return ViewStartup.DoNotAutoStart; }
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
                // The notification is raised on every set, even when the text is unchanged.
                RaisePropertyChanged("DisabledText");
            }
        }

        public string Description
        {
            get { return SR.ToolDescription; }
        }

        /// <summary>
        /// The elevator drives have the travel profile.
        /// </summary>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            return device.Classifier.IsOneOf(Products.ElevatorDrives);
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            // The view is offered in three device modes, and a new list is returned on each read.
            get { return new List<DeviceModes> { DeviceModes.Drive, DeviceModes.Debugging, DeviceModes.RegenDrive }; }
        }

        public ViewDataMode DataMode
        {
            // The view works on project data rather than only on live values.
            get { return ViewDataMode.Project; }
        }

        public string Category
        {
            get { return "Root.SetupTools"; }
        }

        public int CategoryIndex
        {
            get { return 1500; }
        }

        object IViewInfo.ToolTip
        {
            // IViewInfo declares ToolTip as object and ImageUri as Uri; these explicit members
            // answer them with the values set in the constructor.
            get { return ToolTip; }
        }

        Uri IViewInfo.ImageUri
        {
            get { return ImageUri; }
        }
    }
}
