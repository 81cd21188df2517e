/*
 * Backs the HandOffAuto setup bindings using three cached device parameters and two stored device
 * settings. The constructor reads both settings and subscribes to value changes of the input-mode
 * and hand-reference-select parameters. Those handlers rewrite the watchdog time parameter, reset
 * terminal I/O selections and raise change notifications, so bound views re-read the applicability
 * flags and model lists. The factories build the model lists on first read, and the lists are then
 * cached; only the hand-reference list is cleared and rebuilt. Setting either long flag writes it
 * back to the settings provider and may overwrite a parameter value.
 */
using RENLEZA.Aoi.ExtensionMethods;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.F600.HandOffAuto;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Repositories;

namespace RENLEZA.Aoi.Coordinators.F600
{
    public sealed class HandOffAutoSetupCoordinator : CoordinatorBase, IHandOffAutoSetupCoordinator
    {
        public HandOffAutoSetupCoordinator(IParameterModelFactory parameterModelFactory, 
                                            IIoParameterModelFactory ioParameterModelFactory,
                                            ISettingsProvider settingsProvider,
                                            ICachedParameterRepository cachedParameterRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _settingsProvider = settingsProvider;
            // Both flags are read with 0L as the fallback value. At 0, neither the watchdog
            // section nor the hand-mode-timeout section applies.
            _isControlWordWatchdogRequired = _settingsProvider.ReadDeviceSetting(_controlWordWatchdogSelectionSetting, 0L);
            _handModeSelectionAutomaticallyTimesOut = _settingsProvider.ReadDeviceSetting(_handModeTimeoutSelectionSetting, 0L);

            _autoInputModeParameter = cachedParameterRepository.Parameter(HandOffAutoSwitchingSelectionField.CmdqHandOffAutoInputMode);
            _watchdogTimeParameter = cachedParameterRepository.Parameter(HandOffAutoRemoteControlField.CmdqControlWordWatchdogTime);
            _handModeReferenceSelectParameter = cachedParameterRepository.Parameter(HandOffAutoHandReferencesField.CmdqHandModeRefSelect);

            // Cached parameters may be absent, so subscriptions are made only when found; every
            // later use null-guards.
            if (_autoInputModeParameter != null)
                ((INotifyPropertyChanged)_autoInputModeParameter).PropertyChanged += AutoInputModeParameterOnPropertyChanged;

            if (_handModeReferenceSelectParameter != null)
                ((INotifyPropertyChanged)_handModeReferenceSelectParameter).PropertyChanged += HandModeReferenceSelectParameterOnPropertyChanged;
        }

        public bool TerminalIoSetupApplicable
        {
            get
            {
                // Mode values 0, 1 and 3 enable terminal I/O setup. Value 3 also enables
                // RemoteControlInterfacesSetupApplicable, so both sections show together. Value 2
                // gives false here and true there.
                return _autoInputModeParameter?.Value == (PValue)0m ||
                       _autoInputModeParameter?.Value == (PValue)1m ||
                       _autoInputModeParameter?.Value == (PValue)3m;
            }
        }

        public bool RemoteControlInterfacesSetupApplicable 
        {
            get
            {
                // Values 2 and 3 enable remote-control setup. With 0 or 1, only the terminal I/O
                // section applies.
                return _autoInputModeParameter?.Value == (PValue)2m ||
                       _autoInputModeParameter?.Value == (PValue)3m;
            }
        }

        public long IsControlWordWatchdogRequired
        {
            get
            {
                return _isControlWordWatchdogRequired;
            }
            set
            {
                // SetProperty receives IsControlWordWatchdogRequiredOnChanged, which stores the
                // value and rewrites the watchdog time parameter.
                SetProperty(ref _isControlWordWatchdogRequired, value, nameof(IsControlWordWatchdogRequired), IsControlWordWatchdogRequiredOnChanged, null);
            }
        }

        public bool WatchdogControlSetupApplicable
        {
            get
            {
                // Only exactly 1 counts. Any other stored number, not just 0, makes this false,
                // and the same rule holds for HandModeTimeoutSetupApplicable.
                return IsControlWordWatchdogRequired == 1;
            }
        }

        public bool HandModeTimeoutSetupApplicable
        {
            get
            {
                return HandModeSelectionAutomaticallyTimesOut == 1;
            }
        }

        public long HandModeSelectionAutomaticallyTimesOut
        {
            get
            {
                return _handModeSelectionAutomaticallyTimesOut;
            }
            set
            {
                SetProperty(ref _handModeSelectionAutomaticallyTimesOut, value, nameof(HandModeSelectionAutomaticallyTimesOut), HandModeSelectionAutomaticallyTimesOutOnChanged, null);
            }
        }

        public IEnumerable<IParameterModel> SwitchingSelectionModels 
        {
            // The factory runs on the first read, and its result is reused from then on. The other
            // model lists work the same way, except HandReferencesModels, whose cache can be
            // cleared.
            get { return _switchingSelectionModels ?? (_switchingSelectionModels = _parameterModelFactory.Build<HandOffAutoSwitchingSelectionField>()); } 
        }

        public IEnumerable<IIoParameterModel> HandAndAutoTerminalIoModels
        {
            get { return _handAndAutoTerminalIoModels ?? (_handAndAutoTerminalIoModels = _ioParameterModelFactory.Build<HandOffAutoIoTerminalConfigurationField>(Enums.IoParameterType.AllInput, "")); }
        }

        public IEnumerable<IParameterModel> RemoteControlModels
        {
            get { return _remoteControlModels ?? (_remoteControlModels = _parameterModelFactory.Build<HandOffAutoRemoteControlField>()); }
        }

        public IEnumerable<IParameterModel> ControlStatusAlarmModels
        {
            get { return _controlStatusAlarmModels ?? (_controlStatusAlarmModels = _parameterModelFactory.Build<HandOffAutoCsaField>()); }
        }

        public IEnumerable<IParameterModel> HandReferencesModels
        {
            get
            {
                // Returns the cached list when present.
                // HandModeReferenceSelectParameterOnPropertyChanged sets it to null, so the next
                // read rebuilds it using the current select value.
                var hr = _handReferencesModels;
                if (hr != null) return hr;

                // ToList gives a mutable list, so the preset-reference models can be appended
                // after the models built from the CmdqHandModeRefSelect argument.
                var hrm = _parameterModelFactory.Build<HandOffAutoHandReferencesField>(HandOffAutoHandReferencesField.CmdqHandModeRefSelect).ToList();

                // A select parameter absent from the cache counts as not 0, so no preset fields
                // are added.
                if (_handModeReferenceSelectParameter?.Value == (PValue)0m)
                {
                    hrm.AddRange(_parameterModelFactory.Build<HandOffAutoHandReferencesField>(HandOffAutoHandReferencesField.PresetReference2));
                }

                // Assigns and returns in one step, so the rebuilt list is cached until the select
                // value changes again.
                return _handReferencesModels = hrm;
            }
        }

        public IEnumerable<IParameterModel> HandModeTimeoutModels
        {
            get { return _handModeTimeoutModels ?? (_handModeTimeoutModels = _parameterModelFactory.Build<HandOffAutoHandModeTimeoutField>()); }
        }

        private void AutoInputModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes are handled; other property notifications from the parameter are
            // ignored.
            if (Equals(e.PropertyName, "Value"))
            {
                // For modes 0 and 1, the watchdog time is set to 0.1 and the flag is forced to 0.
                // The flag is set through the property rather than the field, so SetProperty's
                // change handling runs.
                if (_autoInputModeParameter?.Value == (PValue)0m || _autoInputModeParameter?.Value == (PValue)1m)
                {
                    _watchdogTimeParameter?.SetValue((PValue)0.1m);
                    IsControlWordWatchdogRequired = 0;
                }

                if (_autoInputModeParameter?.Value == (PValue)2m || _autoInputModeParameter?.Value == (PValue)3m)
                {
                    // For modes 2 and 3, a watchdog time the user has enabled is kept; the time is
                    // reset to 0.1 only when the flag is 0.
                    if (IsControlWordWatchdogRequired == 0)
                    {
                        _watchdogTimeParameter?.SetValue((PValue)0.1m);
                    }
                }

                // Mode 2 turns terminal I/O setup off, so every terminal port selection is reset
                // and the list is announced again. Reading the property builds the list first if
                // it has not been built yet.
                if (_autoInputModeParameter?.Value == (PValue)2m)
                {
                    foreach (var port in HandAndAutoTerminalIoModels)
                    {
                        port.ResetSelectedItem();
                    }
                    RaisePropertyChanged(nameof(HandAndAutoTerminalIoModels));
                }

                // These are raised on every Value change, even when the mode stays within the same
                // group.
                RaisePropertyChanged(nameof(TerminalIoSetupApplicable));
                RaisePropertyChanged(nameof(RemoteControlInterfacesSetupApplicable));
            }
        }

        private void HandModeReferenceSelectParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // The cache is cleared before the notification, so bound readers rebuild the list
                // and add or drop the preset fields according to the new select value.
                _handReferencesModels = null;
                RaisePropertyChanged(nameof(HandReferencesModels));
            }
        }

        private void IsControlWordWatchdogRequiredOnChanged()
        {
            // Stored as a string under the same key the constructor reads, so the next
            // construction starts from this value.
            _settingsProvider.WriteDeviceSetting(_controlWordWatchdogSelectionSetting, IsControlWordWatchdogRequired.ToString());

            // Example: setting the flag to 1 writes 2.0 to the watchdog time, and setting it back
            // to 0 writes 0.1. Any other number leaves the time unchanged.
            if (IsControlWordWatchdogRequired == 0)
            {
                _watchdogTimeParameter?.SetValue((PValue)0.1m);
            }
            else if(IsControlWordWatchdogRequired == 1)
            {
                _watchdogTimeParameter?.SetValue((PValue)2.0m);
            }

            RaisePropertyChanged(nameof(IsControlWordWatchdogRequired));
            RaisePropertyChanged(nameof(WatchdogControlSetupApplicable));
        }

        private void HandModeSelectionAutomaticallyTimesOutOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_handModeTimeoutSelectionSetting, HandModeSelectionAutomaticallyTimesOut.ToString());

            // Turning the timeout off resets the CmdqHandModeTimeout parameter to 0.1, building
            // the timeout models first if needed. Turning it on writes nothing to the parameter.
            if (HandModeSelectionAutomaticallyTimesOut == 0)
            {
                HandModeTimeoutModels.GetParameter(HandOffAutoHandModeTimeoutField.CmdqHandModeTimeout)?.SetValue((PValue)0.1m);
            }

            RaisePropertyChanged(nameof(HandModeTimeoutSetupApplicable));
        }

        private readonly RENLEZA.Aoi.Factories.IParameterModelFactory _parameterModelFactory;
        private readonly RENLEZA.Aoi.Factories.IIoParameterModelFactory _ioParameterModelFactory;

        private readonly ISettingsProvider _settingsProvider;
        private readonly IParameter _autoInputModeParameter;
        private readonly IParameter _watchdogTimeParameter;
        private readonly IParameter _handModeReferenceSelectParameter;

        /// <summary>
        /// Lazily filled model caches; null means the list has not been built yet.
        /// </summary>
        private IEnumerable<IParameterModel> _controlStatusAlarmModels;
        private IEnumerable<IIoParameterModel> _handAndAutoTerminalIoModels;
        private long _handModeSelectionAutomaticallyTimesOut;
        private IEnumerable<IParameterModel> _handModeTimeoutModels;
        private IEnumerable<IParameterModel> _handReferencesModels;
        private long _isControlWordWatchdogRequired;
        private IEnumerable<IParameterModel> _remoteControlModels;
        private IEnumerable<IParameterModel> _switchingSelectionModels;

        /// <summary>
        /// Keys under which the two long flags are stored in device settings.
        /// </summary>
        private readonly string _handModeTimeoutSelectionSetting = "614A8514-CE69-4A71-8047-5A87AC817272";
        private readonly string _controlWordWatchdogSelectionSetting = "BADF0B6E-BFC8-4016-AED3-440E8935CC32";
    }
}
