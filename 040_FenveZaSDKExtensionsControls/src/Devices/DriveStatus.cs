/*
 * Shows a drive's status flags as a list of LEDs, one entry for each enabled Display flag whose
 * parameter the device has. PopulateStuff maps each device parameter name to a predicate that
 * reads the matching Display flag. GenerateNewStatusParameters runs when ConnectViewHost or
 * ParameterModelFactory changes, when the device's online state changes, and when any Display flag
 * changes. It builds a StatusList for ConnectViewHost.Device, or rebuilds the existing list in
 * place when the device is the same one. The control and the list share one dictionary whose
 * lambdas read the control's flags only when invoked, so each flag's value is taken at rebuild
 * time.
 */
using FenveZa.SDK.Extensions.Controls.Converters;
using FenveZa.SDK.Extensions.Controls.Devices.LedStateCalculators;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Windows;
using System.Windows.Media;

namespace FenveZa.SDK.Extensions.Controls.Devices
{
    /// <summary>
    /// Marks the control as available in a designer toolbox.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class DriveStatus : BaseControl
    {
        // Using a DependencyProperty as the backing store for Statuses.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StatusesProperty =
            DependencyProperty.Register("Statuses", typeof(StatusList), typeof(DriveStatus),
                new PropertyMetadata(default(StatusList)));

        /// <summary>
        /// Every Display flag below defaults to true, so every status is listed until its flag is
        /// turned off. Each one uses propertyChangedCallback, so toggling any flag rebuilds the
        /// list.
        /// </summary>
        public static readonly DependencyProperty DisplayDriveHealthyProperty =
            DependencyProperty.Register("DisplayDriveHealthy", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayDriveActiveProperty =
            DependencyProperty.Register("DisplayDriveActive", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayZeroSpeedProperty =
            DependencyProperty.Register("DisplayZeroSpeed", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayAtOrBelowMinSpeedProperty =
            DependencyProperty.Register("DisplayAtOrBelowMinSpeed", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayBelowMinSpeedProperty =
            DependencyProperty.Register("DisplayBelowMinSpeed", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayAtSpeedProperty =
            DependencyProperty.Register("DisplayAtSpeed", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayAboveSetSpeedProperty =
            DependencyProperty.Register("DisplayAboveSetSpeed", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayRatedLoadReachedProperty =
            DependencyProperty.Register("DisplayRatedLoadReached", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayCurrentLimitActiveProperty =
            DependencyProperty.Register("DisplayCurrentLimitActive", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayRegeneratingProperty =
            DependencyProperty.Register("DisplayRegenerating", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        /// <summary>
        /// The field name differs from the registered name; XAML and bindings use
        /// "DisplayBrakingIGBTActive", which matches the CLR property that reads this field.
        /// </summary>
        public static readonly DependencyProperty DisplayBreakingLGBTActiveProperty =
            DependencyProperty.Register("DisplayBrakingIGBTActive", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayBreakingResistorAlarmProperty =
            DependencyProperty.Register("DisplayBrakingResistorAlarm", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayReverseDirectionCommandedProperty =
            DependencyProperty.Register("DisplayReverseDirectionCommanded", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayReverseDirectionRunningProperty =
            DependencyProperty.Register("DisplayReverseDirectionRunning", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplaySupplyLossProperty =
            DependencyProperty.Register("DisplaySupplyLoss", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayUnderVoltageActiveProperty =
            DependencyProperty.Register("DisplayUnderVoltageActive", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayMotorOverloadAlarmProperty =
            DependencyProperty.Register("DisplayMotorOverloadAlarm", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayDriveOverTempProperty =
            DependencyProperty.Register("DisplayDriveOverTemp", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayDriveWarningProperty =
            DependencyProperty.Register("DisplayDriveWarning", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayStandStillActionProperty =
            DependencyProperty.Register("DisplayStandStillAction", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayInputPhaseLostProperty =
            DependencyProperty.Register("DisplayInputPhaseLost", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayMotorThermistorOverTempIndicationtProperty =
            DependencyProperty.Register("DisplayMotorThermistorOverTempIndicationt", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayAutotuneActiveProperty =
            DependencyProperty.Register("DisplayAutotuneActive", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));
        public static readonly DependencyProperty DisplayStopMotorProperty =
            DependencyProperty.Register("DisplayStopMotor", typeof(bool), typeof(DriveStatus),
                new UIPropertyMetadata(true, propertyChangedCallback));

        /// <summary>
        /// Runs once for the type, before any instance is created.
        /// </summary>
        static DriveStatus()
        {
            // Makes WPF look up the default style keyed by the DriveStatus type, so the control's
            // template comes from that style and not from the base class's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DriveStatus),
                new FrameworkPropertyMetadata(typeof(DriveStatus)));
        }


        #region Protected Variables

        /// <summary>
        /// Maps device parameter names to predicates, and Rebuild adds a parameter only when its
        /// predicate returns true. PopulateStuff replaces this instance in the constructor, and
        /// every StatusList then receives that same instance.
        /// </summary>
        private Dictionary<string, Func<bool>> _displayParameterDetails = new Dictionary<string, Func<bool>>();

        /// <summary>
        /// The device the current Statuses list reads its parameters from.
        /// </summary>
        private IConnectDevice _statusDevice;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveStatus"/> class.
        /// </summary>
        public DriveStatus()
        {
            // Get notified that something has changed so that we can add the device
            PropertyChangedEventManager.AddHandler(this, OnPropertyChanged, nameof(ConnectViewHost));
            // OnPropertyChanged needs both properties to be set before it does anything, so it
            // listens for a change to either one and checks both.
            PropertyChangedEventManager.AddHandler(this, OnPropertyChanged, nameof(ParameterModelFactory)); 
            
            // Must run before any rebuild, because StatusList enumerates this dictionary. The
            // lambdas capture the control and read the dependency properties only when they are
            // invoked.
            PopulateStuff();
        }

        private void PopulateStuff()
        {
             // The keys are parameter names that StatusList.AddParameter looks up on the device,
             // and each value reads its Display flag live. For example, with DisplayZeroSpeed set
             // to false, Rebuild skips "ZeroSpeed" and no LED is added for it. Some keys differ
             // from their flag names: "BelowSetSpeed" reads DisplayBelowMinSpeed and
             // "StandStillIndication" reads DisplayStandStillAction, so match by key when changing
             // a flag.
             _displayParameterDetails = new Dictionary<string, Func<bool>>
            {
                {
                    "DriveHealthy", () => DisplayDriveHealthy
                },
                {
                    "DriveActive", () => DisplayDriveActive
                },
                {
                    "ZeroSpeed", () => DisplayZeroSpeed
                },
                {
                    "AtOrBelowMinimumSpeed", () => DisplayAtOrBelowMinSpeed
                },
                {
                    "BelowSetSpeed", () => DisplayBelowMinSpeed
                },
                {
                    "AtSpeed", () => DisplayAtSpeed
                },
                {
                    "AboveSetSpeed", () => DisplayAboveSetSpeed
                },
                {
                    "RatedLoadReached", () => DisplayRatedLoadReached
                },
                {
                    "CurrentLimitActive", () => DisplayCurrentLimitActive
                },
                {
                    "Regenerating", () => DisplayRegenerating
                },
                {
                    "BrakingIgbtActive", () => DisplayBrakingIGBTActive
                },
                {
                    "BrakingResistorAlarm", () => DisplayBrakingResistorAlarm
                },
                {
                    "RevDirectionCommanded", () => DisplayReverseDirectionCommanded
                },
                {
                    "RevDirectionRunning", () => DisplayReverseDirectionRunning
                },
                {
                    "SupplyLoss", () => DisplaySupplyLoss
                },
                {
                    "UnderVoltageActive", () => DisplayUnderVoltageActive
                },
                {
                    "MotorOverloadAlarm", () => DisplayMotorOverloadAlarm
                },
                {
                    "DriveOvertempAlarm", () => DisplayDriveOverTemp
                },
                {
                    "DriveWarning", () => DisplayDriveWarning
                },
                {
                    "StandStillIndication", () => DisplayStandStillAction
                },
                {
                    "PhaseLoss", () => DisplayInputPhaseLost
                },
                {
                    "MotorThermistorOverTempratureIndication", () => DisplayMotorThermistorOverTempIndicationt
                },
                {
                    "AutoTuneActive", () => DisplayAutotuneActive
                },
                {
                    "StopMotor", () => DisplayStopMotor
                }
            };
            
        }

        /// <summary>
        /// Gets/sets the statuses displayed by this control.
        /// </summary>
        public StatusList Statuses
        {
            // Null until ConnectViewHost has a device and GenerateNewStatusParameters has run at
            // least once.
            get => (StatusList)GetValue(StatusesProperty);
            set => SetValue(StatusesProperty, value);
        }

        /// <summary>
        /// Called for ConnectViewHost and ParameterModelFactory changes, and does nothing until
        /// ConnectDevice and ParameterModelFactory are both non-null.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ConnectDevice == null || ParameterModelFactory == null)
            {
                return;
            }

            // Removing the handler before adding it keeps a single subscription on the device when
            // this runs several times for the same device.
            ConnectDevice.OnlineStateChanged -= Device_OnlineStateChanged;
            ConnectDevice.OnlineStateChanged += Device_OnlineStateChanged;

            GenerateNewStatusParameters();
        }

        /// <summary>
        /// Rebuilds only once the device reports its configuration state as Complete. Intermediate
        /// configuration states leave the list unchanged.
        /// </summary>
        private void ConnectDevice_ConfigurationChanged(object sender, EventArgs e)
        {
            if (ConnectDevice.ConfigurationState == ConfigurationState.Complete)
            {
                GenerateNewStatusParameters();
            }
        }

        /// <summary>
        /// Rebuilds the list on every online-state change of the device. The rebuild looks up each
        /// enabled parameter again.
        /// </summary>
        private void Device_OnlineStateChanged(object sender, EventArgs e)
        {
           GenerateNewStatusParameters();
        }

        /// <summary>
        /// This is the common target of every trigger: the property-changed handler, the
        /// online-state event, the configuration handler and each Display flag's callback.
        /// </summary>
        private void GenerateNewStatusParameters()
        {
            // When ConnectViewHost has no device, nothing changes and any existing Statuses list
            // is left as it was.
            if (ConnectViewHost?.Device != null)
            {
                // The list is created once per device and then reused, so bindings to Statuses keep the same
                // collection and see its changes through collection notifications.
                if (Statuses == null || !ReferenceEquals(_statusDevice, ConnectViewHost.Device))
                {
                    // Records which device the list was built for, so a later call with the same
                    // device takes the Rebuild branch and keeps the collection.
                    _statusDevice = ConnectViewHost.Device;
                    // No on-colour is passed, so StatusList hands null to each
                    // DriveStatusViewModel it creates.
                    Statuses = new StatusList(ConnectViewHost.Device, _displayParameterDetails);
                }
                else
                {
                    // Clears and refills the same collection from the current flag values. For
                    // example, after DisplayAtSpeed is set to false, the "AtSpeed" entry is gone
                    // once this returns.
                    Statuses.Rebuild();
                }
            }
        }
        //bool ? Drive Healthy
        public bool DisplayDriveHealthy
        {
            get => (bool)GetValue(DisplayDriveHealthyProperty);
            set => SetValue(DisplayDriveHealthyProperty, value);
        }
        //bool ? Drive Active
        public bool DisplayDriveActive
        {
            get => (bool)GetValue(DisplayDriveActiveProperty);
            set => SetValue(DisplayDriveActiveProperty, value);
        }
        //Zero speed
        public bool DisplayZeroSpeed
        {
            get => (bool)GetValue(DisplayZeroSpeedProperty);
            set => SetValue(DisplayZeroSpeedProperty, value);
        }
        //atOrBelowMinSpeed
        public bool DisplayAtOrBelowMinSpeed
        {
            get => (bool)GetValue(DisplayAtOrBelowMinSpeedProperty);
            set => SetValue(DisplayAtOrBelowMinSpeedProperty, value);
        }
        //belowMinSpeed
        public bool DisplayBelowMinSpeed
        {
            get => (bool)GetValue(DisplayBelowMinSpeedProperty);
            set => SetValue(DisplayBelowMinSpeedProperty, value);
        }
        //atSpeed
        public bool DisplayAtSpeed
        {
            get => (bool)GetValue(DisplayAtSpeedProperty);
            set => SetValue(DisplayAtSpeedProperty, value);
        }
        //aboveSetSpeed
        public bool DisplayAboveSetSpeed
        {
            get => (bool)GetValue(DisplayAboveSetSpeedProperty);
            set => SetValue(DisplayAboveSetSpeedProperty, value);
        }
        //ratedLoadReached
        public bool DisplayRatedLoadReached
        {
            get => (bool)GetValue(DisplayRatedLoadReachedProperty);
            set => SetValue(DisplayRatedLoadReachedProperty, value);
        }
        //currentLimitActive
        public bool DisplayCurrentLimitActive
        {
            get => (bool)GetValue(DisplayCurrentLimitActiveProperty);
            set => SetValue(DisplayCurrentLimitActiveProperty, value);
        }
        //driveRegenerating
        public bool DisplayRegenerating
        {
            get => (bool)GetValue(DisplayRegeneratingProperty);
            set => SetValue(DisplayRegeneratingProperty, value);
        }
        //brakingIGBTActive
        public bool DisplayBrakingIGBTActive
        {
            // Reads and writes the field registered as "DisplayBrakingIGBTActive", the name this
            // property carries.
            get => (bool)GetValue(DisplayBreakingLGBTActiveProperty);
            set => SetValue(DisplayBreakingLGBTActiveProperty, value);
        }
        //brakingResistorAlarm
        public bool DisplayBrakingResistorAlarm
        {
            get => (bool)GetValue(DisplayBreakingResistorAlarmProperty);
            set => SetValue(DisplayBreakingResistorAlarmProperty, value);
        }
        //reverseDirectionCommanded
        public bool DisplayReverseDirectionCommanded
        {
            get => (bool)GetValue(DisplayReverseDirectionCommandedProperty);
            set => SetValue(DisplayReverseDirectionCommandedProperty, value);
        }
        //reverseDirectionRunning
        public bool DisplayReverseDirectionRunning
        {
            get => (bool)GetValue(DisplayReverseDirectionRunningProperty);
            set => SetValue(DisplayReverseDirectionRunningProperty, value);
        }
        //drive_SupplyLoss
        public bool DisplaySupplyLoss
        {
            get => (bool)GetValue(DisplaySupplyLossProperty);
            set => SetValue(DisplaySupplyLossProperty, value);
        }
        //underVoltageActive
        public bool DisplayUnderVoltageActive
        {
            get => (bool)GetValue(DisplayUnderVoltageActiveProperty);
            set => SetValue(DisplayUnderVoltageActiveProperty, value);
        }
        //motorOverloadAlarm
        public bool DisplayMotorOverloadAlarm
        {
            get => (bool)GetValue(DisplayMotorOverloadAlarmProperty);
            set => SetValue(DisplayMotorOverloadAlarmProperty, value);
        }
        //driveOverTemp
        public bool DisplayDriveOverTemp
        {
            get => (bool)GetValue(DisplayDriveOverTempProperty);
            set => SetValue(DisplayDriveOverTempProperty, value);
        }
        //driveWarning
        public bool DisplayDriveWarning
        {
            get => (bool)GetValue(DisplayDriveWarningProperty);
            set => SetValue(DisplayDriveWarningProperty, value);
        }
        //standStillAction
        public bool DisplayStandStillAction
        {
            get => (bool)GetValue(DisplayStandStillActionProperty);
            set => SetValue(DisplayStandStillActionProperty, value);
        }
        //phaseLost
        public bool DisplayInputPhaseLost
        {
            get => (bool)GetValue(DisplayInputPhaseLostProperty);
            set => SetValue(DisplayInputPhaseLostProperty, value);
        }
        //motorThermistorOverTemp
        public bool DisplayMotorThermistorOverTempIndicationt
        {
            get => (bool)GetValue(DisplayMotorThermistorOverTempIndicationtProperty);
            set => SetValue(DisplayMotorThermistorOverTempIndicationtProperty, value);
        }
        //autotuneActive
        public bool DisplayAutotuneActive
        {
            get => (bool)GetValue(DisplayAutotuneActiveProperty);
            set => SetValue(DisplayAutotuneActiveProperty, value);
        }
        //stopMotor
        public bool DisplayStopMotor
        {
            get => (bool)GetValue(DisplayStopMotorProperty);
            set => SetValue(DisplayStopMotorProperty, value);
        }

        /// <summary>
        /// Static callback shared by every Display flag. The type check limits the rebuild to
        /// DriveStatus instances, and before a device is available the rebuild changes nothing.
        /// </summary>
        private static void propertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DriveStatus theDNDriveControl)
            {
                theDNDriveControl.GenerateNewStatusParameters();
            }
        }
    }

    /// <summary>
    /// Custom list class to handle StormLED
    /// </summary>
    public class StatusList : ObservableCollection<DriveStatusViewModel>
    {
        #region Protected Variables

        /// <summary>
        /// The device whose parameters are looked up by name. It stays fixed for the list's
        /// lifetime, because DriveStatus creates a new list when the device changes.
        /// </summary>
        private IConnectDevice _device;

        /// <summary>
        /// The same dictionary instance as DriveStatus._displayParameterDetails, so its predicates
        /// read that control's current flags.
        /// </summary>
        private Dictionary<string, Func<bool>> _driveStatus;

        /// <summary>
        /// Passed to every LED that is added; null when the caller gives no colour.
        /// </summary>
        private readonly Brush _onColour;

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusList"/> class.
        /// </summary>
        public StatusList(IConnectDevice device, Dictionary<string, Func<bool>> driveStatus,
            Brush onColour = null)
        {
            _device = device;
            _driveStatus = driveStatus;
            _onColour = onColour;

            // Fills the list during construction, so a new list already holds the enabled entries
            // when DriveStatus assigns it to Statuses.
            Rebuild();
        }
        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="macro">The macro.</param>
        /// <param name="ledOnColour">Color of the led on.</param>
        private void AddParameter(string macro, Brush ledOnColour = null)
        {
            // The dictionary key is used as the lookup name. A name the device doesn't have
            // returns null and is skipped, so the list can hold fewer entries than there are
            // enabled flags.
            var parameter = _device.Parameter(macro);
           
            if (parameter != null)
            {
                // Monitoring is switched on for each parameter that gets an entry in the list.
                parameter.SetMonitoring(this, true);
                // The LED state comes from an OnOffLedStateCalculator created without a bit, so it
                // follows the parameter's boolean value.
                Add(new DriveStatusViewModel(parameter, new OnOffLedStateCalculator(parameter), "", ledOnColour));
            }
        }

        /// <summary>
        /// Rebuilds this instance.
        /// </summary>
       public void Rebuild()
        {
            // Clear raises a single reset notification and each re-add raises an add notification,
            // so bound views redraw the whole list.
            Clear();

            foreach (KeyValuePair<string, Func<bool>> driveStatus in _driveStatus)
            {
                // The predicate is invoked at this point, so a flag's value at the moment of the
                // rebuild decides whether its entry is included.
                if (driveStatus.Value.Invoke())
                {
                    AddParameter(driveStatus.Key, _onColour);
                }
            }
        }
    }
}
