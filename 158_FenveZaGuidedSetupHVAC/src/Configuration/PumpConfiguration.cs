/*
 * Holds the pump control type and motor control type chosen during setup. Each value sits in a
 * field, and every assignment is written through to device settings by the settings provider. The
 * constructor stores the provider and calls the parameterless Import at once, so a new instance
 * starts from the stored values, or from NoSelection when none are stored. The dictionary overload
 * of Import and Export move the same two values in and out as integer strings keyed by the two
 * setting names. Both Import overloads raise ImportComplete once both values are set.
 */
using FenveZa.Connect.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.HVAC.Configuration
{
  public interface IPumpConfiguration : INotifyPropertyChanged
  {
    /// <summary>
    /// Gets or Sets the selected pump control type
    /// </summary>
    PumpControlType CurrentPumpControlType { get; set; }

    /// <summary>
    /// Gets or Sets the selected motor control type
    /// </summary>
    MotorControlType CurrentMotorControlType { get; set; }

    /// <summary>
    /// Gets the flag indicating if the motor type is open loop or not
    /// </summary>
    bool IsOpenLoopMotorType { get; }
  }

  public class PumpConfiguration : BindableBase, IPumpConfiguration, ISettingsProviderImportExport
  {
    #region Fields

    private readonly ISettingsProvider _settingsProvider;
    private PumpControlType _currentPumpControlType;
    private MotorControlType _currentMotorType;

    /// <summary>
    /// These keys are shared by device settings and the Export dictionary, so changing either one
    /// stops earlier stored or exported values from being found.
    /// </summary>
    private readonly string SettingNameCurrentPumpType = "B7CE8BA7-7D33-4013-9F3B-DC0B28370DF3";
    private readonly string SettingNameCurrentMotorType = "09627CDF-608D-479E-855F-225E5AB32047";

    #endregion Fields

    #region Constructors

    public PumpConfiguration(ISettingsProvider settingsProvider)
    {
      _settingsProvider = settingsProvider;
      Import();
    }
    #endregion Constructors

    #region Properties

    public PumpControlType CurrentPumpControlType
    {
      get => _currentPumpControlType;
      // Hands SetProperty a callback that persists the new value to device settings under the pump
      // key.
      set => SetProperty(ref _currentPumpControlType, value, action: () =>
      {
        _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentPumpType, value);
      });
    }

    public MotorControlType CurrentMotorControlType
    {
      get => _currentMotorType;
      set => SetProperty(ref _currentMotorType, value, action: () =>
      {
        _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentMotorType, value);
      });
    }

    /// <summary>
    /// True only for InductionOpenLoop; NoSelection and PermanentMagnetSensorless both give false.
    /// </summary>
    public bool IsOpenLoopMotorType => new List<MotorControlType>() { MotorControlType.InductionOpenLoop }.Contains(CurrentMotorControlType);
    #endregion Properties

    #region Methods

    public void Import(IDictionary<string, object> settings)
    {
      CurrentPumpControlType = ReadSetting(SettingNameCurrentPumpType, settings, PumpControlType.NoSelection);
      CurrentMotorControlType = ReadSetting(SettingNameCurrentMotorType, settings, MotorControlType.NoSelection);

      // Raised after both properties are assigned, so handlers see the imported pair together
      // rather than half of it.
      ImportComplete?.Invoke(this, new EventArgs());
    }

    public void Import()
    {
      CurrentPumpControlType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentPumpType, PumpControlType.NoSelection);
      CurrentMotorControlType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentMotorType, MotorControlType.NoSelection);

      ImportComplete?.Invoke(this, new EventArgs());
    }

    public IDictionary<string, object> Export()
    {
      // Each enum is cast to int before ToString, so NoSelection exports as "-1", and ReadSetting
      // later parses that numeric string back to NoSelection.
      return new Dictionary<string, object>
      {
        {SettingNameCurrentPumpType, ((int) CurrentPumpControlType).ToString()},
        {SettingNameCurrentMotorType, ((int) CurrentMotorControlType).ToString()},
      };
    }

    public event EventHandler ImportComplete;

    internal static T ReadSetting<T>(string key, IDictionary<string, object> valuesDictionary, T defaultValue)
      where T : struct, Enum
    {

      // A missing key and a value that Enum.TryParse cannot read both fall back to defaultValue
      // rather than throwing.
      if (!valuesDictionary.TryGetValue(key, out var valueFromDictionary))
      {
        return defaultValue;
      }

      if (!Enum.TryParse(valueFromDictionary.ToString(), out T cachedIndex))
      {
        return defaultValue;
      }

      return cachedIndex;
    }
    #endregion Methods
  }
}
