using System.Collections.ObjectModel;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Scope.Properties;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// The speed loop of the tuning tab: its bandwidth, which sets the gains from the motor inertia, and the
  /// errors that block that setup. While any error stands the bandwidth is disabled; the errors are checked
  /// again whenever the motor inertia or the setup method changes.
  /// </summary>
  public class TuningSpeedLoopModel : PerformanceModel
  {
    public override string Caption => SR.TuningSpeedLoopModel_Caption;

    public BandwidthModel Bandwidth { get; }

    /// <summary>
    /// Why the bandwidth cannot be set up from the inertia; empty when it can.
    /// </summary>
    public ObservableCollection<string> Errors { get; } = new ObservableCollection<string>();

    public TuningSpeedLoopModel( IDevice device )
    {
      Bandwidth = new BandwidthModel( device );
      Children.Add( Bandwidth );
      if( Bandwidth.MotorInertiaParameter != null )
      {
        Bandwidth.MotorInertiaParameter.PropertyChanged += OnParameterChanged;
      }
      CheckErrors();
    }

    private void OnParameterChanged( object sender, PropertyChangedEventArgs e )
    {
      if( e.PropertyName == nameof( IParameter.Value ) )
      {
        CheckErrors();
      }
    }

    private void CheckErrors()
    {
      Errors.Clear();
      if( Bandwidth.SetupMethodParameter == null || Bandwidth.BandwidthParameter == null )
      {
        Errors.Add( SR.TuningSpeedLoopModel_NoBandwidthSetup );
      }
      else if( Bandwidth.MotorInertiaParameter == null || Bandwidth.MotorInertiaParameter.Value == decimal.Zero )
      {
        Errors.Add( SR.TuningSpeedLoopModel_NoMotorInertia );
      }
      Bandwidth.IsEnabled = Errors.Count == 0;
    }

    public override void Dispose()
    {
      if( Bandwidth.MotorInertiaParameter != null )
      {
        Bandwidth.MotorInertiaParameter.PropertyChanged -= OnParameterChanged;
      }
      base.Dispose();
    }
  }
}
