/*
 * Turns a view descriptor supplied by an extension into the host's view description. The
 * constructor copies the title, tooltip, icon, category index and data mode from the descriptor.
 * If the descriptor raises PropertyChanged, later changes are passed on to this object.
 * FromViewDescriptor is the factory that callers are expected to use: it chooses the widget
 * subclass when needed, then sets the category path, header size and compatible modes.
 * IsViewApplicableForDevice lets the host filter views per device in three steps: a blocked view
 * identifier, the descriptor's list of supported device classifiers, and finally the descriptor's
 * own check.
 */
using FenveZa.ActivityShell.Application;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.UI;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System;
using FenveZa.Services.UI.Views;
using DeviceModes = FenveZa.Services.UI.Views.DeviceModes;

namespace FenveZa.Connect.Extensions.Impl
{
    /// <summary>
    /// Descripteur des vues d'extensions offerts à l'application connect
    /// </summary>
    internal class CustomViewInfo : VisualStructure, IDeviceViewInfo, IProjectTreeView, IProjectActivityView, IProjectRibbonView
    {
        /// <summary>
        /// Le descripteur de la vue via <see cref="IConnectViewDescriptor"/>. 
        /// </summary>
        public IConnectViewDescriptor ViewDescriptor { get; protected set; }


        /// <summary>
        /// Default parameterless constructor
        /// </summary>
        public CustomViewInfo()
        {
            // The visual structure's data object is this info itself, so anything bound to
            // DataObject sees the ViewInfo members below.
            this.DataObject = this;
        }


        /// <summary>
        /// Constructeur a partir d'un descripteur de vue
        /// </summary>
        /// <param name="vd"></param>
        public CustomViewInfo(IConnectViewDescriptor vd) :this()
        {
            ViewDescriptor = vd;

            this.Text = vd.Title;
            this.ToolTip = vd.Tooltip;
            // Descriptors without an icon get the default 32x32 icon embedded in this assembly.
            this.ImageUri = vd.ImageUri ??
                            PackUriHelper.CreateAssemblyRelativeUri(@"Resources\defaultIcon_32x32.png");
            // The extension's data mode is translated to the host enum; for example Offline
            // becomes OfflineOnly.
            this.DataMode = ToHostDataMode(vd.DataMode);
            this.CategoryIndex = vd.CategoryIndex;

            // Only descriptors that implement INotifyPropertyChanged get live updates; for any
            // other descriptor, the values copied above stay fixed.
            if (vd is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += (sender, args) =>
                {
                    // A null args or an unlisted property name matches no case, so the change is
                    // ignored.
                    switch (args?.PropertyName)
                    {
                        case nameof(vd.Title):
                            this.Text = vd.Title;
                            break;
                        // Description reads straight through to the descriptor, so raising the
                        // notification is enough to refresh bindings.
                        case nameof(vd.Description):
                            this.RaisePropertyChanged($"{nameof(this.Description)}");
                            break;
                        case nameof(vd.Tooltip):
                            this.RaisePropertyChanged($"{nameof(ToolTip)}");
                            break;
                        case nameof(vd.ImageUri):
                            this.ImageUri = ViewDescriptor.ImageUri;
                            break;
                    }
                };
            }
        }

        /// <summary>
        /// Permet de construire des views infos à la volée pour les vues d'extension via la méthode. 
        /// Pour ce faire, nous devons avoir quelque chose qui implémente le contrat de description d'une vue d'extension. 
        /// </summary>
        /// <param name="vd"></param>
        /// <returns></returns>
        public static CustomViewInfo FromViewDescriptor(IConnectViewDescriptor vd)
        {
            // Widget descriptors produce a CustomWidgetInfo that also carries the group name;
            // every other descriptor produces a plain CustomViewInfo.
            var viewInfo = vd is IConnectWidgetDescriptor connectWidgetDescriptor
                ? new CustomWidgetInfo(connectWidgetDescriptor) { GroupName = connectWidgetDescriptor.GroupName }
                : new CustomViewInfo(vd);

            // Any category not listed here falls back to the same path as SetupTools.
            switch (vd.ViewCategory)
            {
                case ConnectViewCategory.SetupTools:
                    viewInfo.Category = "Root.SetupTools";
                    break;

                case ConnectViewCategory.Diagnostics:
                    viewInfo.Category = "Root.Diagnostics";
                    break;

                case ConnectViewCategory.Monitoring:
                    viewInfo.Category = "Root.Monitoring";
                    break;

                default:
                    viewInfo.Category = "Root.SetupTools";
                    break;
            }

            // NoHeader hides the host header; every other header style lets the host size it
            // automatically.
            viewInfo.HostViewHeaderSize = vd.HeaderStyle == ViewHeaderStyle.NoHeader
                ? HostViewHeaderSize.None
                : HostViewHeaderSize.AutoSize;

            // If CompatibleModes is null or empty, the loop never assigns, and the property keeps
            // its default null.
            if (vd.CompatibleModes != null)
            {
                List<FenveZa.Services.UI.Views.DeviceModes> modesList = new List<FenveZa.Services.UI.Views.DeviceModes>();
                foreach (var mode in vd.CompatibleModes)
                {
                    // Upper-casing makes the match case-insensitive, so "rfc-a" and "RFCA" both
                    // add RFC_A. Strings that match no case are skipped without error.
                    switch (mode.ToUpper())
                    {
                        case "OPENLOOP":
                        case "OPEN-LOOP":
                            modesList.Add(FenveZa.Services.UI.Views.DeviceModes.OpenLoop);
                            break;

                        case "RFC-A":
                        case "RFCA":
                            modesList.Add(FenveZa.Services.UI.Views.DeviceModes.RFC_A);
                            break;

                        case "RFC-S":
                        case "RFCS":
                            modesList.Add(FenveZa.Services.UI.Views.DeviceModes.RFC_S);
                            break;

                        case "REGEN":
                            modesList.Add(FenveZa.Services.UI.Views.DeviceModes.Regen);
                            break;

                        case "COMBINED":
                            modesList.Add(FenveZa.Services.UI.Views.DeviceModes.Combined);
                            break;

                        case "ALL":
                            modesList.Add(FenveZa.Services.UI.Views.DeviceModes.All);
                            break;
                    }
                    viewInfo.CompatibleModes = modesList;
                }
            }
            return viewInfo;
        }
        

        #region Implémentation IViewInfo

        /// <inheritdoc/> 
        public string ViewId => ViewDescriptor?.Identifier;

        /// <inheritdoc/> 
        public FenveZa.Services.UI.Views.ViewStartup StartupOption => FenveZa.Services.UI.Views.ViewStartup.Manual;

        /// <inheritdoc/> 
        public bool AllowMultipleOpen => false;

        /// <inheritdoc/> 
        public string ProviderName => "ConnectCustomViewProvider";

        /// <inheritdoc/>
        public string DisabledText
        {
            // No disabled text is ever given, and the setter discards any value it is passed.
            get => "";
            set { }
        }
        #endregion

        #region Implémentation IDeviceViewInfo

        /// <inheritdoc/> 
        public string Description => ViewDescriptor?.Description;

        /// <inheritdoc/> 
        public IDevice Device { get; set; }

        /// <inheritdoc/> 
        public HostViewHeaderSize HostViewHeaderSize { get; set; }

        /// <inheritdoc/> 
        public FenveZa.Services.UI.Views.ViewTitleFormat TitleFormat => FenveZa.Services.UI.Views.ViewTitleFormat.NameDotCategoryDotDevice;

        /// <inheritdoc/> 
        public string RequiredViewHostId => null;

        /// <inheritdoc/> 
        public IDictionary<string, object> Arguments => null;

        /// <inheritdoc/> 
        public string Category { get; internal set; }

        /// <inheritdoc/> 
        public int CategoryIndex { get; internal set; }

        /// <inheritdoc/> 
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // The blocked-identifier test runs first, so that view is rejected for matching
            // devices whatever the descriptor says.
            if (BlockOldMotorTool(ViewId, device)) return false;

            if (ViewDescriptor != null)
            {
                // A null array puts no limit on device classifiers. A non-null array rejects any
                // device whose classifier is not one of its entries, before the descriptor's own
                // check is even asked.
                int[] supportDevices = ViewDescriptor.SupportedDevices;
                if (supportDevices != null)
                {
                    if (!device.Classifier.IsOneOf(supportDevices))
                    {
                        return false;
                    }
                }

                // For a device that passes the classifier filter, the descriptor has the final
                // say.
                return ViewDescriptor.IsViewApplicableForDevice(device);
            }
            // Without a descriptor, the view is treated as applicable to any device.
            return true;
        }

        /// <inheritdoc/>
        public IEnumerable<DeviceModes> CompatibleModes { get; internal set; }

        public Services.UI.Views.ViewDataMode DataMode { get; internal set; }

        #endregion

        /// <summary>
        /// The host knows live, offline or both: offline-only and online-only extension modes map
        /// across, every other mode works on either.
        /// </summary>
        private static Services.UI.Views.ViewDataMode ToHostDataMode(ViewDataMode mode)
        {
            // For example, LiveOnly and RequiresOnlineDevice both map to the host's LiveOnly.
            // Every mode not listed here maps to Both.
            switch (mode)
            {
                case ViewDataMode.Offline: return Services.UI.Views.ViewDataMode.OfflineOnly;
                case ViewDataMode.LiveOnly:
                case ViewDataMode.RequiresOnlineDevice: return Services.UI.Views.ViewDataMode.LiveOnly;
                default: return Services.UI.Views.ViewDataMode.Both;
            }
        }

        /// <summary>
        /// <see cref="IDeviceViewInfo.IsViewApplicableForDevice(IDevice)"/>
        /// </summary>
        private static bool BlockOldMotorTool(string viewId, IDevice device)
        {
            // This is true only when the identifier is exactly this motor and feedback setup view
            // and the device reports either partial or full Cobalt support; any other view
            // identifier always yields false.
            return viewId == "FenveZa.MotorAndFeedbackSetup.Views.MotorAndFeedbackSetupView" &&
                   (device.IsPartialCobaltSupport() || device.IsFullCobaltSupport());
        }
    }

}
