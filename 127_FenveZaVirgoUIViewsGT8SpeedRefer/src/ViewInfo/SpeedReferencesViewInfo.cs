/*
 * Describes the speed reference setup view to the host. MEF exports this one class under five view
 * interfaces, and the non-shared creation policy gives each import its own instance. The
 * constructor fills in the inherited tree node text, tooltip and image. The other members return
 * fixed answers that the host reads to decide where the view is listed, which devices it applies
 * to and how it opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ViewInfo
{
    /// <summary>
    /// The part had no view info; written in the form of 131's MotorisedPotViewInfo (the same
    /// drives hold PresetReference1..8).
    /// </summary>
    [Export(typeof (IViewInfo))]
    [Export(typeof (IDeviceViewInfo))]
    [Export(typeof (IProjectActivityView))]
    [Export(typeof (IProjectRibbonView))]
    [Export(typeof (IProjectTreeView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SpeedReferencesViewInfo : VisualStructure, IDeviceViewInfo, IProjectActivityView, IProjectRibbonView, IProjectTreeView
    {
        private string _disabledText;

        public SpeedReferencesViewInfo()
        {
            base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/SpeedReferences.png");
            base.Text = SR.SpeedReferences;
            base.ToolTip = SR.SpeedReferencesToolTip;
            // Setting DataObject to this makes the tree node carry this view info as its data.
            base.DataObject = this;
        }

        /// <summary>
        /// This must equal the ExportDriveView key on MainViewModel.
        /// </summary>
        public string ViewId { get { return "Virgo.UI.Views.GT8.SpeedReferences"; } }
        public ViewStartup StartupOption { get { return ViewStartup.PreventAutoStartup; } }
        public bool AllowMultipleOpen { get { return false; } }
        public string ProviderName { get { return "MEFViewProvider"; } }

        public string DisabledText
        {
            get { return _disabledText; }
            set
            {
                _disabledText = value;
                // The value is stored before the notification so that bindings reread the new
                // text. The setter does not compare values, so assigning the same text still
                // raises the notification.
                RaisePropertyChanged("DisabledText");
            }
        }

        public string Description
        {
            get { return SR.SetupSpeedReferences; }
        }

        /// <summary>
        /// True only when the classifier is in one of the two accepted product groups and is
        /// neither matched by the ViewInfoHelper check nor in either of the two excluded groups.
        /// For example, a classifier that is in an accepted group and also in an excluded group is
        /// rejected.
        /// </summary>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            return (Products.IsOneOf(device.Classifier, Products.Virgo) ||
                    Products.IsOneOf(device.Classifier, Products.Vi)) &&
                   !(ViewInfoHelper.IsLanterixDrive(device.Classifier) ||
                     Products.IsOneOf(device.Classifier, Products.Q100) ||
                     Products.IsOneOf(device.Classifier, Products.Q200));
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            // A new list is built on every read, so a caller can change it without affecting later
            // reads. It holds the offline mode and both running modes.
            get { return new List<DeviceModes> { DeviceModes.Offline, DeviceModes.RunningLocal, DeviceModes.RunningRemote }; }
        }

        /// <summary>
        /// Cache mode fits the cached parameters, which are written only through CommitData.
        /// </summary>
        public ViewDataMode DataMode { get { return ViewDataMode.Cache; } }

        public string Category { get { return "Root.SetupTools"; } }

        public int CategoryIndex { get { return 900; } }

        /// <summary>
        /// The explicit IViewInfo members return the values the constructor set on the base class,
        /// with the tooltip typed as object.
        /// </summary>
        object IViewInfo.ToolTip { get { return base.ToolTip; } }

        Uri IViewInfo.ImageUri { get { return base.ImageUri; } }
    }
}
