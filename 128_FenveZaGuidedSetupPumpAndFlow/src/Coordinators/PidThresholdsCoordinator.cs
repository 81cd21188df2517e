/*
 * Drives the PID feedback threshold page. It builds and caches parameter model lists for the high
 * alarm, high trip, low threshold and high sleep enable fields. It also holds two yes/no trip
 * choices, each stored as a device setting. Setting a trip choice writes its setting, pushes 0 or
 * 1 into a drive parameter and raises its applicability flag. Cached lists are cleared and
 * re-announced when the user unit changes or when the low mode parameter's value changes, so the
 * next read rebuilds them with the current unit symbol and field set. SetupErrorMessage is
 * re-announced whenever the PID enable parameter's value changes.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters.Values;
using Enum = System.Enum;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.PidThresholds;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.GuidedSetup.Shared.Settings.UserUnit;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    public sealed class PidThresholdsCoordinator : CoordinatorBase, IPidThresholdsCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IUserUnitSetting _userUnitSetting;
        private readonly FenveZa.Parameters.IParameter _lowModeThresholdParameter;
        private readonly FenveZa.Parameters.IParameter _highTripThresholdParameter;
        private readonly FenveZa.Parameters.IParameter _pidFeedbackLowModeParameter;
        private readonly FenveZa.Parameters.IParameter _pidSetupParameter;
        /// <summary>
        /// Device setting keys for the two trip choices; both are read in the constructor with a
        /// default of 0 and rewritten on every change.
        /// </summary>
        private readonly string _lowTripThresholdSelectionSetting = "30F3FEC3-337C-4463-94EB-3F3D1B8BB7F2";
        private readonly string _highTripThresholdSelectionSetting = "EC23FB4D-3EE9-4F6B-8A3B-7401161875E1";
        /// <summary>
        /// Lazy caches: null means the next getter call builds the list again, and the event
        /// handlers set them back to null.
        /// </summary>
        private IEnumerable<IParameterModel> _highThresholdModels;
        private long _tripTheDriveIfPidGoesTooHigh;
        private long _tripTheDriveIfPidGoesTooLow;
        private IEnumerable<IParameterModel> _highTripThresholdModels;
        private IEnumerable<IParameterModel> _lowThresholdModels;
        /// <summary>
        /// Built once and never cleared by the handlers here, unlike the low, high and high trip
        /// lists.
        /// </summary>
        private IEnumerable<IParameterModel> _pidFeedbackHighSleepEnableModels;

        /// <summary>
        /// Initializes a new instance of the <see cref="PidThresholdsCoordinator"/> class.
        /// </summary>
        /// <param name="parameterModelFactory">The parameter model factory.</param>
        /// <param name="cachedParameterRepository">The cached parameter repository.</param>
        /// <param name="settingsProvider">The settings provider.</param>
        /// <param name="userUnitSetting">The user unit setting.</param>
        public PidThresholdsCoordinator(IParameterModelFactory parameterModelFactory, ICachedParameterRepository cachedParameterRepository, ISettingsProvider settingsProvider, IUserUnitSetting userUnitSetting)
        {
            _parameterModelFactory = parameterModelFactory;
            _settingsProvider = settingsProvider;
            _userUnitSetting = userUnitSetting;

            // Assigned to the fields directly, so loading the stored choices neither writes the
            // settings back nor sets any drive parameter; with nothing stored, both start at 0
            // (no).
            _tripTheDriveIfPidGoesTooLow = _settingsProvider.ReadDeviceSetting(_lowTripThresholdSelectionSetting, default(long));
            _tripTheDriveIfPidGoesTooHigh = _settingsProvider.ReadDeviceSetting(_highTripThresholdSelectionSetting, default(long));

            // _lowModeThresholdParameter and _pidFeedbackLowModeParameter are both looked up with
            // CmdqPidFeedbackLowMode. The low trip choice therefore writes to the same field whose
            // value selects the low threshold fields.
            _lowModeThresholdParameter = cachedParameterRepository.Parameter(PidThresholdsLowSetupField.CmdqPidFeedbackLowMode);
            _highTripThresholdParameter = cachedParameterRepository.Parameter(PidThresholdsHighTripField.CmdqPidFeedbackHighTripThresholdUu);

            _pidFeedbackLowModeParameter = cachedParameterRepository.Parameter(PidThresholdsLowSetupField.CmdqPidFeedbackLowMode);
            // If a parameter is missing, its handler is never attached, so the matching
            // notification never fires.
            if (_pidFeedbackLowModeParameter != null)
            {
                _pidFeedbackLowModeParameter.PropertyChanged += PidFeedbackLowModeParameterOnPropertyChanged;
            }
            
            _pidSetupParameter = cachedParameterRepository.Parameter(PidEnableField.Pid1Enable);
            if (_pidSetupParameter != null)
            {
                _pidSetupParameter.PropertyChanged += PidSetupParameterOnPropertyChanged;
            }

            // A unit change invalidates every list that shows a unit symbol.
            _userUnitSetting.PropertyChanged += UserUnitSettingOnPropertyChanged;
        }

        private void PidSetupParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Value matter; other property notifications from the parameter are
            // ignored.
            if (Equals(e.PropertyName, "Value"))
            {
                RaisePropertyChanged(nameof(SetupErrorMessage));
            }
        }

        private void PidFeedbackLowModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // Cleared because the low mode value decides which extra fields LowThresholdModels
                // contains.
                _lowThresholdModels = null;
                RaisePropertyChanged(nameof(LowThresholdModels));
            }
        }

        /// <summary>
        /// Gets the high threshold models.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public IEnumerable<IParameterModel> HighThresholdModels
        {
            get
            {
                if (_highThresholdModels != null)
                {
                    return _highThresholdModels;
                }

                // Each model takes the unit symbol selected at build time; a later unit change
                // clears this cache so the symbol is applied again.
                var result = _parameterModelFactory.Build<PidThresholdsHighAlarmField>().ToList();
                foreach (var model in result)
                {
                    model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                }

                return _highThresholdModels = result;
            }
        }

        /// <summary>
        /// TripTheDriveIfPidGoesTooHigh.
        /// </summary>
        public long TripTheDriveIfPidGoesTooHigh
        {
            get
            {
                return _tripTheDriveIfPidGoesTooHigh;
            }

            set
            {
                SetProperty(ref _tripTheDriveIfPidGoesTooHigh, value, () =>
                    {
                        TripTheDriveIfPidGoesTooHighOnChanged();
                    });
            }
        }

        /// <summary>
        /// TripTheDriveIfPidGoesTooLow.
        /// </summary>
        public long TripTheDriveIfPidGoesTooLow
        {
            get
            {
                return _tripTheDriveIfPidGoesTooLow;
            }

            set
            {
                SetProperty(ref _tripTheDriveIfPidGoesTooLow, value, () =>
                    {
                        TripTheDriveIfPidGoesTooLowOnChanged();
                    });
            }
        }

        public bool HighTripThresholdConfigApplicable
        {
            get
            {
                // Only the value 1 counts as yes; any other value hides the high trip
                // configuration.
                return TripTheDriveIfPidGoesTooHigh == 1;
            }
        }

        public bool PIDFeedbackHighSleepEnableConfiguration
        {
            get
            {
                // True when the factory produced at least one high sleep enable model; reading
                // this builds and caches that list.
                return PIDFeedbackHighSleepEnableModels.Any();
            }
        }

        public IEnumerable<IParameterModel> PIDFeedbackHighSleepEnableModels
        {
            get
            {
                if (_pidFeedbackHighSleepEnableModels != null)
                {
                    return _pidFeedbackHighSleepEnableModels;
                }

                var result = _parameterModelFactory.Build<PidHighSleepEnableField>().ToList();
                // Only the first model is reworded. It gets a question caption and is shown as an
                // enum with 0 = No and 1 = Yes, whatever its own type.
                var model = result.FirstOrDefault();
                if (model != null)
                {
                    model.Caption = Resources.pidThresholdsHighSleepEnableQuestion;
                    model.OverrideType(FenveZa.Parameters.ParameterType.Enum);
                    model.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
                    {
                        new NullableKeyValuePair<long, string>(0, Shared.Properties.Resources.No), 
                        new NullableKeyValuePair<long, string>(1, Shared.Properties.Resources.Yes)
                    });
                }
                
                return _pidFeedbackHighSleepEnableModels = result;
            }
        }

        public bool LowTripThresholdConfigApplicable
        {
            get
            {
                return TripTheDriveIfPidGoesTooLow == 1;
            }
        }

        public IEnumerable<IParameterModel> HighTripThresholdModels
        {
            get
            {
                if (_highTripThresholdModels != null)
                {
                    return _highTripThresholdModels;
                }

                var result = _parameterModelFactory.Build<PidThresholdsHighTripField>().ToList();
                foreach (var model in result)
                {
                    model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                }

                return _highTripThresholdModels = result;
            }
        }

        public IEnumerable<IParameterModel> LowThresholdModels
        {
            get
            {
                if (_lowThresholdModels != null)
                {
                    return _lowThresholdModels;
                }

                // Low mode is always included. A mode value of 1 adds delay and low threshold, and
                // 2 adds delay and at-setpoint band. Any other value, or a missing parameter,
                // leaves only the mode; for example, mode 2 yields [LowMode, LowDelay,
                // AtSetpointBand].
                var fieldsEnumerable = new List<Enum>
                {
                    PidThresholdsLowSetupField.CmdqPidFeedbackLowMode
                };
                if (_pidFeedbackLowModeParameter?.Value == (PValue)1.0M)
                {
                    fieldsEnumerable.Add(PidThresholdsLowSetupField.CmdqPidFeedbackLowDelay);
                    fieldsEnumerable.Add(PidThresholdsLowSetupField.CmdqPidFeedbackLowThresholdUu);
                }
                if (_pidFeedbackLowModeParameter?.Value == (PValue)2.0M)
                {
                    fieldsEnumerable.Add(PidThresholdsLowSetupField.CmdqPidFeedbackLowDelay);
                    fieldsEnumerable.Add(PidThresholdsLowSetupField.CmdqPidAtSetpointBandUu);
                }

                var result = _parameterModelFactory.Build(fieldsEnumerable).ToList();
                // Copies the mode's options and drops the one keyed 0, so this list offers only
                // non-zero modes; setting the mode to 0 happens through
                // TripTheDriveIfPidGoesTooLow instead.
                var feedbackLowModeParameter = result.GetParameter(PidThresholdsLowSetupField.CmdqPidFeedbackLowMode);
                if (feedbackLowModeParameter != null)
                {
                    var enumerable =
                        feedbackLowModeParameter.MnemonicCaptionList.Select(
                            x => new NullableKeyValuePair<long, string>(x.Value, x.Name)).ToList();
                    enumerable.RemoveAll(x => x.Key == 0);

                    feedbackLowModeParameter.OverrideMnemonicCaptionList(enumerable);
                }

                // Only the two user-unit fields get the selected symbol; mode and delay keep their
                // own.
                foreach (var model in result.Where(model => Equals(model.Name, PidThresholdsLowSetupField.CmdqPidFeedbackLowThresholdUu.ToString()) || Equals(model.Name, PidThresholdsLowSetupField.CmdqPidAtSetpointBandUu.ToString())))
                {
                    model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                }
                    
                return _lowThresholdModels = result;
            }
        }

        public string SetupErrorMessage
        {
            get
            {
                // Shows the error message only while the PID enable value equals 0; any other
                // value gives an empty string.
                return _pidSetupParameter?.Value != (PValue)0.00M
                    ? string.Empty
                    : Resources.FixedSpeedApplication_PidThresholds_ErrorMessage_Content;
            }
        }

        private void TripTheDriveIfPidGoesTooHighOnChanged()
        {
            // The setting is written for any value, but only 0 and 1 are mirrored into the high
            // trip threshold parameter.
            _settingsProvider.WriteDeviceSetting(_highTripThresholdSelectionSetting, TripTheDriveIfPidGoesTooHigh.ToString());

            if (TripTheDriveIfPidGoesTooHigh == 0)
            {
                _highTripThresholdParameter.SetValue((PValue)0.00M);
            }
            else if(TripTheDriveIfPidGoesTooHigh == 1)
            {
                _highTripThresholdParameter.SetValue((PValue)1.00M);
            }

            // Only the flag is announced; the cached high trip models are kept.
            RaisePropertyChanged(nameof(HighTripThresholdConfigApplicable));
        }

        private void TripTheDriveIfPidGoesTooLowOnChanged()
        {
            // Writing 0 or 1 here sets the low mode field. If that parameter then reports a Value
            // change, the handler rebuilds LowThresholdModels; for example, 1 adds the delay and
            // low threshold fields.
            _settingsProvider.WriteDeviceSetting(_lowTripThresholdSelectionSetting, TripTheDriveIfPidGoesTooLow.ToString());

            if (TripTheDriveIfPidGoesTooLow == 0)
            {
                _lowModeThresholdParameter.SetValue((PValue)0M);
            }
            else if(TripTheDriveIfPidGoesTooLow == 1)
            {
                _lowModeThresholdParameter.SetValue((PValue)1M);
            }

            RaisePropertyChanged(nameof(LowTripThresholdConfigApplicable));
        }
        
        private void UserUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other user-unit property changes are ignored; only a change of the selected unit
            // clears the three lists that carry a symbol.
            if (Equals(e.PropertyName, "UserUnitSelected"))
            {
                // The caches are cleared before the notifications are raised, so a view that reads
                // again on notification gets lists rebuilt with the new symbol.
                _lowThresholdModels = null;
                _highThresholdModels = null;
                _highTripThresholdModels = null;

                RaisePropertyChanged(nameof(LowThresholdModels));
                RaisePropertyChanged(nameof(HighThresholdModels));
                RaisePropertyChanged(nameof(HighTripThresholdModels));
            }
        }
    }
}
