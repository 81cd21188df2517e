/*
 * Describes the threshold detector tool to the shell: its identity, icon, text, menu category, and
 * the devices and modes it applies to. The class is exported under five contracts with a
 * non-shared policy, so each import receives its own instance. Its ViewId string matches the
 * ExportDriveView key on ThresholdDetectorMainViewModel, which pairs this description with that
 * view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.ViewInfo
{
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ThresholdDetectorViewInfo : VisualStructure, IDeviceViewInfo, IProjectRibbonView, IProjectTreeView, IProjectActivityView
    {
        private string _disabledText;

        public ThresholdDetectorViewInfo()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ThresholdDetector.png");
            Text = SR.ThresholdDetector;
            ToolTip = SR.ThresholdDetectorTooltip;

            // The view info is its own data object, so code reading DataObject gets these same
            // properties.
            DataObject = this;
        }

        public string ViewId
        {
            get { return "Virgo.UI.Views.GT8.ThresholdDetector"; }
        }

        public ViewStartup StartupOption { get { return ViewStartup.Off; } }

        public bool AllowMultipleOpen { get { return false; } }

        public string ProviderName
        {
            get { return "MEFViewProvider"; }
        }

        public string DisabledText
        {
            get { return _disabledText; }
            // Raises a change notification on every set, even when the value is unchanged, so
            // bound UI refreshes each time.
            set
            {
                _disabledText = value;
                RaisePropertyChanged("DisabledText");                
            }
        }

        public string Description
        {
            get { return SR.SetupThresholdDetector; }
        }

        /// <summary>
        /// For example, a device classed as both Unidrive and UD70 fails the first group and
        /// returns false unless it is also one of the listed UD7xx models, while a Unidrive device
        /// outside the three excluded kinds returns true.
        /// </summary>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // True for Unidrive products other than LANTERIX, UD70 and UDDual drives, and for each
            // listed UD7xx model whatever its family.
            return (device.Classifier.IsOneOf(Products.Unidrive) &&
                    !device.Classifier.IsLanterixDrive() &&
                    !device.Classifier.IsOneOf(Products.UD70) &&
                    !device.Classifier.IsOneOf(Products.UDDual)) ||
                   device.Classifier.IsOneOf(Products.UD770) ||
                   device.Classifier.IsOneOf(Products.UD750) ||
                   device.Classifier.IsOneOf(Products.UD751) ||
                   device.Classifier.IsOneOf(Products.UD753) ||
                   device.Classifier.IsOneOf(Products.UD767) ||
                   device.Classifier.IsOneOf(Products.UD752) ||
                   device.Classifier.IsOneOf(Products.UD763) ||
                   device.Classifier.IsOneOf(Products.UD764) ||
                   device.Classifier.IsOneOf(Products.UD765);
        }
        
        public IEnumerable<DeviceModes> CompatibleModes
        {
            // A new list is built on each read, so callers may change it without affecting later
            // reads; the view is offered with no device, offline and online.
            get { return new List<DeviceModes> { DeviceModes.NoDevice, DeviceModes.Offline, DeviceModes.Online }; }
        }

        public ViewDataMode DataMode { get { return ViewDataMode.Toolbox; } }

        public string Category { get { return "Root.SetupTools"; } }

        public int CategoryIndex { get { return 1100; } }

        object IViewInfo.ToolTip { get { return ToolTip; } }

        Uri IViewInfo.ImageUri { get { return ImageUri; } }
    }
}
