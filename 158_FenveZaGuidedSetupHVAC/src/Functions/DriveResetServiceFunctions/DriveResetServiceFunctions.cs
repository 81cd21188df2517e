/*
 * Resets the connected drive. One method does a plain reset with a wait; the other writes a save
 * value first, then writes a further parameter after the reset and disconnects.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.SleepService;

namespace FenveZa.GuidedSetup.HVAC.Functions.DriveResetServiceFunctions
{
	public class DriveResetServiceFunctions : IDriveResetServiceFunctions
	{
		private readonly IConnectDevice _connectDevice;
		private readonly ISleepService _sleepService;

		public DriveResetServiceFunctions(
			IConnectDevice connectDevice,
			ISleepService sleepService)
		{
			_connectDevice = connectDevice;
			_sleepService = sleepService;
		}

		public void ResetDrive()
		{
			_connectDevice.Reset();
			_sleepService.Sleep(1000);
		}

		public void SaveAndResetDrive()
		{
			_connectDevice.UnderlyingDevice
				.Parameter(0, 0)
				.SetValue(1001M);

			_connectDevice.Reset();
			// The steps run strictly in order: write 0.0, reset, wait 5000, write 11.20, wait
			// 1000, then disconnect. The second write therefore only follows the reset's wait.
			_sleepService.Sleep(5000);

			_connectDevice.UnderlyingDevice
				.Parameter(11, 20)
				.SetValue(1M);

			_sleepService.Sleep(1000);
			_connectDevice.GoOffline(OfflineAction.Disconnect);
		}
	}
}
