using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.ViewInfo
{
    /// <summary>
    /// Exported under five contracts so each host list can discover the view. NonShared gives every
    /// importer its own instance, so DisabledText set through one import does not show in another.
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LogicFunctionViewInfo : VisualStructure, IDeviceViewInfo, IViewInfo, IProjectRibbonView, IProjectActivityView, IProjectTreeView
    {
        private string _disabledText;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicFunctionViewInfo"/> class
        /// </summary>
        public LogicFunctionViewInfo()
        {
            // Set the view texts.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/LogicFunctionIcon.png");
            Text = Strings.SR.LogicFunction;
            ToolTip = Strings.SR.LogicFunctionToolTip;
            DataObject = this;
        }

        #region IViewInfo members

        /// <summary>
        /// Gets the identifier for this view
        /// </summary>
        public string ViewId
        {
            get { return "Virgo.UI.Views.GT8.LogicFunction"; }
        }

        /// <summary>
        /// Gets the view startup option</summary>
        public ViewStartup StartupOption
        {
            get { return ViewStartup.StartOnViewSelection; }
        }

        /// <summary>
        /// Gets a value indicating whether a view is startable multiple times.
        /// </summary>
        public bool AllowMultipleOpen
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the identifier of the view provider that is responsible for this view.
        /// </summary>
        /// <remarks>
        /// It is not neccessary that the provider name is an existing service 
        /// It is intended only as hint for the workbench experience provider
        /// or inter UI team communication.
        ///</remarks>
        public string ProviderName
        {
            get { return "MEFViewProvider"; }
       }

        /// <summary>
        /// Gets the disabled text.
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
                // The notification name must match the property name exactly, or bound UI will not
                // refresh.
                RaisePropertyChanged("DisabledText");
            }
        }

        /// <summary>
        /// Gets the view description.
        /// </summary>
        public string Description
        {
            get { return Strings.SR.LogicFunctionToolTip; }
        }

        #endregion

        #region IDevicePropertyGridViewInfo members and members of related interfaces

        /// <summary>
        /// The device must not be null, since its Classifier is read directly. The view applies
        /// only when the classifier is a supported product and none of the excluded ones.
        /// </summary>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            return IsA(device.Classifier) && !IsNotA(device.Classifier);
        }

        /// <summary>
        /// Determines whether classifier is supported.
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns></returns>
        private static bool IsA(IClassifier classifier)
        {
            return classifier.IsOneOf(Product.GTDrive) || classifier.IsOneOf(Product.VendorDrive);
        }

        /// <summary>
        /// Determines whether the classifier is not supported.
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns></returns>
        private static bool IsNotA(IClassifier classifier)
        {
            // The exclusion list is checked after IsA, so a classifier that matches both lists is
            // rejected.
            return classifier.IsLanterixDrive()
                || classifier.IsOneOf(Product.Unidrive)
                || classifier.IsOneOf(Product.Gemini);
        }
        #endregion

        /// <summary>
        /// Gets a list of the view modes in which the view can be displayed.
        /// </summary>
        /// <remarks>Only applicable for device views.</remarks>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on every call, so a caller that modifies it does not affect
                // other callers.
                return new List<DeviceModes>
                    {
                        DeviceModes.Configuration,
                        DeviceModes.Monitoring,
                        DeviceModes.Commissioning
                    };
            }
        }

        /// <summary>
        /// Gets the data mode of the drive tool view.
        /// </summary>
        public ViewDataMode DataMode
        {
            get { return ViewDataMode.CurrentSettingsEnteringCurrentSetting; }
        }

        /// <summary>
        /// Gets the category
        /// </summary>
        public string Category
        {
            get { return "Root.SetupTools"; }            
        }

        /// <summary>
        /// Gets the position index.
        /// </summary>
        public int CategoryIndex
        {
            // This orders the view among the other views in the same Category.
            get { return 900; }            
        }

        /// <summary>
        /// Gets the view tooltip.
        /// </summary>
        object IViewInfo.ToolTip
        {
            get
            {
                // The explicit interface members forward to the base values set in the
                // constructor, so IViewInfo consumers see the same tooltip and image.
                return base.ToolTip;
            }
        }

        /// <summary>
        /// Gets the Uri to an image that represents the view globally in the UI.
        /// </summary>
        Uri IViewInfo.ImageUri
        {
            get
            {
                return ImageUri;
            }
        }
    }
}
