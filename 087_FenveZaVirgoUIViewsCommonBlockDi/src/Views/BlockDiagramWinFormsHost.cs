using AxValsaLia;
using ValsaLia;
using FenveZa.ActivityShell.Application.Languages;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Slots;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Views
{
    /// <summary>
    /// Winforms host for the Block Diagram.ocx.
    /// </summary>
    public partial class BlockDiagramWinFormsHost : UserControl, INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// These follow the COM VARIANT_BOOL convention, where true is -1 (all bits set) and false
        /// is 0. The control's info flags expect these values, not 1 and 0.
        /// </summary>
        private const short VariantTrue = -1;
        private const short VariantFalse = 0;
        private const string SendToScopeCmd = "SendToScopeCommand";

        #endregion

        #region Fields

        /// <summary>
        /// Holds the parameters this host has switched monitoring on for. Each appears at most
        /// once, so every SetMonitoring(this, true) and PropertyChanged subscription pairs with
        /// exactly one later release.
        /// </summary>
        private readonly List<IParameter> _monitoredParameters;

        // real belongings of this class - create and destroy.
        private IDevice _device;
        /// <summary>
        /// Holds the state passed on the previous ConfigurationStateChanged call, so the handler
        /// can tell when a change follows DatabaseLoad.
        /// </summary>
        private ConfigurationState _oldDeviceConfigurationState;

        private System.ComponentModel.IContainer components;

        #endregion

        #region Static Members

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #endregion

        #region Properties

        /// <summary> Gets the ILanguageManager object for the parent </summary>
        private ILanguageManager LanguageManager { get; }
        private ICommandManager CommandManager { get; }

        /// <summary> Gets or sets the parameters of the current device </summary>
        private IParameters Parameters { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockDiagramWinFormsHost" /> class.
        /// </summary>
        public BlockDiagramWinFormsHost()
        {
            LanguageManager = IoC.GetInstance<ILanguageManager>();
            // TryGetInstance is used here, so CommandManager may be null, and OnSendParameter then
            // does nothing.
            CommandManager = IoC.TryGetInstance<ICommandManager>();
            _monitoredParameters = new List<IParameter>();
            InitializeComponent();

            // Without a language manager, the control keeps its own default language.
            if(LanguageManager != null)
                this.axSelleTix1.Language = LanguageManager.CurrentLanguage.LanguageCode;

            this.axSelleTix1.ShowNavigationControls = false;
            this.axSelleTix1.ShowDiagramKeyButton = false;
            this.axSelleTix1.EditDialogEnabled = false;
            this.axSelleTix1.ParameterHelpAvailable = false;
            this.axSelleTix1.AppHelpAvailable = false;

            // Hook up event handlers
            this.axSelleTix1.ParameterInfoRequest += OnParameterInfoRequest;
            this.axSelleTix1.AddParametersToDataLoop += OnAddParametersToDataLoop;
            this.axSelleTix1.AddParameterToDataLoop += OnAddParameterToDataLoop;
            this.axSelleTix1.RemoveParameterFromDataLoop += OnRemoveParameterFromDataLoop;
            this.axSelleTix1.RemoveAllParametersFromDataLoop += OnRemoveAllParametersFromDataLoop;
            this.axSelleTix1.ParameterWriteRequest += OnParameterWriteRequest;
            this.axSelleTix1.DiagramChanged += OnDiagramChanged;
            this.axSelleTix1.ZoomLevelChanged += OnZoomLevelChanged;
            this.axSelleTix1.ParameterSelected += OnParameterSelected;
            this.axSelleTix1.ParameterEditRequest += OnParameterEditRequest;
            this.axSelleTix1.SendParameter += OnSendParameter;

            //////////////////////////////// Dialog box Display ///////////////////////////////////
            this.axSelleTix1.EditDialogEnabled = true;

            // Ensure arrow keys are passed to the control for navigation
            this.axSelleTix1.PreviewKeyDown += (o, e) =>
            {
                // WinForms treats arrow keys as focus-navigation keys and would not pass them to
                // the ActiveX control. Marking them as input keys lets the diagram receive them.
                if(e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                   e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    e.IsInputKey = true;
            };

            // -1 means no menu has been shown yet, so assigning Device does not request a diagram
            // until a menu is known.
            CurrentMenu = -1;
        }
        protected override CreateParams CreateParams
        {
            get
            {
                // Composited painting double-buffers this window and its child windows, which
                // reduces flicker when the hosted diagram redraws.
                CreateParams cp = base.CreateParams;
                cp.ExStyle = cp.ExStyle | 0x02000000;    // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Provide delegate for parameter selection event handler
        /// </summary>
        public delegate void ParameterSelectedHandler(object sender, IParameter parameter);

        /// <summary>
        /// Raised when the parameter selection changes.
        /// </summary>
        public event ParameterSelectedHandler ParameterSelected;

        /// <summary>
        /// Occurs when the ZoomLevel property has changed.
        /// </summary>
        public event System.EventHandler ZoomLevelChanged;

        /// <summary>
        /// Occurs when the diagram has changed.
        /// </summary>
        public event System.EventHandler DiagramChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        public IDevice Device
        {
            get => this._device;
            set
            {
                // Assigning the same device again is a no-op, so monitoring and the diagram
                // location are not reset.
                if(value != this._device)
                {
                    if(this._device != null)
                    {
                        this._device.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
                    }

                    // Monitoring must be released while Parameters is still set.
                    // RemoveAllParametersFromDataLoop returns early when Parameters is null, so
                    // clearing Parameters first would leave the old device's parameters monitored
                    // and subscribed.
                    if(this.Parameters != null)
                    {
                        this.RemoveAllParametersFromDataLoop();
                    }

                    this.Parameters = null;
                    this._device = null;

                    // A null device leaves no parameter source, and the handlers that check
                    // Parameters then return early.
                    if(value == null)
                        return;

                    this._device = value;

                    // DriveMode is taken from the device here and refreshed later in
                    // OnDeviceConfigurationStateChanged.
                    this.axSelleTix1.DriveMode = (short)this._device.Mode.Value;
                    this._device.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;

                    // Update the current diagrams Locations to show the drive/options ones
                    var diagramDir = System.IO.Path.Combine(SystemInfo.DeviceDataFilesPath,
                                                            "BlockDiagrams",
                                                            this._device.Classifier.Family.Value.ToString());
                    // Diagrams are looked up under the device data path in BlockDiagrams, then the
                    // family folder, with the product value as the subdirectory.
                    this.axSelleTix1.DiagramsLocation = diagramDir;
                    this.axSelleTix1.DiagramsSubDirectory = this._device.Classifier.Product.Value.ToString();

                    Log.Trace("Device setter. Diagram base directory: '{0}', subdir: {1}", diagramDir, this._device.Classifier.Product.Value.ToString());

                    // A missing directory is only logged; the device is still attached.
                    if(!System.IO.Directory.Exists(diagramDir))
                    {
                        Log.Trace("Diagram directory ({0}) does not exist!", diagramDir);
                    }

                    // Parameters becomes non-null only after the control has been configured for
                    // the new device.
                    this.Parameters = this._device;

                    // CurrentMenu holds the control's own MenuNo as reported by OnDiagramChanged,
                    // so it goes to the control unchanged rather than through DisplayMenu.
                    if(this.CurrentMenu >= 0)
                    {
                        this.axSelleTix1.DisplayMenu(this.CurrentMenu);
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the menu number of the diagram currently displayed.
        /// </summary>
        public int CurrentMenu { get; set; }

        /// <summary>
        /// Gets the current display zoom level for the diagram display.
        /// Negative values reduce the size of the display and positive values cause the display to
        /// be enlarged. Setting the value has no effect.
        /// </summary>
        public int ZoomLevel
        {
            get => this.axSelleTix1.ZoomLevel;
            set
            {
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Requests that the control displays the diagram associated with the specified menu number.
        /// Note it will not display the requested diagram until the control is live.
        /// </summary>
        /// <param name="menu">Menu to display.</param>
        public void DisplayMenu(int menu)
        {
            // productNumber stays 0 for drive menus and for empty slots, which leaves the menu
            // number unchanged.
            int productNumber = 0;
            int slotNumber = 0;

            // Menus 15-17 and 25-27, plus 21-23 for the two device names tested, map to slots 1-3.
            // For example, 16 and 26 both map to slot 2.
            if ((menu == 15) || (menu == 25) ||
                (((this._device.Classifier.DeviceName == "Elevator E200") ||
                  (this._device.Classifier.DeviceName == "Elevator E300")) && menu == 21))
            {
                slotNumber = 1;
            }
            else if ((menu == 16) || (menu == 26) ||
                     (((this._device.Classifier.DeviceName == "Elevator E200") ||
                       (this._device.Classifier.DeviceName == "Elevator E300")) && menu == 22))
            {
                slotNumber = 2;
            }
            else if ((menu == 17) || (menu == 27) ||
                     (((this._device.Classifier.DeviceName == "Elevator E200") ||
                       (this._device.Classifier.DeviceName == "Elevator E300")) && menu == 23))
            {
                slotNumber = 3;
            }

            if (slotNumber > 0)
            {
                ISlot slotIs = this._device.Slot(slotNumber);
                if ((slotIs != null) && (slotIs.Device != null))
                {
                    productNumber = slotIs.Device.Classifier.Product.Value;
                }
            }
            // Option diagrams are addressed as product * 100 + menu. For example, product 3 in
            // slot 1 with menu 15 gives 315, and an empty slot gives plain 15.
            var menuNo = productNumber * 100 + menu;

            this.axSelleTix1.DisplayMenu(menuNo);
        }


        /// <summary>
        /// Zooms into the diagram.
        /// </summary>
        public void ZoomIn()
        {
            this.axSelleTix1.ZoomIn();
        }

        /// <summary>
        /// Zooms out of the diagram.
        /// </summary>
        public void ZoomOut()
        {
            this.axSelleTix1.ZoomOut();
        }

        /// <summary>
        /// Gets if the host can zoom in.
        /// </summary>
        /// <returns>True if this host can zoom in;otherwise false</returns>
        public bool CanZoomIn()
        {
            return this.axSelleTix1.CanZoomIn;
        }

        /// <summary>
        /// Gets if the host can zoom out.
        /// </summary>
        /// <returns>True if this host can zoom out;otherwise false</returns>
        public bool CanZoomOut()
        {
            return this.axSelleTix1.CanZoomOut;
        }

        /// <summary>
        /// Performs a reset of the zoom.
        /// </summary>
        public void ZoomReset()
        {
            this.axSelleTix1.ZoomReset();
        }

        /// <summary>
        /// Returns true if the control can show a diagram/option/binding key list.
        /// Some operations such as zooming, paning and dialog box editing disable
        /// this. This makes it possible to change screen orientation of the control
        /// to see the diagram in greater detail or enable dialog box editing with a
        /// large diagram. The standard button bar on the Block Diagram handles this
        /// seamlessly, however
        /// you may want to use this as a prompt to your code to decided when to show a list button.
        /// </summary>
        /// <returns>True if this port can show the diagram key</returns>
        public bool CanShowDiagramKey()
        {
            return this.axSelleTix1.CanShowDiagramKey;
        }

        /// <summary>
        /// Returns true if the control is displaying the diagram/option/binding key list and return to control diagram choice.
        /// If you call when not displaying the key list the call is ignored.
        /// The standard control Button Bar toggles this state when the key button is pressed.
        /// </summary>
        /// <returns>True if this port is showing the diagram key</returns>
        public bool IsShowingDiagramKey()
        {
            return this.axSelleTix1.IsShowingDiagramKey;
        }

        /// <summary>
        /// Toggles the display of the diagram on and off.
        /// If diagramnis currently being displayed it goes back to list selection display.
        /// If list selection is displayed returns back to diagram, if currently displayed the selected diagram automatically.
        ///
        /// The standard button toggles this.
        /// You can use this method yourself if you wish to hide the Button Bar control for example but still use the key.
        /// </summary>
        public void ShowKey(bool show)
        {
            this.axSelleTix1.ShowDiagramKey(show);
        }

        /// <summary>
        /// Returns true if the control has more than one diagram in the history list.
        /// </summary>
        /// <returns>The result of the can navigate back call</returns>
        public bool CanNavigateBack()
        {
            return this.axSelleTix1.CanNavigateBack;
        }

        /// <summary>
        /// Return to the previous diagram,option diagram or binding information diagram.
        /// </summary>
        public void NavigateBack()
        {
            this.axSelleTix1.NavigateBack();
        }

        /// <summary>
        /// Checks if a menu has a diagram
        /// </summary>
        /// <param name="menuNumber">menu number of the sub product to check for the diagram</param>
        /// <returns>true if a diagram is availabe for given menu number</returns>
        public bool HasMenuDiagram(int menuNumber)
        {
            bool result = false;

            try
            {
                // Convert.ToInt16 throws OverflowException outside -32768..32767, so such menu
                // numbers are reported as having no diagram.
                var menuID = System.Convert.ToInt16(menuNumber);
                result = this.axSelleTix1.HasMenuDiagram(menuID);
            }
            catch (Exception)
            {
                // not a correct menu number, so assume no diagram for this menu
            }
            return result;
        }

        /// <summary>
        /// Checks if a menu has an Option diagram
        /// </summary>
        /// <param name="optionID">diagram option index</param>
        /// <param name="menuNumber">menu number of the sub product to check for the diagram</param>
        /// <returns>true if a diagram is available for given menu and option index</returns>
        public bool HasOptionMenuDiagram(int optionID, int menuNumber)
        {
            bool result = false;

            try
            {
                // Any exception from the control is treated as no diagram being available.
                result = this.axSelleTix1.HasOptionMenuDiagram(optionID, menuNumber);
            }
            catch (Exception)
            {
                // missing, invalid option id or any other error
            }
            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called when the diagram changes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDiagramChanged(object sender, EventArgs e)
        {
            // Exit the call if the key is being shown
            if (this.axSelleTix1.IsShowingDiagramKey)
            {
                // While the key list is shown, CurrentMenu and listeners keep the last diagram's
                // menu.
                return;
            }

            this.CurrentMenu = this.axSelleTix1.MenuNo;
            // PropertyChanged and DiagramChanged are both raised after CurrentMenu holds the new
            // value, so handlers read the updated menu.
            this.RaisePropertyChanged("CurrentMenu");

            if (this.DiagramChanged != null)
            {
                this.DiagramChanged(this, e);
            }
        }


        /// <summary>
        /// Called when zoom level changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnZoomLevelChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("ZoomLevel");

            if(this.ZoomLevelChanged != null)
            {
                this.ZoomLevelChanged(this, e);
            }
        }

        /// <summary>
        /// Answers the control's request for parameter metadata. Each address encodes menu * 1000 +
        /// parameter, so 5012 is menu 5, parameter 12. One UpdateParameterInfo call is made per
        /// address, with IsValid false when the parameter is missing or hidden.
        /// </summary>
        private void OnParameterInfoRequest(object sender, _ISelleTixEvents_ParameterInfoRequestEvent e)
        {
            if (this.Parameters == null)
            {
                // With no device, no UpdateParameterInfo call is made for any address.
                return;
            }

            foreach (int address in e.parameterNumbers)
            {
                var info = new ParameterInfo();
                var menu = address / 1000;
                var parameter = address % 1000;

                var url = "";

                info.MenuNumber = menu;
                info.ParameterNumber = parameter;

                // Locate the parameter - check all menus for this device - include options
                var p = this.Parameters[menu, parameter];
                // For an option device, a parameter not found on the option is looked up in its
                // parent drive's menu.
                if (p == null)
                {
                    var option = _device as IOption;
                    if(option != null)
                    {
                        p = option.ParentDrive.Menu(menu).Parameter(parameter);
                    }
                }

                // Hidden parameters are reported as invalid, the same as missing ones.
                if ((p != null) && (p.Visible == true))
                {
                    var devBase = _device as IDeviceBase;
                    if (devBase != null)
                    {
                        // url stays empty when the device is not an IDeviceBase or has no
                        // connection settings.
                        url = devBase.ConnectionSettings?.Address.PrimaryAddress;
                    }

                    info.IsValid = BlockDiagramWinFormsHost.VariantTrue;
                    info.AddedToDataLoop = BlockDiagramWinFormsHost.VariantFalse;

                    // Monitoring is added only when the request flags ask for it. AddedToDataLoop
                    // is then true even if the parameter was already monitored.
                    if ((e.flags & enmParameterInfoRequestFlags.ParamInfoAddToDataLoop) != 0)
                    {
                        if (!this._monitoredParameters.Contains(p))
                        {
                            p.SetMonitoring(this, true);
                            this._monitoredParameters.Add(p);
                            p.PropertyChanged += OnParameterPropertyChanged;
                        }

                        info.AddedToDataLoop = BlockDiagramWinFormsHost.VariantTrue;
                    }
                    info.Type = p.Type == ParameterType.String ? enmParameterType.ParTypeString : (enmParameterType)p.Type;
                    info.Caption = p.Caption;
                    info.Description = p.Caption;
                    info.Units = p.UnitSymbol;
                    // These are sent in fixed-point form, as are CurrentValue and the updates sent
                    // from OnParameterPropertyChanged.
                    info.Minimum = (int)p.Minimum.FixedPointValue;
                    info.Maximum = (int)p.Maximum.FixedPointValue;
                    info.Default = (int)p.Default.FixedPointValue;
                    info.Precision = (ushort)p.Precision;
                    info.Readable = (p.Readable == true) ? VariantTrue : VariantFalse;
                    info.Writable = (p.Writeable == true) ? VariantTrue : VariantFalse;
                    info.Protected = (p.Protected == true) ? VariantTrue : VariantFalse;
                    info.Cloneable = (p.Cloneable == true) ? VariantTrue : VariantFalse;
                    info.NoDefault = (p.NoDefault == true) ? VariantTrue : VariantFalse;
                    info.Destination = (p.Destination == true) ? VariantTrue : VariantFalse;
                    info.RatingDependent = (p.RatingDepedent == true) ? VariantTrue : VariantFalse;

                    info.DisplayFormat = (enmDisplayFormats)p.DisplayFormat;
                    info.CurrentValue = p.Value.FixedPointValue;

                    // This property should not need to be set if dot is sticky.
                    var property = p.Property("Size");
                    // Size comes from a constant "Size" property when one exists; any other kind
                    // of property falls back to 32.
                    if (property is IConstantValueProperty)
                    {
                        info.Size = (ushort)(double)((IConstantValueProperty)property).Value;
                    }
                    else
                    {
                        info.Size = 32; // default is Long
                    }

                    // Enum parameters send their mnemonic list first. Every valid parameter's list
                    // ends with the entry of value 999 that carries the connection address.
                    if (p.Type == ParameterType.Enum)
                    {
                        var enumList = new List<ParameterEnumInfo>();

                        foreach (IEnum e1 in p.MnemonicCaptionList)
                        {
                            var pEnum = new ParameterEnumInfo();
                            pEnum.Value = (int)e1.Value;
                            pEnum.ShortString = e1.Name;
                            enumList.Add(pEnum);
                        }

                        // Always add "To connect to a parameter" option
                        var pEnum1 = new ParameterEnumInfo();
                        pEnum1.Value = 999;
                        pEnum1.ShortString = url;
                        enumList.Add(pEnum1);
                        info.EnumValues = enumList.ToArray();
                    }
                    else
                    {
                        var enumList = new List<ParameterEnumInfo>();

                        // Always add "To connect to a parameter" option
                        var pEnum1 = new ParameterEnumInfo();
                        pEnum1.Value = 999;
                        pEnum1.ShortString = url;
                        enumList.Add(pEnum1);
                        info.EnumValues = enumList.ToArray();
                    }
                }
                else
                {
                    info.IsValid = VariantFalse;
                }
                this.axSelleTix1.UpdateParameterInfo(info);
            }
        }

        private void OnAddParameterToDataLoop(object sender, _ISelleTixEvents_AddParameterToDataLoopEvent e)
        {
            if (this.Parameters == null)
            {
                return;
            }

            // Unknown addresses are ignored, and a parameter that is already monitored is not
            // subscribed twice.
            var p = this.Parameters[e.menu, e.parameter];

            if (p != null)
            {
                if (!this._monitoredParameters.Contains(p))
                {
                    p.SetMonitoring(this, true);
                    this._monitoredParameters.Add(p);
                    p.PropertyChanged += OnParameterPropertyChanged;
                }
            }
        }

        private void OnAddParametersToDataLoop(object sender, _ISelleTixEvents_AddParametersToDataLoopEvent e)
        {
            if (this.Parameters == null)
            {
                return;
            }

            foreach (int address in e.parameterNumbers)
            {
                // The address uses the same menu * 1000 + parameter encoding as
                // OnParameterInfoRequest.
                var p = this.Parameters[address / 1000, address % 1000];
                if (p != null)
                {
                    if (!this._monitoredParameters.Contains(p))
                    {
                        p.SetMonitoring(this, true);
                        this._monitoredParameters.Add(p);
                        p.PropertyChanged += OnParameterPropertyChanged;
                    }
                }
            }
        }

        private void OnRemoveParameterFromDataLoop(object sender, _ISelleTixEvents_RemoveParameterFromDataLoopEvent e)
        {
            if (this.Parameters == null)
            {
                return;
            }

            var p = this.Parameters[e.menu, e.parameter];
            if (p != null)
            {
                // Only parameters in _monitoredParameters are released, so each release matches an
                // earlier SetMonitoring(this, true).
                if (this._monitoredParameters.Contains(p))
                {
                    p.SetMonitoring(this, false);
                    this._monitoredParameters.Remove(p);
                    p.PropertyChanged -= OnParameterPropertyChanged;
                }
            }
        }

        private void OnRemoveAllParametersFromDataLoop(object sender, EventArgs e)
        {
            this.RemoveAllParametersFromDataLoop();
        }

        private enmParameterStatus OnParameterWriteRequest(object sender, _ISelleTixEvents_ParameterWriteRequestEvent e)
        {
            // With no device the result is a general failure, while an unknown address gives
            // ErrorUnknown.
            if (this.Parameters == null)
            {
                return enmParameterStatus.ErrorGeneralFail;
            }

            var p = this.Parameters[e.menu, e.parameter];
            if (p != null)
            {
                // Ok, CommsTimeout, OverRange and ReadOnly map one-to-one. CommsNotImplemented
                // maps to ErrorUnknown, and any other status maps to ErrorGeneralFail.
                var result = p.SetValue(new PValue(e.value, e.dpos));

                if (result == ValueStatus.Ok)
                {
                    return enmParameterStatus.Success;
                }
                if (result == ValueStatus.CommsTimeout)
                {
                    return enmParameterStatus.ErrorTimeout;
                }
                if (result == ValueStatus.OverRange)
                {
                    return enmParameterStatus.ErrorOverrange;
                }
                if (result == ValueStatus.ReadOnly)
                {
                    return enmParameterStatus.ErrorReadOnly;
                }
                if (result == ValueStatus.CommsNotImplemented)
                {
                    return enmParameterStatus.ErrorUnknown;
                }
                return enmParameterStatus.ErrorGeneralFail;
            }
            return enmParameterStatus.ErrorUnknown;
        }

        private void OnParameterSelected(object sender, _ISelleTixEvents_ParameterSelectedEvent e)
        {
            if (this.Parameters == null)
            {
                return;
            }

            var p = this.Parameters[e.menu, e.parameter];
            if (p != null)
            {
                // ParameterSelected is raised only for addresses that the current device resolves.
                if (this.ParameterSelected != null)
                {
                    this.ParameterSelected(this, p);
                }
            }
        }

        private void OnParameterEditRequest(object sender, _ISelleTixEvents_ParameterEditRequestEvent e)
        {
            if (this.Parameters == null)
            {
                return;
            }

            var p = this.Parameters[e.menu, e.parameter];
        }

        private void OnSendParameter(object sender, _ISelleTixEvents_SendParameterEvent e)
        {
            // Nothing happens when no command manager is available or no command named
            // SendToScopeCommand is registered.
            var cmd = this.CommandManager?.GetCommandByName(SendToScopeCmd);
            if(cmd != null)
            {
                IParameter p = this._device.Parameter(e.menu, e.parameter);
                if(p != null)
                {
                    // The context carries the device, the single selected parameter and this host.
                    var commandContext = new SendToFileCommandContext(this._device, new[] {p}, this);
                    cmd.Execute(commandContext);
                }
            }
        }


        /// <summary>
        /// Called on change of monitored parameter value.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes reach the diagram, and other notifications are ignored. The
            // sender is always an IParameter, because this handler is attached only in the
            // data-loop methods.
            if (e.PropertyName == "Value")
            {
                var parameter = (IParameter)sender;
                this.axSelleTix1.UpdateParameterValue(parameter.MenuNumber, parameter.Number, parameter.Value.FixedPointValue);
            }
        }

        /// <summary>
        /// Removes the monitoring from all parameters that may or may not be on the block diagram.
        /// Typically called when switching device instances.
        /// </summary>
        private void RemoveAllParametersFromDataLoop()
        {
            // This returns early when Parameters is null, so code that drops the device must call
            // it before clearing Parameters.
            if (this.Parameters == null)
            {
                return;
            }

            foreach (var p in this._monitoredParameters)
            {
                p.SetMonitoring(this, false);
                p.PropertyChanged -= OnParameterPropertyChanged;
            }
            // The list is cleared after the loop, because a List cannot be modified while it is
            // being enumerated.
            this._monitoredParameters.Clear();
        }

        /// <summary>
        /// Updates the block diagram mode when a transition from the database load state is made.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnDeviceConfigurationStateChanged(ConfigurationState state)
        {
            // Detect transition from DatabaseLoad to Complete
            if(_oldDeviceConfigurationState == ConfigurationState.DatabaseLoad)
            {
                // DriveMode is re-read only on the first state change after DatabaseLoad; other
                // transitions leave it unchanged.
                if((this._device != null) && (this._device.Mode != null))
                {
                    this.axSelleTix1.DriveMode = (short)this._device.Mode.Value;
                }
            }
            // The state is stored on every call so the next call can tell whether it follows
            // DatabaseLoad.
            _oldDeviceConfigurationState = state;
        }

        #endregion

        #region System.ComponentModel.INotifyPropertyChanged Members

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="prop">The prop.</param>
        private void RaisePropertyChanged(string prop)
        {
            // The handler is copied to a local first, so one removed between the null check and
            // the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.axSelleTix1 = new AxValsaLia.AxSelleTix();
            ((System.ComponentModel.ISupportInitialize)(this.axSelleTix1)).BeginInit();
            this.SuspendLayout();
            //
            // axSelleTix1
            //
            this.axSelleTix1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.axSelleTix1.Enabled = true;
            this.axSelleTix1.Location = new System.Drawing.Point(0, 0);
            this.axSelleTix1.Name = "axSelleTix1";
            this.axSelleTix1.TabIndex = 0;
            //
            // BlockDiagramWinFormsHost
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axSelleTix1);
            this.Name = "BlockDiagramWinFormsHost";
            ((System.ComponentModel.ISupportInitialize)(this.axSelleTix1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
