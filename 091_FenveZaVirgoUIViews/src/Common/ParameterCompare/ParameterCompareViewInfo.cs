namespace FenveZa.Virgo.UI.Views.Common.ParameterCompare
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using FenveZa.ActivityShell.UI.VisualStructure;
    using FenveZa.Common.Utils;
    using FenveZa.Devices;
    using FenveZa.Services.UI.Views;

    using Strings = FenveZa.Virgo.UI.Views.ParameterCompare.Strings;

    /// <summary>
    /// Provides information consumable by a host so that it knows where to get 
    /// the display logic for that particular view, how to put that view into a container (i.e. switching)
    /// as well as other helpful options.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IDeviceViewInfo))]
    [ExportDriveViewInfo("Virgo.UI.Views.Common.ParameterCompare.Info")]
    [Export(typeof(IViewInfo))]
    public class ParameterCompareViewInfo : VisualStructure, IDeviceViewInfo, IViewInfo2, IViewInfo
    {
        /// <summary>
        /// Save off the device
        /// </summary>
        private IDevice _device;

        /// <summary>
        /// The disabled text
        /// </summary>
        private string _disabledText;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterCompareViewInfo"/> class.
        /// </summary>
        public ParameterCompareViewInfo()
        {
            this.Text = Strings.SR.ViewTitle;
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/CompareDefaults.png");
            this.Description = Strings.SR.ViewDescription;
            this.ToolTip = Strings.SR.ViewToolTip;
            // DataObject refers back to this instance, so consumers of the visual structure's data
            // receive the view info itself.
            this.DataObject = this;
            // Parameterless construction starts with an empty, non-null dictionary. NonShared
            // means MEF builds a fresh instance for each import, so instances never share
            // arguments.
            this.Arguments = new Dictionary<string, object>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterCompareViewInfo"/> class.
        /// </summary>
        /// <param name="device">The device for the default comparison</param>
        /// <param name="arguments">Additional arguments passed in to the compare tool</param>
        public ParameterCompareViewInfo(IDevice device, IDictionary<string, object> arguments)
            : this()
        {
            // This stores the caller's dictionary instance rather than a copy, replacing the empty
            // one the default constructor created.
            this.Arguments = arguments;
            this.Device = device;
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>The parameter.</value>
        public IDevice Device
        {
            get
            {
                return this._device;
            }

            set
            {
                this._device = value;
            }
        }

        /// <summary>
        /// Gets the data mode.
        /// </summary>
        /// <value>The type of data to expect, all the sections or a single section</value>
        public ViewDataMode DataMode
        {
            get
            {
                return ViewDataMode.DeviceSelection;
            }
        }

        /// <summary>
        /// Gets the Device Family
        /// </summary>
        /// <value>Indicates the applicable devices for this view info</value>
        public string DeviceFamily
        {
            get
            {
                // "All" is reported to the host. Per-device filtering is done only by
                // IsViewApplicableForDevice.
                return "All";
            }
        }

        /// <summary>
        /// Returns true if a device is passed in.
        /// </summary>
        /// <param name="device">The IDevice to validate</param>
        /// <returns>True if the device is not null, false if it is.</returns>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // Any non-null device qualifies; family and mode play no part here.
            return !(device == null);
        }

        /// <summary>
        /// Gets the compatible modes.
        /// </summary>
        /// <value>The compatible modes.</value>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A new list is built on every call, so a caller that changes it does not affect
                // later calls.
                return new List<DeviceModes> { DeviceModes.All };
            }
        }
        #region Additional Members of IViewInfo

        /// <summary>
        /// Gets a value indicating whether [allow multiple open].
        /// </summary>
        /// <value><c>true</c> if [allow multiple open]; otherwise, <c>false</c>.</value>
        public bool AllowMultipleOpen
        {
            get
            {
                // The host is told to allow only one open instance of this view at a time.
                return false;
            }
        }

        /// <summary>
        /// Gets the Description as a string
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the name of the provider.
        /// </summary>
        /// <value>The name of the provider.</value>
        public string ProviderName
        {
            get
            {
                return "MEFViewProvider";
            }
        }

        /// <summary>
        /// Gets the primary option.
        /// </summary>
        /// <value>The primary option.</value>
        public ViewStartup StartupOption
        {
            get
            {
                return ViewStartup.PrimaryDock;
            }
        }

        /// <summary>
        /// Gets the view id.
        /// </summary>
        /// <value>The view id.</value>
        public string ViewId
        {
            get
            {
                return "Virgo.UI.Views.Common.ParameterCompare";
            }
        }

        /// <summary>
        /// Gets or sets the disabled text.
        /// </summary>
        /// <value>The disabled text.</value>
        public string DisabledText
        {
            get
            {
                return this._disabledText;
            }

            set
            {
                this._disabledText = value;
                // The name passed must match the property name exactly, or bindings to
                // DisabledText will not refresh.
                this.RaisePropertyChanged("DisabledText");
            }
        }

        #region Additional Members of IViewMetadata

        /// <summary>
        /// Gets the index as a zero based.
        /// </summary>
        public int CategoryIndex
        {
            // Change this to determine the tab that this displays on
            get
            {
                // This zero-based position works together with Category below to place the view.
                return 10;
            }
        }

        /// <summary>
        /// Gets the category name.
        /// </summary>
        public string Category
        {
            // Change this to determine the tab that this displays on
            get
            {
                return "Root.ParameterViews";
            }
        }

        /// <summary>
        /// Gets a dictionary of arguments used to instantiate a ViewModel or View
        /// </summary>
        public IDictionary<string, object> Arguments
        {
            get; 
            // Only the constructors replace the dictionary. Callers can still add or remove
            // entries in it.
            private set;
        }

        #endregion

        /// <summary>
        /// Gets the height of the header.
        /// </summary>
        /// <value>The height of the header.</value>
        public HostViewHeaderSize HostViewHeaderSize
        {
            get
            {
                return HostViewHeaderSize.Normal;
            }
        }

        /// <summary>
        /// Gets the required view host identifier.
        /// </summary>
        /// <value>The required view host identifier.</value>
        public string RequiredViewHostId
        {
            get
            {
                // An empty string means no particular view host is required.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the title format.
        /// </summary>
        /// <value>The title format.</value>
        public ViewTitleFormat TitleFormat
        {
            get
            {
                return ViewTitleFormat.Classic;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the tooltip informaton
        /// </summary>
        object IViewInfo.ToolTip
        {
            get
            {
                // This explicit implementation forwards to the base ToolTip, so reads and writes
                // through IViewInfo see the value set in the constructor.
                return base.ToolTip;
            }

            set
            {
                base.ToolTip = value;
            }
        }

        /// <summary>
        /// Gets the URI for the image
        /// </summary>
        Uri IViewInfo.ImageUri
        {
            get
            {
                // This forwards to the assembly-relative image URI set in the constructor.
                return this.ImageUri;
            }
        }

        /// <summary>
        /// Pass through so we can release things
        /// </summary>
        public override void Dispose()
        {
            // Clears the dictionary in place. When the two-argument constructor was used, this is
            // the caller's own dictionary, so the caller's instance is emptied too.
            this.Arguments.Clear();
            this._device = null;
            base.Dispose();
        }
    }
}
