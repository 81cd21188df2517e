/*
 * Conveyor settings: gearbox ratio data, machine-type unit queries and a decimal circumference.
 */
namespace RENLEZA.Aoi.Settings.MachineTypes
{
	public interface IConveyorMachineTypeUnitSetting : IGearboxDataUnitSetting, IMachineTypeUnitSetting
	{
		decimal Circumference { get; set; }
	}
}
