using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Scope.Properties;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Settings;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// Model that is used to set low speed operation of sensorless motor mode.
  /// </summary>
  public class LowSpeedSensorLessModel: PerformanceModel
  {
    /// <summary>
    /// Low speed operation is not used in application.
    /// </summary>
    private const int _noLoadValue = 0;

    /// <summary>
    /// Low speed operation is used in application.
    /// </summary>
    private const int _loadedValue = 1;

    /// <summary>
    /// Custom setting for low speed operation.
    /// </summary>
    private const int _manualValue = 2;

    /// <summary>
    /// Caption of the performance model that is shown in UI.
    /// </summary>
    public override string Caption => SR.LowSpeedSensorLessModel_Caption;

    /// <summary>
    /// The settings provider of the current device.
    /// </summary>
    private ISettingsProvider _settingsProvider;

    /// <summary>
    /// Backing field for NoLoad.
    /// </summary>
    private bool _noLoad;

    /// <summary>
    /// Option button whether to use low speed option in application is set to not used.
    /// </summary> 
    public bool NoLoad
    {
      get => this._noLoad;
      set
      {
        if( value == this._noLoad )
        {
          return;
        }

        this._noLoad = value;
        if( this._noLoad )
        {
          this.SetNoLoadValues();
        }
        this.OnPropertyChanged( nameof(this.NoLoad) );
      }
    }

    /// <summary>
    /// Backing field for Loaded.
    /// </summary>
    private bool _loaded;

    /// <summary>
    /// Option button whether to use low speed option in application is set to is used.
    /// </summary> 
    public bool Loaded
    {
      get => this._loaded;
      set
      {
        if( value == this._loaded )
        {
          return;
        }

        this._loaded = value;
        if( this._loaded )
        {
          this.SetLoadedValues();
        }
        this.OnPropertyChanged( nameof(this.Loaded) );
      }
    }

    /// <summary>
    /// Backed field for Manual.
    /// </summary>
    private bool _manual;

    /// <summary>
    /// Option button whether the low speed option values are used.
    /// </summary>
    public bool Manual
    {
      get => this._manual;
      set
      {
        if( value == this._manual )
        {
          return;
        }

        this._manual = value;
        // Throws when the current model is null; the constructor can leave it null only if the
        // device has no 5.71 parameter.
        this.LowSpeedSensorlessModeCurrent.IsEnabled = value;
        if ( _manual )
        {
          // Only Manual is saved from here; No load and Loaded are saved inside their own value
          // setters.
          this.SaveSetting( _manualValue );
        }
        this.OnPropertyChanged( nameof(this.Manual) );
      }
    }

    /// <summary>
    /// Parameter that contains the current limit in low speed operation.
    /// </summary>
    public ConfigModel LowSpeedSensorlessModeCurrent { get; }

    /// <summary>
    /// Performance parameter that is related to low speed sensorless mode.
    /// </summary>
    public IParameter RfcLowSpeedMode { get; }

    /// <summary>
    /// Unique identifier in settings list for the low speed current option.
    /// </summary>
    private string _currentModeSettingIdentifier = "LowSpeedSensorlessModeCurrentConfigMode";

    /// <summary>
    /// Initializes a new instance of the <see cref="LowSpeedSensorLessModel"/> class.
    /// </summary>
    /// <param name="device"> Current device. </param>
    public LowSpeedSensorLessModel( IDevice device )
    {
      // ConfigModel is created here even if the parameter is missing, so the null check below only
      // guards against the RFC parameter.
      this.LowSpeedSensorlessModeCurrent = new ConfigModel( device.Parameter( 5, 71 ), ParameterCaptionOverrides.CaptionOverrides );
      this.RfcLowSpeedMode = ParameterCaptionOverrides.AddParameter(this, device, 5, 64 );

      ParameterCaptionOverrides.AddParameter( this, device, 3, 79 );     

      if( this.RfcLowSpeedMode != null && this.LowSpeedSensorlessModeCurrent != null )
      {
        // Without a valid stored choice, Manual is the default, which also writes setting value 2.
        if( !this.LoadDeviceSettings( device ) )
        {
          this.Manual = true;
        }

        this.LowSpeedSensorlessModeCurrent.IsEnabled = Manual;

        this.Children.Add( LowSpeedSensorlessModeCurrent );
      }
    }

    /// <summary>
    /// Determines whether to load sensorless mode option from settings provider.
    /// </summary>
    /// <param name="device"> Current device. </param>
    /// <returns> Settings are present in settings provider. </returns>
    private bool LoadDeviceSettings( IDevice device )
    {
      // Must run before any setter that calls SaveSetting, since those write through this
      // provider.
      this._settingsProvider = SettingsManager.GetDeviceSettings( device );
      if( this._settingsProvider != null )
      {
        if( this._settingsProvider.HasSetting( this._currentModeSettingIdentifier, SettingContext.Device ) )
        {
          var setting = this._settingsProvider.GetSettings( this._currentModeSettingIdentifier, SettingContext.Device );
          if( setting.Count > 0 )
          {
            var firstSetting = setting.First();
            // A stored value that does not parse, or that is not 0, 1 or 2, makes this return
            // false so the caller falls back to Manual.
            if( decimal.TryParse( firstSetting.Value.ToString(), out var settingValue ) )
            {
              // All three flags are cleared first so that only the stored option ends up true.
              this.NoLoad = false;
              this.Loaded = false;
              this.Manual = false;

              if( settingValue == _noLoadValue ) // no load
              {
                // Setting this also writes the preset current and saves the value again.
                this.NoLoad = true;
                return true;
              }
              else if (settingValue == _loadedValue ) // loaded
              {
                this.Loaded = true;
                return true;
              }
              else if (settingValue == _manualValue ) // manual
              {
                this.Manual = true;
                return true;
              }
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Set values for current limit based on the low speed mode and handle value for save setting.
    /// </summary>
    private void SetNoLoadValues()
    {
      SaveSetting( _noLoadValue );
      // The current is 20 when the RFC low speed mode is zero, otherwise 50; Loaded uses 20 or
      // 100.
      this.LowSpeedSensorlessModeCurrent.Value.Value = this.RfcLowSpeedMode.Value == decimal.Zero ? 20 : 50;
    }

    /// <summary>
    /// Set values for current limit based on the low speed mode and handle value for save setting.
    /// </summary>
    private void SetLoadedValues()
    {
      SaveSetting( _loadedValue );
      this.LowSpeedSensorlessModeCurrent.Value.Value = this.RfcLowSpeedMode.Value == decimal.Zero ? 20 : 100;
    }

    /// <summary>
    /// Writes the option setting that are to be loaded when the device is loaded.
    /// </summary>
    /// <param name="value"> The option value. </param>
    private void SaveSetting( decimal value )
    {
      // Nothing is written if no settings provider was found for the device.
      this._settingsProvider?.WriteSetting( this._currentModeSettingIdentifier, value, SettingContext.Device );
    }
  }
}
