/*
 * Describes the parameter compare view to the view host: its title, icon, category, identifier and
 * startup rules, and which devices it applies to. MEF creates it through the parameterless
 * constructor under both the IViewInfo and IDeviceViewInfo contracts. The second constructor
 * builds an instance for one device, using arguments supplied by the caller.
 */
namespace FenveZa.Virgo.UI.Views.ParameterCompare.ViewInfo
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using FenveZa.ActivityShell.UI.VisualStructure;
    using FenveZa.Common.Devices;
    using FenveZa.Common.Utils;
    using FenveZa.Devices;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.UI.Views.ParameterCompare.Strings;

    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    public class ParameterCompareViewInfo : VisualStructure, IDeviceViewInfo, IViewInfo2
    {
        private IDevice _device;
        private string _disabledText;

        // Just for MEF
        public ParameterCompareViewInfo()
        {
            Text = SR.ViewTitle;
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/CompareDefaults.png");
            Description = SR.ViewDescription;
            ToolTip = SR.ViewToolTip;
            DataObject = this;
            Arguments = new Dictionary<string, object>();
        }

        /// <summary>
        /// Runs the parameterless constructor first to set the display text. It then replaces the
        /// empty argument dictionary with the caller's and sets the device.
        /// </summary>
        public ParameterCompareViewInfo(IDevice device, IDictionary<string, object> arguments)
            : this()
        {
            Arguments = arguments;
            Device = device;
        }

        public override void Dispose()
        {
            // Clears the dictionary held in Arguments. After the second constructor this is the
            // caller's own object, since only the reference was assigned.
            Arguments.Clear();
            _device = null;
            base.Dispose();
        }

        //// Interfaces ////

        #region IViewInfo Members

        //// IDeviceInfo<IDevice> ////

        #region IDeviceViewInfo Members

        public ViewDataMode DataMode => ViewDataMode.Offline;

        public string DeviceFamily => "All";

        /// <summary>
        /// Any non-null device qualifies, whatever its family or mode, in line with the All family
        /// and All mode values.
        /// </summary>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            return device != null;
        }

        public IEnumerable<DeviceModes> CompatibleModes => new List<DeviceModes> { DeviceModes.All };

        #endregion IDeviceViewInfo Members

        //// IViewInfo ////

        public bool AllowMultipleOpen => false;

        public string Description { get; private set; }

        public string ProviderName => "MEFViewProvider";

        public ViewStartup StartupOption => ViewStartup.OnDemand;

        /// <summary>
        /// Constant identifier, the same for every instance.
        /// </summary>
        public string ViewId => "Virgo.UI.Views.Common.ParameterCompare";

        public string DisabledText
        {
            get
            {
                return _disabledText;
            }

            set
            {
                _disabledText = value;
                // RaisePropertyChanged is called on every assignment, even when the text is
                // unchanged.
                RaisePropertyChanged("DisabledText");
            }
        }

        public int CategoryIndex => 10;

        public string Category => "Root.ParameterViews";

        public IDictionary<string, object> Arguments { get; private set; }

        public HostViewHeaderSize HostViewHeaderSize => HostViewHeaderSize.Small;

        public string RequiredViewHostId => string.Empty;

        public ViewTitleFormat TitleFormat => ViewTitleFormat.TitleOnly;

        #endregion IViewInfo Members

        #region IDeviceViewInfo Members

        public IDevice Device { get => _device; set => _device = value; }

        #endregion IDeviceViewInfo Members
    }
}
