/*
 * Describes the tuning view to the host shell. MEF exports the one class under five view
 * contracts, and the NonShared policy gives each import its own instance. The constructor fills in
 * the display text, tooltip and icon. The properties report fixed settings such as id, startup,
 * category and data mode, and a device check decides whether the view applies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ViewInfo
{
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]

    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ElevatorTuningViewInfo : VisualStructure, IDeviceViewInfo, IProjectActivityView, IProjectRibbonView, IProjectTreeView
    {
        #region Private Fields ...

        private string _disabledText;

        #endregion Private Fields ...

        #region Constructors ...

        public ElevatorTuningViewInfo()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/ElevatorTuningIcon.png");

            Text = SR.ToolTitle;
            ToolTip = SR.ToolDescription;

            // The instance itself serves as the data object of the visual structure.
            DataObject = this;
        }

        #endregion Constructors ...

        #region IDeviceViewInfo Implementation ...

        public string ViewId
        {
            get { return "Virgo.UI.Views.GT8.ElevatorTuning"; }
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
            // Raises the change notification on every assignment, even when the value is
            // unchanged.
            set
            {
                _disabledText = value;
                RaisePropertyChanged("DisabledText");
            }
        }

        public string Description
        {
            get { return SR.ToolDescription; }
        }

        public bool IsViewApplicableForDevice(IDevice device)
        {
            // Returns true when the device classifier matches either of two product families, so
            // other devices are not offered this view.
            return device.Classifier.IsOneOf(Products.Unidrive_SP) || device.Classifier.IsOneOf(Products.Mentor_MP);
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on each read, so a caller that changes one list does not
                // affect what later reads return.
                return new List<DeviceModes>
                    {
                        DeviceModes.Drive,
                        DeviceModes.Debugging,
                        DeviceModes.RegenDrive
                    };
            }
        }

        public ViewDataMode DataMode
        {
            get { return ViewDataMode.Project; }
        }

        public string Category
        {
            get { return "Root.SetupTools"; }
        }

        public int CategoryIndex
        {
            get { return 1600; }
        }

        #endregion IDeviceViewInfo Implementation...

        #region IViewInfo Implementation

        /// <summary>
        /// These explicit implementations pass the base ToolTip and ImageUri through IViewInfo as
        /// object and Uri.
        /// </summary>
        object IViewInfo.ToolTip
        {
            get { return ToolTip; }
        }

        Uri IViewInfo.ImageUri
        {
            get { return ImageUri; }
        }

        #endregion ...IViewInfo Implementation
    }
}
