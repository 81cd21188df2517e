using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewInfo
{
    /// <summary>
    /// One instance is exported under every view contract, so the same object serves the tree, the
    /// ribbon and the activity lists.
    /// </summary>
    [Export(typeof (IViewInfo))]
    [Export(typeof (IDeviceViewInfo))]
    [Export(typeof (IProjectActivityView))]
    [Export(typeof (IProjectRibbonView))]
    [Export(typeof (IProjectTreeView))]    
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MotorisedPotViewInfo : VisualStructure, IDeviceViewInfo, IProjectActivityView, IProjectRibbonView, IProjectTreeView
    {
        private string _disabledText;

        #region Constructors
        public MotorisedPotViewInfo()
        {
            base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/MotorisedPot.png");
            base.Text = SR.MotorisedPot;
            base.ToolTip = SR.MotorisedPotToolTooltip;
            base.DataObject = this;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This must equal the ExportDriveView key on MotorisedPotMainViewModel.
        /// </summary>
        public string ViewId { get { return "Virgo.UI.Views.GT8.MotorisedPot"; } }
        public ViewStartup StartupOption { get { return ViewStartup.PreventAutoStartup; } }
        public bool AllowMultipleOpen { get { return false; } }
        public string ProviderName { get { return "MEFViewProvider"; } }

        public string DisabledText
        {
            get { return _disabledText; }
            set
            {
                _disabledText = value;
                RaisePropertyChanged("DisabledText");
            }
        }

        public string Description
        {
            get { return SR.SetupMotorisedPot; }
        }

        #endregion

        /// <summary>
        /// Defines which devices this view is applicable for.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // Only Virgo or Vi devices qualify. The exclusion wins, so Lanterix drives, Q100 and Q200
            // are rejected even when they match the product check.
            return IsA(device.Classifier) && !IsNotA(device.Classifier);
        }

        private static bool IsA(IClassifier classifier)
        {
            return Products.IsOneOf(classifier, Products.Virgo) ||
                   Products.IsOneOf(classifier, Products.Vi);
        }

        private static bool IsNotA(IClassifier classifier)
        {
            return ViewInfoHelper.IsLanterixDrive(classifier) ||
                   Products.IsOneOf(classifier, Products.Q100) ||
                   Products.IsOneOf(classifier, Products.Q200);
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on each call. The view is offered offline and in both
                // running modes.
                return new List<DeviceModes>(new[]
                                                 {
                                                     DeviceModes.Offline,
                                                     DeviceModes.RunningLocal,
                                                     DeviceModes.RunningRemote
                                                 });
            }
        }

        public ViewDataMode DataMode
        {
            // Cache mode fits the cached parameters, which are written only through CommitData.
            get { return ViewDataMode.Cache; }
        }
        
        /// <summary>
        /// The category in which the view should appear in the Project Tree View.
        /// </summary>
        public string Category
        {
            get
            {
                return "Root.SetupTools";
            }
        }

        /// <summary>
        /// This number is used to indicate the position of the view within the category in the Project Tree View.
        /// Low numbered items appear closer to the top.
        /// </summary>
        public int CategoryIndex
        {
            // Lower values sort higher in the category.
            get { return 1000; }
        }

        /// <summary>
        /// These explicit implementations expose the base VisualStructure values through IViewInfo.
        /// </summary>
        object IViewInfo.ToolTip
        {
            get { return base.ToolTip; }
        }

        Uri IViewInfo.ImageUri
        {
            get { return base.ImageUri; }
        }
    }
}
