using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Scope.Properties;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// A model that exposes parameters that are used for reducing current loop motor noise.
  /// </summary>
  public class CurrentLoopMotorNoiseModel : PerformanceModel
  {
    /// <summary>
    /// Backing field for whether the current loop I gain is manually assigned.
    /// </summary>
    private bool _manuallyAssignGainRatio = true;

    /// <summary>
    /// Current loop parameters associated with motor noise.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    private static readonly ( int, int )[] CurrentLoopNoisePars = { ( 4, 31 ),
                                                                    ( 4, 32 ) };

    /// <summary>
    /// Parameter used to set the current loop filter.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    private static readonly ( int, int ) CurrentLoopFilter = ( 4, 12 );

    /// <summary>
    /// Parameter for current loop P gain.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    private static readonly ( int, int ) CurrentLoopP = ( 4, 13 );

    /// <summary>
    /// Parameter for the current loop I gain.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    private static readonly ( int, int ) CurrentLoopI = ( 4, 14 );

    /// <summary>
    /// Performanace parameter used to control the sesorless filter.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    private static readonly ( int, int ) SensorlessModeFilter = ( 3, 79 );

    /// <summary>
    /// Grouping caption
    /// </summary>
    public override string Caption => SR.CurrentLoopMotorNoiseModel_Caption;

    /// <summary>
    /// Gets the current loop filter.
    /// </summary>
    public IParameter CurrentLoopFilterParameter { get; }

    /// <summary>
    /// Gets the sensorless mode filter.
    /// </summary>
    public IParameter SensorlessModeFilterParameter { get; }

    /// <summary>
    /// Gets the current loop P parameter.
    /// </summary>
    public IParameter CurrentLoopPParameter { get; }

    /// <summary>
    /// Gets the current loop I parameter that is used to control Performance->CurrentLoop->Current_Loop_Parameters->CL_KI parameter.
    /// </summary>
    public IParameter CurrentLoopIParameter { get; }

    /// <summary>
    /// Gets the current loop I control that is used to control Performance->CurrentLoop->Current_Loop_Parameters->CL_KI parameter.
    /// </summary>
    public PerformanceModel CurrentLoopIControl => Children.FirstOrDefault( c => c is ConfigModel a && a.BaseObject == CurrentLoopIParameter );

    /// <summary>
    /// Gets or sets a value indicating whether the current loop I gain should be manually assigned.
    /// </summary>
    public bool ManuallyAssignGainRatio
    {
      get => this._manuallyAssignGainRatio;
      set
      {
        if( value == this._manuallyAssignGainRatio )
        {
          return;
        }

        this._manuallyAssignGainRatio = value;
        PerformanceModel currentLoopIControl = this.CurrentLoopIControl;
        if( currentLoopIControl != null )
        {
          currentLoopIControl.IsEnabled = value;
        }
        this.OnPropertyChanged( nameof(this.ManuallyAssignGainRatio) );
      }
    }

    /// <summary>
    /// Gets the I gain to P gain ratio.
    /// </summary>
    public double Ration { get; }

    /// <summary>
    /// Backing field for the device.
    /// </summary>
    private IDevice _device;

    /// <summary>
    /// Initializes a new instance of the <see cref="CurrentLoopMotorNoiseModel"/> class.
    /// </summary>
    /// <param name="device"> The device. </param>
    public CurrentLoopMotorNoiseModel( IDevice device )
    {
      this._device = device;
      // Called before the null check below, so a null device yields no filter parameter here.
      this.CurrentLoopFilterParameter = device?.Parameter( CurrentLoopFilter.Item1, CurrentLoopFilter.Item2 );

      // Every parameter is monitored with this model as owner, so a single ClearMonitoring call in
      // Dispose stops them all.
      this.CurrentLoopFilterParameter?.SetMonitoring( this, true );

      if( device != null && DeviceEx.IsSensorless( device ) )
      {
        this.SensorlessModeFilterParameter = ParameterCaptionOverrides.AddParameter( this, device, SensorlessModeFilter.Item1,
          SensorlessModeFilter.Item2 );
        this.SensorlessModeFilterParameter?.SetMonitoring( this, true );
      }

      this.CurrentLoopIParameter = ParameterCaptionOverrides.AddParameter( this, device, CurrentLoopI.Item1,
        CurrentLoopI.Item2 );
      this.CurrentLoopIParameter?.SetMonitoring( this, true );

      this.CurrentLoopPParameter = ParameterCaptionOverrides.AddParameter( this, device, CurrentLoopP.Item1,
        CurrentLoopP.Item2 );
      this.CurrentLoopPParameter?.SetMonitoring( this, true );

      foreach ( ( int, int ) parInfo in CurrentLoopNoisePars )
      {
        int menu = parInfo.Item1;
        int par = parInfo.Item2;
        IParameter noisePar = ParameterCaptionOverrides.AddParameter( this, device, menu, par );
        noisePar?.SetMonitoring( this, true );
      }

      this.ManuallyAssignGainRatio = true;

      if( this.CurrentLoopPParameter != null && this.CurrentLoopIParameter != null)
      {
        this.CurrentLoopPParameter.PropertyChanged += this.OnCurrentLoopPParameterOnPropertyChanged;
        this.Ration = this.CurrentLoopIParameter.Value.AsDouble / this.CurrentLoopPParameter.Value.AsDouble;
      }
    }

    /// <summary>
    /// Property changed for the P gain parameter.
    /// </summary>
    /// <param name="sender">Property sender.</param>
    /// <param name="e">Property Changed Event.</param>
    private void OnCurrentLoopPParameterOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e )
    {
      if( this.ManuallyAssignGainRatio == false && e.PropertyName == nameof(this.CurrentLoopPParameter.Value))
      {
        if( sender is IParameter param )
        {
          var newIGain = param.Value.AsDouble * this.Ration;

          this.CurrentLoopIParameter.Value = new PValue( newIGain, this.CurrentLoopIParameter.Precision );
        }
      }
    }

    public override void Dispose()
    {
      if( this._device != null )
      {
        // Monitoring is cleared before the device reference is dropped, because the device is
        // needed for the call.
        this._device.ClearMonitoring( this );
        this._device = null;
      }

      if( this.CurrentLoopPParameter != null )
      {
        this.CurrentLoopPParameter.PropertyChanged -= this.OnCurrentLoopPParameterOnPropertyChanged;
      }

      base.Dispose();
    }
  }
}
