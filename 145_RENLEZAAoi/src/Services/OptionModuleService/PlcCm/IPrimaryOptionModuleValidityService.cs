/*
 * Decides from a slot device's classifier whether that device may act as the primary module.
 */
namespace RENLEZA.Aoi.Services.OptionModuleService.PlcCm
{
	using FenveZa.Devices;

	public interface IPrimaryOptionModuleValidityService
	{
		bool IsValidAsPrimaryModule(IClassifier slotDeviceClassifier);
	}
}
