/*
 * Device control job whose command saves the device's current values to its value provider,
 * passing true; its title comes from the string resources.
 */
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Services.Transfer.TransferManager.Strings;
using FenveZa.Transfers;
using NLog;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
  internal class SaveDriveJob : DeviceControlJob
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public SaveDriveJob(IDevice device)
      : base(device)
    {
      Title = SR.SaveDriveTitle;
    }

    protected override void ExecuteDeviceCommand()
    {
      Logger.Trace("Initiating save");
      Device.SaveToValueProvider(true);
      Logger.Trace("Initiated save");
    }
  }
}
