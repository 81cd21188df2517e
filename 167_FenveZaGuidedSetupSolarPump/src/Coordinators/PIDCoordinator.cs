/*
 * Exposes the parameter models, flags and messages that a guided-setup UI binds to when
 * configuring a pump PID loop. Most model lists are built from factories on first read and cached,
 * but the feedback-setup, error-response and monitoring lists are rebuilt on every read so they
 * can be customised or refreshed. The constructor looks up several cached parameters and
 * subscribes to their value changes, turning them into property-change notifications for dependent
 * properties. Two threshold-required flags are restored from device settings at construction, then
 * written back and mirrored into device parameters whenever they change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual;
using FenveZa.GuidedSetup.SolarPump.Fields.PumpPID;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators;

public sealed class PIDCoordinator : CoordinatorBase, IPIDCoordinator
{
    #region Fields

    private readonly IParameter _pidDisabledParameter;

    private readonly IParameterModelFactory2 _parameterModelFactory;

    private readonly ISettingsProvider _settingsProvider;

    private readonly IIoParameterModelFactory _ioParameterModelFactory;

    /// <summary>
    /// Device-setting key under which the high-threshold flag is stored; the constructor reads it
    /// and the flag's change handler writes it.
    /// </summary>
    private readonly string _pumpPIDHighThresholdSetting = "FF68C941-DE6C-409F-BD43-4F78A673908D";

    private readonly string _pumpPIDLowThresholdSetting = "300AE988-655C-4B3A-8554-C3B3D100EE29";

    /// <summary>
    /// Null until PumpPIDAnalogFeedbackContentModels is first read; set back to null when the
    /// option module's selected device changes, so the next read builds a new list.
    /// </summary>
    private IEnumerable<IIoParameterModel> _pumpPidAnalogFeedbackContentModels;

    private IEnumerable<IParameterModel> _pumpPidFeedbackLossSpeedModels;

    private readonly IParameter _feedbackLossModeParameter;

    private IEnumerable<IParameterModel> _pumpPidSetpointContentModels;

    private IEnumerable<IParameterModel> _pumpPidGainsContentModels;

    private IEnumerable<IParameterModel> _pumpPidHighThresholdContentModels;

    private IEnumerable<IParameterModel> _pumpPidLowThresholdContentModels;

    /// <summary>
    /// Holds 0 or 1 in normal use; only those two values change the threshold parameter, though any
    /// value is persisted.
    /// </summary>
    private long _isPumpPidHighThresholdRequired;

    private long _isPumpPidLowThresholdRequired;

    private readonly IParameter _pumpPidHighThresholdParameter;

    private readonly IParameter _pumpPidLowThresholdParameter;

    private readonly IConnectDevice _connectDevice;

    #endregion

    public PIDCoordinator(
        IParameterModelFactory2 parameterModelFactory,
        IIoParameterModelFactory ioParameterModelFactory,
        ISettingsProvider settingsProvider,
        IOptionModuleService optionModuleService,
        ICachedParameterRepository cachedParameterRepository,
        IConnectDevice connectDevice)
    {
        _parameterModelFactory = parameterModelFactory;
        _settingsProvider = settingsProvider;
        _ioParameterModelFactory = ioParameterModelFactory;
        _connectDevice = connectDevice;

        // Any value of this parameter other than 2 makes PIDDisabledErrorMessage return the
        // disabled text and clears the threshold and feedback choices.
        _pidDisabledParameter =
            cachedParameterRepository.Parameter(AutoModeReferenceSelectField.AutoModeReferenceSelect);

        if (_pidDisabledParameter != null)
        {
            // Detaching first keeps this instance's handler from being attached twice to the same
            // parameter.
            _pidDisabledParameter.PropertyChanged -= PidDisabledParameterOnPropertyChanged;
            _pidDisabledParameter.PropertyChanged += PidDisabledParameterOnPropertyChanged;
        }

        // Clears the cached analog feedback list and notifies bindings, so the next read rebuilds
        // the IO models for the newly selected device.
        optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
        {
            _pumpPidAnalogFeedbackContentModels = null;
            RaisePropertyChanged(nameof(PumpPIDAnalogFeedbackContentModels));
        };

        _pumpPidHighThresholdParameter =
            cachedParameterRepository.Parameter(PumpPIDHighThresholdField.PID_FeedbackHighTripThreshold);

        _pumpPidLowThresholdParameter =
            cachedParameterRepository.Parameter(PumpPIDLowThresholdField.PID_LowThreshold);

        _feedbackLossModeParameter =
            cachedParameterRepository.Parameter(PumpPIDFeedbackSetupField.PID_FeedbackLossAction);

        if (_feedbackLossModeParameter != null)
        {
            _feedbackLossModeParameter.PropertyChanged -= FeedbackLossModeParameterOnPropertyChanged;
            _feedbackLossModeParameter.PropertyChanged += FeedbackLossModeParameterOnPropertyChanged;
        }

        // Assigns the field directly rather than through the property, so startup neither writes
        // the setting back nor touches the threshold parameter; with no stored value the flag
        // starts at 0.
        _isPumpPidHighThresholdRequired =
            _settingsProvider.ReadDeviceSetting(_pumpPIDHighThresholdSetting, 0L);

        _isPumpPidLowThresholdRequired =
            _settingsProvider.ReadDeviceSetting(_pumpPIDLowThresholdSetting, 0L);

        // Online-state changes refresh the monitoring list, which is rebuilt on each read.
        _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;
    }

    #region Private Methods

    private void PidDisabledParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Other property names are ignored; only value changes alter the message and the threshold
        // state.
        if (!Equals(e.PropertyName, "Value")) return;

        RaisePropertyChanged(nameof(PIDDisabledErrorMessage));

        // A value of 2 leaves the current choices alone. Any other value, for example 0, sets both
        // flags to 0 through their setters (persisting "0" and writing 0.0 to each threshold
        // parameter) and clears the selected item of every analog feedback model.
        if (_pidDisabledParameter.GetValue().AsInt == 2) return;

        IsPumpPIDHighThresholdRequired = 0;
        IsPumpPIDLowThresholdRequired = 0;

        // Reading the property builds and caches the list first if it is still null, so the same
        // instances that bindings hold are the ones reset.
        foreach (var model in PumpPIDAnalogFeedbackContentModels)
        {
            model.ResetSelectedItem();
        }
    }

    public string PIDDisabledErrorMessage
    {
        get
        {
            // Returns an empty string only when the parameter value equals 2; every other value
            // produces the resource message.
            if (_pidDisabledParameter?.GetValue() != (PValue)2m)
            {
                return Resources.PIDDisabledMessageText;
            }

            return string.Empty;
        }
    }

    public long IsPumpPIDHighThresholdRequired
    {
        get => _isPumpPidHighThresholdRequired;
        set
        {
            // The change callback handles persistence and the parameter update, so only this
            // setter triggers them, not the constructor.
            _ = this.SetProperty(ref _isPumpPidHighThresholdRequired, value,
                nameof(IsPumpPIDHighThresholdRequired), IsPumpPidHighThresholdRequiredOnChanged);
        }
    }

    private void IsPumpPidHighThresholdRequiredOnChanged()
    {
        // Stored as text; the constructor reads it back as a long with a default of 0.
        _settingsProvider.WriteDeviceSetting(_pumpPIDHighThresholdSetting,
            IsPumpPIDHighThresholdRequired.ToString());

        // A flag of 1 writes 1.0 to the high-threshold parameter and 0 writes 0.0. Any other value
        // is saved to settings but leaves the parameter unchanged, and a missing parameter is
        // skipped.
        switch (IsPumpPIDHighThresholdRequired)
        {
            case 0:
                _pumpPidHighThresholdParameter?.SetValue((PValue)0.0m);
                break;

            case 1:
                _pumpPidHighThresholdParameter?.SetValue((PValue)1.0m);
                break;
        }

        // PumpPIDHighThresholdControlSetupApplicable is computed from the flag, so bindings must
        // be told to re-read it here.
        RaisePropertyChanged(nameof(PumpPIDHighThresholdControlSetupApplicable));
    }

    public bool PumpPIDHighThresholdControlSetupApplicable => IsPumpPIDHighThresholdRequired == 1;

    public long IsPumpPIDLowThresholdRequired
    {
        get => _isPumpPidLowThresholdRequired;
        set
        {
            _ = this.SetProperty(ref _isPumpPidLowThresholdRequired, value,
                nameof(IsPumpPIDLowThresholdRequired), IsPumpPidLowThresholdRequiredOnChanged);
        }
    }

    private void IsPumpPidLowThresholdRequiredOnChanged()
    {
        // Same persistence as the high threshold, under its own setting key.
        _settingsProvider.WriteDeviceSetting(_pumpPIDLowThresholdSetting,
            IsPumpPIDLowThresholdRequired.ToString());

        // Mirrors the high-threshold switch: 1 writes 1.0 and 0 writes 0.0 to the low-threshold
        // parameter.
        switch (IsPumpPIDLowThresholdRequired)
        {
            case 0:
                _pumpPidLowThresholdParameter?.SetValue((PValue)0.0m);
                break;

            case 1:
                _pumpPidLowThresholdParameter?.SetValue((PValue)1.0m);
                break;
        }

        RaisePropertyChanged(nameof(PumpPIDLowThresholdControlSetupApplicable));
    }

    public bool PumpPIDLowThresholdControlSetupApplicable => IsPumpPIDLowThresholdRequired == 1;



    /// <summary>
    /// Builds analog input IO models once and materialises them with ToList, so later reads and the
    /// reset loop work on the same instances.
    /// </summary>
    public IEnumerable<IIoParameterModel> PumpPIDAnalogFeedbackContentModels =>
        _pumpPidAnalogFeedbackContentModels ??= _ioParameterModelFactory
            .Build<PumpPIDFeedbackSetupAnalogIO>(Shared.Enums.IoDirection.Input,
                Shared.Enums.IoType.Analog)
            .ToList();


    /// <summary>
    /// Not cached: each read builds new models from the factory and reapplies the overrides below.
    /// </summary>
    public IEnumerable<IParameterModel> PumpPIDFeedbackSetupModels
    {
        get
        {
            var pumpPIDFeedbackSetupModelsList = _parameterModelFactory
                .Build<PumpPIDFeedbackSetupField>()
                .ToList();

            foreach (var model in pumpPIDFeedbackSetupModelsList)
            {
                // Only the model numbered 30.88 is turned into an enum with three captions, keyed
                // 0, 1 and 2.
                if (model.MenuNumber != 30 || model.Number != 88) continue;

                var mnemonicList = new List<NullableKeyValuePair<long, string>>
                {
                    new(0, "Ignore loss"),
                    new(1, "Trip drive on loss"),
                    new(2, "Run at fixed speed")
                };

                model.OverrideMnemonicCaptionList(mnemonicList);
                model.OverrideType(ParameterType.Enum);
            }

            return pumpPIDFeedbackSetupModelsList;
        }
    }

    /// <summary>
    /// Built once and cached; its visibility is decided separately by
    /// PumpPIDFeedbackLossSpeedApplicable.
    /// </summary>
    public IEnumerable<IParameterModel> PumpPIDFeedbackLossSpeedModels
        => _pumpPidFeedbackLossSpeedModels ??=
            _parameterModelFactory.Build<PumpPIDFeedbackLossSpeedField>().ToList();

    public bool PumpPIDFeedbackLossSpeedApplicable
    {
        get
        {
            // A missing parameter or null value hides the loss-speed fields instead of being
            // compared.
            if (_feedbackLossModeParameter?.Value is null)
            {
                return false;
            }

            // True only for value 2. For example, 1 returns false and 2 returns true.
            return _feedbackLossModeParameter.Value == (PValue)2m;
        }
    }
    /// <summary>
    /// Cached after the first read, like the gains list below.
    /// </summary>
    public IEnumerable<IParameterModel> PumpPIDSetpointContentModels
        => _pumpPidSetpointContentModels ??=
            _parameterModelFactory.Build<PumpPIDSetpointField>().ToList();

    public IEnumerable<IParameterModel> PumpPIDGainsContentModels =>
        _pumpPidGainsContentModels ??= _parameterModelFactory.Build<PumpPIDGainsField>().ToList();

    /// <summary>
    /// Not cached; each read rebuilds the list and reapplies the caption override.
    /// </summary>
    public IEnumerable<IParameterModel> PumpPIDErrorResponseContentModels
    {
        get
        {
            var pumpPIDErrorResponseList = _parameterModelFactory
                .Build<PumpPIDInvertErrorResponseField>()
                .ToList();

            foreach (var model in pumpPIDErrorResponseList)
            {
                // Only the model numbered 30.83 becomes an enum, with 0 for normal and 1 for
                // inverted response.
                if (model.MenuNumber != 30 || model.Number != 83) continue;

                var mnemonicList = new List<NullableKeyValuePair<long, string>>
                {
                    new(0, "Normal response"),
                    new(1, "Inverted response")
                };

                model.OverrideMnemonicCaptionList(mnemonicList);
                model.OverrideType(ParameterType.Enum);
            }

            return pumpPIDErrorResponseList;
        }
    }

    /// <summary>
    /// Both threshold lists use BuildMonitored and are cached after the first read.
    /// </summary>
    public IEnumerable<IParameterModel> PumpPIDHighThresholdContentModels => _pumpPidHighThresholdContentModels ??=
        _parameterModelFactory.BuildMonitored<PumpPIDHighThresholdField>().ToList();

    public IEnumerable<IParameterModel> PumpPIDLowThresholdContentModels => _pumpPidLowThresholdContentModels ??=
        _parameterModelFactory.BuildMonitored<PumpPIDLowThresholdField>().ToList();

    /// <summary>
    /// Rebuilt on every read, so the online-state notification makes bindings fetch fresh monitored
    /// models.
    /// </summary>
    public IEnumerable<IParameterModel> PumpPIDMonitoringContentModels
    {
        get
        {
            var pumpPIDMonitoringList = _parameterModelFactory
                .BuildMonitored<PumpPIDMonitoringField>()
                .ToList();

            foreach (var model in pumpPIDMonitoringList)
            {
                // Each model is forced to Normal display mode, whatever the factory set.
                model.DisplayMode = DisplayMode.Normal;

                // Only the model numbered 1.23 gets its caption replaced.
                if (model.MenuNumber == 1 && model.Number == 23)
                {
                    model.Caption = "PID Reference";
                }
            }

            return pumpPIDMonitoringList;
        }
    }

    /// <summary>
    /// Refresh the PumpPIDFeedbackLossSpeedApplicable on Feedback Loss Action parameter value changed.
    /// </summary>
    private void FeedbackLossModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (Equals(e.PropertyName, "Value"))
        {
            // Lets bindings re-evaluate whether the feedback-loss speed fields apply after the
            // action changes.
            RaisePropertyChanged(nameof(PumpPIDFeedbackLossSpeedApplicable));
        }
    }


    #endregion


    private void OnDeviceOnlineStateChanged(object sender, EventArgs e)
    {
        // Raising this notification is enough to rebuild the list, because the monitoring getter
        // caches nothing.
        RaisePropertyChanged(nameof(PumpPIDMonitoringContentModels));
    }

    public void Dispose()
    {
        // Detaches the online-state handler, so the device stops calling into this instance after
        // disposal.
        if (_connectDevice is not null)
        {
            _connectDevice.OnlineStateChanged -= OnDeviceOnlineStateChanged;
        }
    }
}
