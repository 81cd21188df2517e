/*
 * Joins gearbox data and machine type unit settings under one type, adding no members.
 */
namespace RENLEZA.Aoi.Settings.MachineTypes
{
	public interface IStandardGearboxRatioMachineTypeUnitSetting : IGearboxDataUnitSetting, IMachineTypeUnitSetting
	{
	}
}
