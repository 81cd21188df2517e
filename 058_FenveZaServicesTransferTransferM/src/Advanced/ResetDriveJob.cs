/*
 * Resets a device and completes once the device reports the Operational configuration state. The
 * state handler is attached just before Reset is called and detached in Finish and Dispose, so
 * later state changes no longer reach this job.
 */
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Services.Transfer.TransferManager.Strings;
using FenveZa.Transfers;
using NLog;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
  internal class ResetDriveJob : DeviceControlJob
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public ResetDriveJob(IDevice device)
      : base(device)
    {
      Title = string.Format(SR.ResetDriveTitleFormat, device.Classifier.DeviceName);
    }

    public override void Dispose()
    {
      base.Dispose();

      if (Device != null)
      {
        Device.ConfigurationStateChanged -= OnDevice_ConfigurationStateChanged;
      }
    }

    protected override void ExecuteDeviceCommand()
    {
      Device.ConfigurationStateChanged += OnDevice_ConfigurationStateChanged;

      Logger.Trace("Initiating device reset");
      Device.Reset();
      Logger.Trace("Initiated device reset");
    }

    protected override void Finish()
    {
      Device.ConfigurationStateChanged -= OnDevice_ConfigurationStateChanged;
      base.Finish();
    }

    private void OnDevice_ConfigurationStateChanged(ConfigurationState configState)
    {
      // Events count only while the job is Running. Configured is logged as the reset in progress,
      // Operational finishes the job, and other states are ignored.
      if (State == TransferState.Running && configState == ConfigurationState.Configured)
      {
        Logger.Trace("Resetting device");
      }
      else if (State == TransferState.Running && configState == ConfigurationState.Operational)
      {
        // This calls the override below, which detaches the handler before the base finish runs.
        Finish();
      }
    }
  }
}
