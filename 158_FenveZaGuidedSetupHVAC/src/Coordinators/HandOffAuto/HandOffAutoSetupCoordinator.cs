/*
 * Tracks which auto-mode reference source is selected and exposes the parameter model groups the
 * hand-off-auto step shows for it. The constructor loads the selection from device settings,
 * defaulting to AnalogReference. Each later change is persisted, passed to the hand-off-auto
 * functions so they can set parameter values, and followed by change notifications for the two
 * flags that say which extra setup group applies. The three parameter model collections are built
 * on first access from field enums and then cached.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Fields.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Functions.HandOffAuto;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto
{
  public sealed class HandOffAutoSetupCoordinator : CoordinatorBase, IHandOffAutoSetupCoordinator
  {
    #region Fields

    private readonly IParameterModelFactory _parameterModelFactory;
    private readonly ISettingsProvider _settingsProvider;
    private readonly IHandOffAutoFunctions _handOffAutoFunctions;
    /// <summary>
    /// Key under which the selection is read from and written to device settings.
    /// </summary>
    private readonly string _autoModeReferenceSelectionSetting = "6E6A308A-1E82-4321-8991-95FAF0DDF0E7";

    private AutoModeReferenceType _selectedAutoReference;
    private IEnumerable<IParameterModel> _analogInputSetupModels;
    private IEnumerable<IParameterModel> _fixedReferenceSetupModels;
    private IEnumerable<IParameterModel> _accelerationAndDecelerationSetupModels;
    #endregion Fields

    #region Constructors

    public HandOffAutoSetupCoordinator(IParameterModelFactory parameterModelFactory, ISettingsProvider settingsProvider, IHandOffAutoFunctions handOffAutoFunctions)
    {
      _parameterModelFactory = parameterModelFactory;
      _settingsProvider = settingsProvider;
      _handOffAutoFunctions = handOffAutoFunctions;

      // Goes through the property, so the loaded value takes the same SetProperty path as later
      // user changes.
      SelectedAutoReference = _settingsProvider.ReadDeviceSettingEnum(_autoModeReferenceSelectionSetting, AutoModeReferenceType.AnalogReference);
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// For ClosedLoopPID and BACnet, both this flag and FixedReferenceSetupRequired are false.
    /// </summary>
    public bool AnalogInputSetupRequired => SelectedAutoReference == AutoModeReferenceType.AnalogReference;

    public bool FixedReferenceSetupRequired => SelectedAutoReference == AutoModeReferenceType.FixedReference;

    /// <summary>
    /// ??= builds each collection once, on first read, and later reads return the cached instance.
    /// This one passes only AnalogueInput1Mode to Build and caches the result as returned, while
    /// the two below materialize theirs with ToList.
    /// </summary>
    public IEnumerable<IParameterModel> AnalogInputSetupModels => _analogInputSetupModels ??= _parameterModelFactory.Build<AutoModeReferenceField>(AutoModeReferenceField.AnalogueInput1Mode);

    public IEnumerable<IParameterModel> FixedReferenceSetupModels => _fixedReferenceSetupModels ??= _parameterModelFactory.Build<FixedReferenceField>().ToList();

    public IEnumerable<IParameterModel> AccelerationAndDecelerationSetupModels => _accelerationAndDecelerationSetupModels ??= _parameterModelFactory.Build<AccelerationAndDecelerationFields>().ToList();

    /// <summary>
    /// Gets a collection of <see cref="NullableKeyValuePair{TKey,TValue}" />, for the content presenter to use as the bindable source for auto reference selection
    /// </summary>
    /// <value>
    /// A collection of <see cref="NullableKeyValuePair{TKey,TValue}" />
    /// </value>
    public IEnumerable<NullableKeyValuePair<long,string>> AutoReferenceSelectionKeyValuePairs => new List<NullableKeyValuePair<long,string>>()
    {
      new NullableKeyValuePair<long, string>((long)AutoModeReferenceType.AnalogReference, "Analog Reference"),
      new NullableKeyValuePair<long, string>((long)AutoModeReferenceType.FixedReference, "Fixed Reference"),
      new NullableKeyValuePair<long, string>((long)AutoModeReferenceType.ClosedLoopPID, "Closed-loop PID"),
      new NullableKeyValuePair<long, string>((long)AutoModeReferenceType.BACnet, "BACnet")
    }; 

    public AutoModeReferenceType SelectedAutoReference
    {
      get => _selectedAutoReference;
      set => SetProperty(ref _selectedAutoReference, value, action: SelectedAutoReferenceOnChanged);
    }

    private void SelectedAutoReferenceOnChanged()
    {
      // Persists first, so the stored selection matches what is then pushed to the parameter
      // values.
      _settingsProvider.WriteDeviceSettingEnum(_autoModeReferenceSelectionSetting, SelectedAutoReference);

      if (Enum.TryParse(SelectedAutoReference.ToString(), out AutoModeReferenceType autoModeReferenceType))
      {
        _handOffAutoFunctions.SetParameterValuesOnAutoModeReferenceSelectionChanged(autoModeReferenceType);
      }

      // Both flags are derived from SelectedAutoReference, so views must be told to re-read them
      // after every selection change.
      RaisePropertyChanged(nameof(AnalogInputSetupRequired));
      RaisePropertyChanged(nameof(FixedReferenceSetupRequired));
    }
    #endregion Properties
  }
}
