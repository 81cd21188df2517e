using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Ribbon;

using FenveZa;
using FenveZa.Common.Devices;
using FenveZa.Common.Weak;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using UniM_Support.DeviceCommandHandlers;

namespace FenveZa.Virgo.Drive.UniM.UI
{
    /// <summary>
    /// Dialog for restoring the device to default values.
    /// </summary>
    public partial class DefaultDialog : RibbonWindow, INotifyPropertyChanged
    {
        private IDevice _device;
        
        /// <summary>
        /// Returns a string with a summary of the current device configuration (mode and region).
        /// </summary>
        public string CurrentConfigurationSummary
        {
            get
            {
                return _device != null
                       ? _device.Mode.Caption + Environment.NewLine + _device.Region.Caption
                       : "?";
            }
        }

        #region Constructors

        
        /// <summary>
        /// Default constructor - use explicit constructor with parameter instead.
        /// </summary>
        public DefaultDialog()
        {
            InitializeComponent();
            
            // The dialog is its own binding source, so property change names must match the bound
            // property names exactly.
            DataContext = this; // For binding support - most properties not wrapped in viewmodel
        }

        public DefaultDialog(IDevice device) : this()
        {
            Device = device;
            
            // If we have an online connection which is NOT Modbus/TCP (Ethernet) then we CAN keep the option parameter values
            // otherwise, we don't to preserve network connection!
            if (device.ValueProvider != null)
            {
                var connection = device.ValueProvider as IConnection;
                // A connection that is not an IConnection, such as an offline value provider,
                // still allows keeping option values; only the Ethernet protocol blocks it. With
                // no value provider at all the flag stays false.
                CanKeepOptionParameters = connection == null || connection.Settings.Protocol != Protocol.Ethernet;
            }
        }

     
        #endregion
        #region Properties

        /// <summary>
        /// Gets/sets the device for this dialog.
        /// </summary>
        public IDevice Device
        {
            get
            {
                return _device;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                // Setting the same device again returns early, so monitoring is not subscribed
                // twice.
                if (value == _device)
                    return; // Already attached to this device - no change

              
                _device = value;

                // Monitor DriveActive if device is online
                if (_device.OnlineState == OnlineState.Online)
                {
                    // DriveActive is only watched while online; offline devices are always treated
                    // as not enabled.
                    _driveActiveParameter = _device.Parameter("DriveActive");
                    if (_driveActiveParameter != null)
                    {
                        _driveActiveParameter.PropertyChanged += OnDriveActiveParameterPropertyChanged;
                
                        // Monitoring is tied to this dialog as owner and must be switched off
                        // again in OnClosed.
                        _driveActiveParameter.SetMonitoring(this, true);
                        IsDriveEnabled = _driveActiveParameter.Value.AsBool;
                    }
                    else
                    {
                        IsDriveEnabled = false;
                    }    
                }
                else
                {
                    IsDriveEnabled = false;
                }
              
                // Save and power cycle applies only to LANTERIX drives that are online, because it goes
                // through the live value provider.
                IsSaveAndPowerCycleRequired = IsLanterixDrive(_device.Classifier) && _device.OnlineState == OnlineState.Online;
                // An empty property name tells WPF bindings that every property may have changed,
                // including CurrentConfigurationSummary.
                RaisePropertyChanged("");
            }
        }

        /// <summary>
        /// True if there is a chance the configure action could kill comms with the device.
        /// </summary>
        public bool PossibleCommsLoss { get; set; }

        public bool IsDriveEnabled
        {
            get
            {
                return _isDriveEnabled;
            }
            private set
            {
                if (value == _isDriveEnabled) return;
                _isDriveEnabled = value;
                RaisePropertyChanged("IsDriveEnabled");
            }
        }

        /// <summary>
        /// Set to true to show the "keep option parameter values" checkbox on the dialog.
        /// </summary>
        public bool CanKeepOptionParameters { get; set; }

        /// <summary>
        /// Gets set to true when the user checks the "keep option param values" checkbox.
        /// </summary>
        public bool KeepOptionParameters { get; set; }

        public bool IsReconfiguring
        {
            get
            {
                return _isReconfiguring;
            }
            private set
            {
                _isReconfiguring = value;
                RaisePropertyChanged("IsReconfiguring");
            }
        }

        /// <summary>
        /// True if a save and power cycle will be needed to make the default
        /// config stick.
        /// </summary>
        public bool IsSaveAndPowerCycleRequired { get; private set; }

        #endregion
        #region Event Handlers
        
        /// <summary>
        /// Event fired when anything on this object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are held weakly, so a subscriber does not keep the dialog alive; callers
            // must keep their own reference to the handler.
            add { WeakEventManager.AddEventHandler(value, "PropertyChanged"); }
            remove { WeakEventManager.RemoveEventHandler(value, "PropertyChanged"); }
        }

        private readonly FenveZa.Common.Weak.WeakEventManager WeakEventManager = new FenveZa.Common.Weak.WeakEventManager();
        private bool _isReconfiguring;
        private IParameter _driveActiveParameter;
        private bool _isDriveEnabled;

        private void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            WeakEventManager.HandleEvent("PropertyChanged", new object[] { this, new PropertyChangedEventArgs(propertyName) });    
        }
        #endregion
        #region Methods

        /// <summary>
        /// Return true if the drive classifier represents a LANTERIX power stage.
        /// </summary>
        private static bool IsLanterixDrive(IClassifier classifier)
        {
            // Both named products and plain classifier numbers count; a classifier matching any
            // one of them is treated as LANTERIX.
            return Products.IsOneOf(classifier, Products.UniMDriveEsV4AccPlus ) ||
                   Products.IsOneOf(classifier, Products.UniMDriveEsV4AccPro ) ||
                   Products.IsOneOf(classifier, Products.UniMDriveEsV4EnhancedCT ) ||
                   Products.IsOneOf(classifier, Products.UniMDriveEsV4EnhancedElevator ) ||
                   Products.IsOneOf(classifier, Products.UniMDriveEsV4EnhancedPos400 ) ||
                   Products.IsOneOf(classifier, Products.UniMDriveEsV4EnhancedPos480 ) ||
                   Products.IsOneOf(classifier, Products.UniMDriveEsV4EnhancedPosn ) ||
                   Products.IsOneOf(classifier, Products.UniMDriveEsV4EnhancedCtStack ) ||
                   Products.IsOneOf(classifier, 57) ||
                   Products.IsOneOf(classifier, 58) ||
                   Products.IsOneOf(classifier, 59) ||
                   Products.IsOneOf(classifier, 60) ||
                   Products.IsOneOf(classifier, 61) ||
                   Products.IsOneOf(classifier, 62) ||
                   Products.IsOneOf(classifier, 63) ||
                   Products.IsOneOf(classifier, 64) ||
                   Products.IsOneOf(classifier, 65) ||
                   Products.IsOneOf(classifier, 66) ||
                   Products.IsOneOf(classifier, 67) ||
                   Products.IsOneOf(classifier, 68);
 
        }

        private void OnApply(object sender, RoutedEventArgs e)
        {
            // Lock up ui while we run "DEF"
            IsReconfiguring = true;
            Mouse.OverrideCursor = Cursors.Wait;
            // Running an empty Background-priority callback lets pending rendering finish first,
            // so the wait cursor and busy state appear before the blocking Default call.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
            
            // Default runs synchronously on the UI thread, and the UI stays frozen until it
            // returns.
            _device.Default(_device.Region, KeepOptionParameters ? DefaultScope.KeepOptionBoardSet : DefaultScope.AllSet);

            // Now use saveToValueProvider to power cycle drive:
            if(IsSaveAndPowerCycleRequired)
            {
                #region Save User Program

                // Passing true makes the save also power cycle the drive, which is needed for the
                // defaults to take effect on LANTERIX drives.
                _device.SaveToValueProvider(true);

                #endregion Save User Program
                // Gives the drive 3 seconds to restart before the dialog closes; the UI thread
                // stays blocked for that time.
                System.Threading.Thread.Sleep(3000);
            }

            IsReconfiguring = false;
            Mouse.OverrideCursor = null;
                        
            // Setting DialogResult also closes a dialog shown modally; Close covers the non-modal
            // case.
            DialogResult = true;
            Close();
        }

        private void OnDriveActiveParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var parameter = sender as IParameter;
            if (parameter == null) return;
            // Only changes to Value update the enabled state; other property notifications are
            // ignored.
            if (e.PropertyName == "Value")
            {
                IsDriveEnabled = parameter.Value.AsBool;
            }
        }

        private void ChangeSettings(object sender, RoutedEventArgs e)
        {
            var x = new ChangeModeHandler();
            // Opens the mode change dialog over the main window; a confirmed mode change also
            // closes this dialog with success.
            if (x.Execute(_device))
            {
                this.DialogResult = true;
                Close();    
            }
        }

        protected override void OnClosed(System.EventArgs e)
        {
            if (_driveActiveParameter != null)
            {
                // Unsubscribe and stop monitoring so the parameter no longer holds a reference to
                // this closed dialog.
                _driveActiveParameter.PropertyChanged -= OnDriveActiveParameterPropertyChanged;
                _driveActiveParameter.SetMonitoring(this, false);
            }

            // Clearing the device makes CurrentConfigurationSummary return "?" after close.
            _device = null;
            
            base.OnClosed(e);
        }
        #endregion

    }
}
