/*
 * Holds the state of the pump-cleaning page of a guided setup and builds the parameter lists that
 * page shows. Three 0/1 flags (cleaning required, able to run backwards, time-interval cleaning)
 * are loaded from device settings in the constructor, and each setter-triggered change writes the
 * flag back before doing dependent work. Clearing a flag cascades down: clearing cleaning-required
 * clears the other two, and clearing run-backwards clears time-interval; each clear zeroes the
 * cleaning interval parameter and resets the manual-clean input selections. The IO and
 * time-interval lists are cached, while the profile and monitoring lists are rebuilt on every
 * read. Device online-state and option-module changes raise property-changed so bound views
 * re-read, and Dispose detaches the online-state handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.SolarPump.Fields.PumpCleaning;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators;

/// <summary>
/// NonShared creation gives each importer its own instance, so the flags and cached lists are never
/// shared between pages.
/// </summary>
[Export(typeof(IPumpCleaningCoordinator))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public sealed class PumpCleaningCoordinator : CoordinatorBase, IPumpCleaningCoordinator, IDisposable
{
    private readonly IParameterModelFactory2 _parameterModelFactory;
    private readonly ISettingsProvider _settingsProvider;
    private readonly IIoParameterModelFactory _ioParameterModelFactory;
    private readonly IConnectDevice _connectDevice;
    /// <summary>
    /// Lazily built cache; null means rebuild on next read, which the option-module handler relies
    /// on to invalidate it.
    /// </summary>
    private IEnumerable<IIoParameterModel> _manualCleanInputContentModels;
    /// <summary>
    /// Built once on first read and kept for the instance's lifetime.
    /// </summary>
    private IEnumerable<IParameterModel> _timeIntervalCleaningContentModels;

    /// <summary>
    /// Flags are held as long so 0 and 1 can round-trip through the device settings store; only 0
    /// is treated as cleared, and any nonzero value counts as set.
    /// </summary>
    private long _isPumpCleaningRequired;
    private long _isPumpAbleToRunBackwards;
    private long _isTimeIntervalCleaningRequired;
    /// <summary>
    /// Resolved once in the constructor and may be null, which is why every write to it uses ?.
    /// </summary>
    private readonly IParameter _cleaningIntervalTimeParameter;

    /// <summary>
    /// Device-setting keys used as given; each flag reads and writes only its own key.
    /// </summary>
    private readonly string _pumpCleaningSetting = "8384DB1C-E8EB-42E2-9F17-A790F13F5EE1"; //IsPumpCleaningRequired
    private readonly string _pumpRunBackwardsSetting = "97B2FC90-5F5A-4CF0-B840-C8A18012FCE4"; //PumpAbleToRunBackwards
    private readonly string _timeIntervalCleanSetting = "A6696597-E283-40BA-8EEE-E34D628AF7F3"; //TimeIntervalCleaningSelected

    public PumpCleaningCoordinator(IParameterModelFactory2 parameterModelFactory, IIoParameterModelFactory ioParameterModelFactory, ISettingsProvider settingsProvider,
        IOptionModuleService optionModuleService, IConnectDevice connectDevice, ICachedParameterRepository cachedParameterRepository)
    {
        _parameterModelFactory = parameterModelFactory;
        _settingsProvider = settingsProvider;
        _ioParameterModelFactory = ioParameterModelFactory;
        _connectDevice = connectDevice;
        // The manual-clean input list depends on the selected option-module device, so the cache
        // is dropped and the view told to re-read and rebuild it.
        optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) => {
            _manualCleanInputContentModels = null;
            RaisePropertyChanged(nameof(ManualCleanInputContentModels));
        };

        _cleaningIntervalTimeParameter = cachedParameterRepository.Parameter(TimeIntervalCleaningField.CleaningIntervalTime);
        // Backing fields are assigned directly, so no OnChanged callback runs and nothing is
        // written back or cascaded at construction; 0L is the value passed for an unset key.
        _isPumpCleaningRequired = _settingsProvider.ReadDeviceSetting(_pumpCleaningSetting, 0L);
        _isPumpAbleToRunBackwards = _settingsProvider.ReadDeviceSetting(_pumpRunBackwardsSetting, 0L);
        _isTimeIntervalCleaningRequired = _settingsProvider.ReadDeviceSetting(_timeIntervalCleanSetting, 0L);
        // Paired with the unsubscribe in Dispose.
        _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;
    }

    public long IsPumpCleaningRequired
    {
        get => _isPumpCleaningRequired;
        // The callback reads IsPumpCleaningRequired rather than value, so it depends on
        // SetProperty having stored the new value first.
        set => SetProperty(ref _isPumpCleaningRequired, value, nameof(IsPumpCleaningRequired), IsPumpCleaningRequiredOnChanged);
    }

    private void IsPumpCleaningRequiredOnChanged()
    {
        // Persisted as its decimal string, e.g. 1 becomes "1", matching what the constructor reads
        // back as a long.
        _settingsProvider.WriteDeviceSetting(_pumpCleaningSetting, IsPumpCleaningRequired.ToString());

        // Cascade on clear: reading ManualCleanInputContentModels here builds the list if it was
        // not cached yet, so the reset always reaches the current models.
        if (IsPumpCleaningRequired == 0)
        {
            _cleaningIntervalTimeParameter?.SetValue((PValue)0.0m);
            foreach (var m in ManualCleanInputContentModels)
            {
                m.ResetSelectedItem();
            }
            // Set through the properties so their own callbacks persist 0 and cascade; e.g.
            // clearing with run-backwards at 1 also runs its clear, which zeroes the interval and
            // resets the inputs again before clearing time-interval.
            IsPumpAbleToRunBackwards = 0;
            IsTimeIntervalCleaningRequired = 0;
        }

        // Derived property with no setter, so its change must be raised by hand here.
        RaisePropertyChanged(nameof(PumpCleaningSetupApplicable));
    }

    /// <summary>
    /// True only while the flag is 0; e.g. IsPumpCleaningRequired = 1 gives false.
    /// </summary>
    public bool PumpCleaningSetupApplicable
    {
        get => IsPumpCleaningRequired == 0;
    }

    public long IsPumpAbleToRunBackwards
    {
        get => _isPumpAbleToRunBackwards;
        set => SetProperty(ref _isPumpAbleToRunBackwards, value, nameof(IsPumpAbleToRunBackwards), IsPumpAbleToRunBackwardsOnChanged);
    }

    private void IsPumpAbleToRunBackwardsOnChanged()
    {
        _settingsProvider.WriteDeviceSetting(_pumpRunBackwardsSetting, IsPumpAbleToRunBackwards.ToString());

        // Same partial cascade as above, but leaves IsPumpCleaningRequired untouched.
        if (IsPumpAbleToRunBackwards == 0)
        {
            _cleaningIntervalTimeParameter?.SetValue((PValue)0.0m);
            foreach (var m in ManualCleanInputContentModels)
            {
                m.ResetSelectedItem();
            }
            IsTimeIntervalCleaningRequired = 0;
        }

        RaisePropertyChanged(nameof(PumpAbleToRunBackwardsApplicable));
    }

    public bool PumpAbleToRunBackwardsApplicable
    {
        get => IsPumpAbleToRunBackwards == 0;
    }
    public long IsTimeIntervalCleaningRequired
    {
        get => _isTimeIntervalCleaningRequired;
        set => SetProperty(ref _isTimeIntervalCleaningRequired, value, nameof(IsTimeIntervalCleaningRequired), IsTimeIntervalCleaningRequiredOnChanged);
    }

    private void IsTimeIntervalCleaningRequiredOnChanged()
    {
        _settingsProvider.WriteDeviceSetting(_timeIntervalCleanSetting, IsTimeIntervalCleaningRequired.ToString());

        // 0 writes 0.0 and 1 writes 1440.0 to the interval parameter; any other value persists the
        // setting but leaves the parameter as it was.
        switch (IsTimeIntervalCleaningRequired)
        {
            case 0: _cleaningIntervalTimeParameter?.SetValue((PValue)0.0m); break;
            case 1: 
                _cleaningIntervalTimeParameter?.SetValue((PValue)1440.0m); 
                break;
        }

        RaisePropertyChanged(nameof(TimeIntervalCleaningSetupApplicable));
    }

    public bool TimeIntervalCleaningSetupApplicable
    {
        get => IsTimeIntervalCleaningRequired == 0;
    }

    public IEnumerable<IIoParameterModel> ManualCleanInputContentModels
    {
        get
        {
            // ToList fixes one set of model instances, so the reset loops in the cascades act on
            // the same objects the view is bound to.
            return _manualCleanInputContentModels ?? (_manualCleanInputContentModels = _ioParameterModelFactory.Build<ManualCleaningIOField>
                (FenveZa.GuidedSetup.Shared.Enums.IoDirection.Input, FenveZa.GuidedSetup.Shared.Enums.IoType.Digital).ToList());
        }
    }

    public IEnumerable<IParameterModel> TimeIntervalCleaningContentModels
    {
        // Cached like the IO list but never invalidated, so it reflects the device state at first
        // read.
        get { return _timeIntervalCleaningContentModels ?? (_timeIntervalCleaningContentModels = _parameterModelFactory.Build<TimeIntervalCleaningField>().ToList()); }
    }

    public IEnumerable<IParameterModel> PumpCleaningProfileContentModels
    {
        get
        {
            // Rebuilt on every read, so the caption overrides below must be reapplied each time;
            // models are matched by menu and parameter number.
            var parameterModel = _parameterModelFactory.Build<PumpCleaningProfileField>().ToList();

            foreach (var m in parameterModel)
            {
                if (m.MenuNumber == 1 && m.Number == 26)
                {
                    m.Caption = "Cleaning Reference";
                }

                if (m.MenuNumber == 2 && m.Number == 12)
                {
                    m.Caption = "Cleaning Acceleration Rate";
                }

                if (m.MenuNumber == 2 && m.Number == 22)
                {
                    m.Caption = "Cleaning Deceleration Rate";
                }
            }

            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> PumpCleaningMonitoringContentModels
    {
        get
        {
            // The alternate field set is used only when the classifier is one of these values and
            // DriveMode reads 1; otherwise the default list built below is kept.
            int[] productClassifications = { 5, 1, 2 };
            // Read from the underlying device on each access, so the choice follows the device's
            // current DriveMode.
            var driveMode = _connectDevice.UnderlyingDevice.Parameter("DriveMode").Value.AsInt;
            var parameterModel = _parameterModelFactory.BuildMonitored<PumpCleaningMonitoringField>().ToList();

            if (_connectDevice.Classifier.IsOneOf(productClassifications) && driveMode == 1)
            {
                parameterModel = _parameterModelFactory.BuildMonitored<PumpCleaningMonitoringFieldOL_GT8>().ToList();
            }

            foreach (var m in parameterModel)
            {
                // Every model in the list is switched to the monitoring view, whichever field set
                // was chosen.
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
                // Parameter 30.17 is shown as an enum whose captions map raw values 0 to 7 to
                // cleaning phases.
                if (m.MenuNumber == 30 && m.Number == 17)
                {
                    var entries = new List<NullableKeyValuePair<long,string>>
                    {
                        new(0, "Not cleaning / Idle (0)"),
                        new(1, "Clean phase 1 reverse (1)"),
                        new(2, "Clean phase 1 forward (2)"),
                        new(3, "Clean phase 2 reverse (3)"),
                        new(4, "Clean phase 2 forward (4)"),
                        new(5, "Clean phase 3 reverse (5)"),
                        new(6, "Clean phase 3 forward (6)"),
                        new(7, "End of cleaning cycle (7)")
                    };
                    m.OverrideMnemonicCaptionList(entries);
                    m.OverrideType(ParameterType.Enum);
                }
            }

            return parameterModel;
        }
    }

    public IEnumerable<IParameterModel> PumpCleaningMonitoringBitsContentModels
    {
        get
        {
            var parameterModel = _parameterModelFactory.BuildMonitored<PumpCleaningMonitoringBitsField>().ToList();
            foreach (var m in parameterModel)
            {
                m.DisplayMode = FenveZa.Common.WPFUserControls.Parameters.DisplayMode.MonitoringView;
            }
            return parameterModel;
        }
    }


    /// <summary>
    /// Both monitoring getters rebuild their lists, so these notifications make the view re-run the
    /// device-dependent field-set choice.
    /// </summary>
    private void OnDeviceOnlineStateChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(PumpCleaningMonitoringBitsContentModels));
        RaisePropertyChanged(nameof(PumpCleaningMonitoringContentModels));
    }

    public void Dispose()
    {
        // Null-checked because Dispose detaches the handler that the constructor attached.
        if (_connectDevice != null) _connectDevice.OnlineStateChanged -= OnDeviceOnlineStateChanged;
    }
}
