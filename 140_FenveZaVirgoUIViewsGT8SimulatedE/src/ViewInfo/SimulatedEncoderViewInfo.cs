using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewInfo
{
    /// <summary>
    /// The class is exported under five contracts, so one class serves as the view, device,
    /// activity, ribbon and tree entry. NonShared gives each import its own instance.
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SimulatedEncoderViewInfo : VisualStructure, IDeviceViewInfo, IProjectRibbonView, IProjectActivityView, IProjectTreeView
    {
        /// <summary>
        /// The text shown when the view is disabled.
        /// </summary>
        private string _disabledText;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulatedEncoderViewInfo"/> class.
        /// </summary>
        public SimulatedEncoderViewInfo()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/EncSimIcon.png");
            Text = SR.SimulatedEncoderSetupTitle;
            ToolTip = SR.SimulatedEncoderSetupToolTip;
            // The data object is this instance itself.
            DataObject = this;
        }

        /// <summary>
        /// Gets the data mode for this view.
        /// </summary>
        public ViewDataMode DataMode
        {
            get
            {
                return ViewDataMode.Cache;
            }
        }

        /// <summary>
        /// Checks to see if the view provided is appropriate for the device provided.
        /// </summary>
        /// <param name="device">Device to check.</param>
        /// <returns>True if the view is an appropriate view, false otherwise.</returns>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // All conditions must hold. The device must be in IdvdAxis1, must belong to none of
            // the listed excluded product sets, and must not have full Cobalt support. A null
            // device throws.
            return 
                device.Classifier.IsOneOf(Products.IdvdAxis1) &&
                !device.Classifier.IsOneOf(Products.Hdus) &&
                !device.Classifier.IsOneOf(Products.IMPulse) &&
                !device.Classifier.IsOneOf(Products.IMPulseViPC) &&
                !device.Classifier.IsOneOf(Products.IMPulseAderis) &&
                !device.Classifier.IsOneOf(Products.IMotionDocumentStart) &&
                !device.Classifier.IsOneOf(Products.IMPulseEtherCAT) &&
                !device.Classifier.IsOneOf(Products.LanterixDrives) &&
                !device.IsFullCobaltSupport();
        }

        /// <summary>
        /// Gets the view modes that this view supports.
        /// </summary>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            get 
            {
                // A new list is built on every read.
                return new List<DeviceModes> { DeviceModes.Offline, DeviceModes.Online };
            }
        }

        /// <summary>
        /// Gets whether the view supports multiple instances. Can this view be instantiated more than once or will only one instance ever be displayed.
        /// </summary>
        public bool AllowMultipleOpen
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the the description for this view.
        /// </summary>
        public string Description
        {
            get
            {
                return SR.SimulatedEncoderSetupViewDescription;
            }
        }

        /// <summary>
        /// Gets the export name for the view. This uniquely identifies the type of view being returned.
        /// </summary>
        public string ProviderName 
        {
            get
            {
                return "MEFViewProvider"; //Must use constant so refactoring does not cause incompatibility between software and system definitions.
            }
        }

        /// <summary>
        /// Gets whether the view will start up floating or docked.
        /// </summary>
        public ViewStartup StartupOption
        {
            get
            {
                return ViewStartup.Tab;
            }
        }

        /// <summary>
        /// Gets the display Id which is used in ProjectManagement to identify the view instance.
        /// </summary>
        public string ViewId
        {
            get { return @"Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup"; } //Must use literal for naming convention enforcement
        }

        /// <summary>
        /// Gets or sets the disabled text.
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
                // The string must match the property name exactly, or bindings will not refresh.
                RaisePropertyChanged("DisabledText");
            }
        }

        /// <summary>
        /// All Setup Tools are at Root.SetupTools so no point in having this as a configurable item - all Setup Tools belong together.
        /// </summary>
        public string Category
        {
            get { return @"Root.SetupTools"; } //Must use literal path for naming convention enforcement
        }

        /// <summary>
        /// This is the index of the category in the project tree's Root.SetupTools category.
        /// </summary>
        public int CategoryIndex
        {
            get { return 9999; }
        }
    }
}
