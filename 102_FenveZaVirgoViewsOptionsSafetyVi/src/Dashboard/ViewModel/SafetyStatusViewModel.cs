/*
 * Shows the safety module's status values as text for binding, together with the module's two
 * configuration signatures taken from its safety manager. Initialise finds the parameters named in
 * ModuleParameterNames on the device, and the STO parameter on its parent drive. It subscribes to
 * each one's change events and turns its monitoring on. Value changes and the manager's signature
 * event then become property-change notifications. ReleaseParameters undoes all of this; it runs
 * at the start of Initialise and in Dispose, so the view model can be initialised again for
 * another device.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.State;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Dashboard.ViewModel
{
    /// <summary>
    /// The safety module's status on its homepage: each value the status view shows is the monitored value of
    /// one module parameter (the STO state one of the drive's).
    /// </summary>
    /// <remarks>
    /// Which parameters hold the status is given nowhere in the project; the names are chosen, matching the
    /// setup menu's (see State.SetupMenuManager) and the diagnostics' (Sto01State, else Dio09State). A value
    /// whose parameter the device lacks, or that cannot be read, shows empty.
    /// </remarks>
    public class SafetyStatusViewModel : OptionStatusViewModelBase
    {
        /// <summary>
        /// Maps each status property's name to the module parameter behind it; STOState is absent
        /// because its parameter comes from the parent drive rather than from the module.
        /// </summary>
        private static readonly Dictionary<string, string> ModuleParameterNames = new Dictionary<string, string>
        {
            { nameof(Mode), "SafetyMode" },
            { nameof(Status), "SafetyState" },
            { nameof(Alarm), "AlarmState" },
            { nameof(LastAlarm), "LastAlarmCode" },
            { nameof(Fault), "FaultCode" },
            { nameof(LastFault), "LastFaultCode" },
            { nameof(ModuleTripCode), "ModuleTripCode" },
            { nameof(SystemState), "SystemState" },
            { nameof(WorstCaseCyclePercent), "WorstCaseCyclePercent" },
            { nameof(CipSupervisorState), "CipSupervisorState" },
            { nameof(CipNetworkStatus), "CipNetworkStatus" },
            { nameof(CipMsgSec), "CipMsgSec" },
            { nameof(CipExpectedMargin), "CipExpectedMargin" },
            { nameof(SafetyNetworkStatusFlags), "SafetyNetworkStatusFlags" },
        };

        /// <summary>
        /// Holds only the parameters actually found, keyed by property name; a property with no
        /// entry shows empty text.
        /// </summary>
        private readonly Dictionary<string, IParameter> _parameters = new Dictionary<string, IParameter>();

        /// <summary>
        /// Null when the device is not an option or has no safety manager; both signatures are then
        /// null.
        /// </summary>
        private SafetyManager _safetyManager;

        public string Mode => Text(nameof(Mode));
        public string Status => Text(nameof(Status));
        public string Alarm => Text(nameof(Alarm));
        public string LastAlarm => Text(nameof(LastAlarm));
        public string Fault => Text(nameof(Fault));
        public string LastFault => Text(nameof(LastFault));
        public string ModuleTripCode => Text(nameof(ModuleTripCode));
        public string SystemState => Text(nameof(SystemState));
        public string WorstCaseCyclePercent => Text(nameof(WorstCaseCyclePercent));
        public string STOState => Text(nameof(STOState));
        public string CipSupervisorState => Text(nameof(CipSupervisorState));
        public string CipNetworkStatus => Text(nameof(CipNetworkStatus));
        public string CipMsgSec => Text(nameof(CipMsgSec));
        public string CipExpectedMargin => Text(nameof(CipExpectedMargin));
        public string SafetyNetworkStatusFlags => Text(nameof(SafetyNetworkStatusFlags));

        /// <summary>
        /// The configuration signatures of the module and of the project's configuration, as the safety manager holds
        /// them, in the sign-off document's form; null while there is none.
        /// </summary>
        public string ConfigurationSignature => Signature(_safetyManager?.OnlineConfigurationSignature);
        public string OfflineConfigurationSignature => Signature(_safetyManager?.OfflineConfigurationSignature);

        public override void Initialise(IDevice device)
        {
            // Drops the subscriptions and monitoring of any earlier device first, so a second call
            // does not leave the old parameters reporting into this view model.
            ReleaseParameters();
            base.Initialise(device);

            foreach (var entry in ModuleParameterNames)
            {
                // A null device, or one without this parameter, gives null here, and Watch skips
                // it.
                Watch(entry.Key, device?.Parameter(entry.Value));
            }

            IDevice drive = (device as IOption)?.ParentDrive;
            // Sto01State is used when the drive has it, otherwise Dio09State; a device that is not
            // an option has no drive, so STOState stays empty.
            Watch(nameof(STOState), drive?.Parameter("Sto01State") ?? drive?.Parameter("Dio09State"));
            _safetyManager = (device as IOption)?.SafetyManager();
            if (_safetyManager != null)
            {
                _safetyManager.ConfigurationSignatureChanged += OnConfigurationSignatureChanged;
            }

            // A single notification for every property makes bindings reread all values and both
            // signatures after the device changes.
            RaiseAllPropertiesChanged();
        }

        public override void Dispose()
        {
            // Released before the base disposal, so no parameter or manager event still calls into
            // this object afterwards.
            ReleaseParameters();
            base.Dispose();
        }

        private void Watch(string propertyName, IParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            _parameters[propertyName] = parameter;
            parameter.PropertyChanged += OnParameterPropertyChanged;
            // This instance is passed as the owner, and ReleaseParameters passes it again when it
            // switches monitoring off.
            parameter.SetMonitoring(this, true);
        }

        private void ReleaseParameters()
        {
            foreach (IParameter parameter in _parameters.Values)
            {
                parameter.PropertyChanged -= OnParameterPropertyChanged;
                parameter.SetMonitoring(this, false);
            }

            _parameters.Clear();
            if (_safetyManager != null)
            {
                _safetyManager.ConfigurationSignatureChanged -= OnConfigurationSignatureChanged;
                _safetyManager = null;
            }
        }

        private void OnConfigurationSignatureChanged(object sender, System.EventArgs e)
        {
            RaisePropertyChanged(nameof(ConfigurationSignature));
            RaisePropertyChanged(nameof(OfflineConfigurationSignature));
        }

        /// <summary>
        /// The lifted comparison is false for null as well as for zero, so both give null; a
        /// signature of 31 gives SignatureToString(31)'s text.
        /// </summary>
        private static string Signature(ulong? signature) => signature > 0 ? SignoffDocumentBuilder.SignatureToString(signature.Value) : null;

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IParameter.Value))
            {
                return;
            }

            // Scans every entry instead of looking the sender up by value, and raises a
            // notification for each property name mapped to the sending parameter.
            foreach (var entry in _parameters)
            {
                if (ReferenceEquals(entry.Value, sender))
                {
                    RaisePropertyChanged(entry.Key);
                }
            }
        }

        private string Text(string propertyName)
        {
            // A parameter that is not watched, or a value whose status is not OK, gives an empty
            // string instead of an invalid reading.
            if (!_parameters.TryGetValue(propertyName, out IParameter parameter) || !parameter.Value.StatusOk)
            {
                return string.Empty;
            }

            // Mnemonic parameters show their caption; others show the value and its unit, trimmed
            // so that the value 50 with an empty unit gives "50" rather than "50 ".
            return parameter.Mnemonic ? parameter.MnemonicCaption : $"{parameter.Value} {parameter.UnitSymbol}".Trim();
        }
    }
}
