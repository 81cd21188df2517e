using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Scope.Properties;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// Model that is used to apply the Quiet environment settings to the motor.
  /// </summary>
  public class ApplyQuietEnvironmentModel : PerformanceModel
  {
    /// <summary>
    /// Gets the current device.
    /// </summary>
    private IDevice Device { get; }

    /// <summary>
    /// Header for the model.
    /// </summary>
    public override string Caption => SR.ApplyQuietEnvironmentModel_Caption;

    /// <summary>
    /// The question asked in the UI.
    /// </summary>
    public string Question { get; }

    /// <summary>
    /// The command to set the parameters.
    /// </summary>
    public ICommand Command { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ApplyQuietEnvironmentModel"/> class.
    /// </summary>
    public ApplyQuietEnvironmentModel( IDevice device )
    {
      Device = device;
      Command = new DelegateCommand( OnApplySettings );
      Question = SR.ApplyQuietEnvironmentModel_Question;
    }

    /// <summary>
    /// Apply the Quiet settings.
    /// </summary>
    private void OnApplySettings()
    {
      var dev = Device;
      // With no device the command does nothing.
      if( dev == null )
      {
        return;
      }
      DeviceEx.ApplyQuietSettings( dev );
    }
  }
}
