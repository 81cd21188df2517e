/*
 * Worm drive settings: machine-type unit queries with their own ratio values but no gearbox ratio
 * type.
 */
namespace RENLEZA.Aoi.Settings.MachineTypes
{
	public interface IWormDriveMachineTypeUnitSetting : IMachineTypeUnitSetting
	{
		double RatioInput { get; set; }

		double RatioOutput { get; set; }
	}
}
