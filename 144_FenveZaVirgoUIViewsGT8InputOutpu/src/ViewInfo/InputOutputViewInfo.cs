/*
 * Describes the Input/Output tool to a MEF-composed shell. It is exported under five contracts
 * with a new instance per import and supplies the id, title, icon, category and data mode the
 * shell uses to list and open the view. IsViewApplicableForDevice decides which devices get the
 * view, and its id is the one the main view model is exported under.
 */
namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.ViewInfo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using FenveZa.ActivityShell.UI.VisualStructure;
    using FenveZa.Common.Utils;
    using FenveZa.Devices;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.ProjectActivity.UI;
    using FenveZa.Virgo.UI.Views.GT8.InputOutput.Strings;

    /// <summary>Defines the Input ouput ToolViewInfo.</summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InputOutputViewInfo : VisualStructure, IDeviceViewInfo, IProjectActivityView, IProjectRibbonView, IProjectTreeView
    {
        /// <summary>
        /// The main view model's export attribute uses this constant, so the view info and the view
        /// stay matched when it changes.
        /// </summary>
        public const string InputOutputViewId = "Virgo.UI.Views.GT8.InputOutput";

        private string _disabledText;

        protected InputOutputViewInfo()
        {
            // Text and ToolTip take their resource strings once here, so a later change to
            // SR.Culture reaches Description but not these two.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/InputOutputIcon.png");
            Text = SR.ToolTitle;
            ToolTip = Description;
            DataObject = this;
        }

        public string ViewId
        {
            get
            {
                return InputOutputViewId;
            }
        }

        public ViewStartup StartupOption
        {
            get
            {
                return ViewStartup.Default;
            }
        }

        public bool AllowMultipleOpen
        {
            get
            {
                return false;
            }
        }

        public string ProviderName
        {
            get
            {
                return "MEFViewProvider";
            }
        }

        public string DisabledText
        {
            get
            {
                return _disabledText;
            }
            set
            {
                // The change notification is raised on every set, even when the value is
                // unchanged.
                _disabledText = value;
                RaisePropertyChanged("DisabledText");
            }
        }

        public string Description
        {
            get
            {
                return SR.ToolDescription;
            }
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on each read and holds only DeviceModes.All.
                return new List<DeviceModes> { DeviceModes.All };
            }
        }

        public ViewDataMode DataMode
        {
            get
            {
                return ViewDataMode.DeviceOnlineAndParameterReadWrite;
            }
        }

        public bool IsViewApplicableForDevice(IDevice device)
        {
            // Reads device.Classifier directly, so callers must pass a device; the view applies
            // when the classifier passes the first product check and fails the second.
            return Products.IsOneOf(device.Classifier, 0) &&
                   !Products.IsOneOf(device.Classifier, 0x46);
        }

        public string Category
        {
            get
            {
                return "Root.SetupTools";
            }
        }

        public int CategoryIndex
        {
            get
            {
                return 200;
            }
        }

        #region Explicit interface method implementations

        /// <summary>See <see cref="IViewInfo.ToolTip"/>.</summary>
        object IViewInfo.ToolTip
        {
            get
            {
                // Exposes the ToolTip set in the constructor through IViewInfo's object-typed
                // member.
                return ToolTip;
            }
        }

        /// <summary>See <see cref="IViewInfo.ImageUri"/>.</summary>
        Uri IViewInfo.ImageUri
        {
            get
            {
                return ImageUri;
            }
        }

        #endregion
    }
}
