using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// Class that models the bandwidth.
  /// </summary>
  public class BandwidthModel: PerformanceModel
  {
    private PValue _currentMaxBandwidth;

    /// <summary>
    /// The caption of the model.
    /// </summary>
    public override string Caption => string.Empty;

    /// <summary>
    /// Gets or sets the current maximum bandwidth.
    /// </summary>
    public PValue CurrentMaxBandwidth
    {
      get => _currentMaxBandwidth;
      set
      {
        // Throws if a null value is assigned; a change also caps the bandwidth before notifying.
        if( value.Equals( _currentMaxBandwidth ) )
        {
          return;
        }
        _currentMaxBandwidth = value;
        CapBandwidthValue();
        OnPropertyChanged( "CurrentMaxBandwidth" );
      }
    }

    /// <summary>
    /// Gets the setup method.
    /// </summary>
    public IParameter SetupMethodParameter { get; }

    /// <summary>
    /// Gets the bandwidth.
    /// </summary>
    public IParameter BandwidthParameter { get; }

    /// <summary>
    /// Gets the motor inertia
    /// </summary>
    public IParameter MotorInertiaParameter { get; }

    /// <summary>
    /// Gets or sets the current configured bandwith value of the IFD.
    /// </summary>
    public int BandwidthValue
    {
      // Reads as 0 when the device has no bandwidth parameter.
      get => BandwidthParameter?.Value.AsInt ?? 0;
      set
      {
        if( BandwidthParameter != null && BandwidthParameter.Value != value)
        {
          BandwidthParameter.Value = value;
          OnPropertyChanged( "BandwidthValue" );
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether the bandwidth is calculated from inertia.
    /// </summary>
    public bool IsBandwidthSetup
    {
      get => SetupMethodParameter != null && SetupMethodParameter.Value == decimal.One;
      set
      {
        int pValue = value ? 1 : 0;
        // The method is not changed while motor inertia is zero, because the inertia-based setup
        // needs it; this line also needs MotorInertiaParameter to be non-null when the setup
        // parameter exists.
        if( SetupMethodParameter != null && SetupMethodParameter.Value != pValue && MotorInertiaParameter.Value != decimal.Zero )
        {
          SetupMethodParameter.Value = pValue;
          // 70 is written only when switching to inertia-based setup and the bandwidth still
          // equals its default.
          if( pValue == 1 && BandwidthParameter != null && BandwidthParameter.Value == BandwidthParameter.Default )
          {
            // Use a preset bandwidth only if it has not been changed from the default value
            BandwidthValue = 70;
          }
          OnPropertyChanged( "IsBandwidthSetup" );
          OnPropertyChanged( "IsManualSetup" );
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether the bandwidth is set manually.
    /// </summary>
    public bool IsManualSetup
    {
      // Returns false when the setup method parameter is missing, like IsBandwidthSetup.
      get => SetupMethodParameter != null && SetupMethodParameter.Value == decimal.Zero;
      set
      {
        int pValue = value ? 0 : 1;
        if( SetupMethodParameter != null && SetupMethodParameter.Value != pValue)
        {
          SetupMethodParameter.Value = pValue;
          OnPropertyChanged( "IsManualSetup" );
          OnPropertyChanged( "IsBandwidthSetup" );
        }
      }
    }

    /// <summary>
    /// Clamps the bandwidth down to the maximum; lower values are left unchanged.
    /// </summary>
    private void CapBandwidthValue()
    {
      if( this.BandwidthValue > (double)this.CurrentMaxBandwidth )
      {
        this.BandwidthValue = this.CurrentMaxBandwidth.AsInt;
      }
    }

    public IEnumerable<PValue> AvailableBandwidths { get; } = new List<PValue>
    {
      (PValue)100m,
      (PValue)200m,
      (PValue)300m,
      (PValue)400m,
      (PValue)500m,
      (PValue)600m,
      (PValue)700m,
      (PValue)800m,
      (PValue)900m,
      (PValue)1000m
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="BandwidthModel"/> class.
    /// </summary>
    /// <param name="device"> The device. </param>
    public BandwidthModel( IDevice device )
    {
      if( device != null )
      {
        SetupMethodParameter = device.Parameter( 3, 17 );
        MotorInertiaParameter = device.Parameter( 3, 18 );
        BandwidthParameter = device.Parameter( 3, 20 );
        // Integer division rounds the current value up to a whole hundred with 50 of headroom, for
        // example 70 gives (220/100)*100 = 200 and 260 gives 400.
        this.CurrentMaxBandwidth = ((this.BandwidthValue + 150) / 100) * 100;
      }
    }
  }
}
