/*
 * Adds no members; it gives IMachineTypeUnitSetting a type of its own.
 */
namespace RENLEZA.Aoi.Settings.MachineTypes
{
	public interface INoMachineTypeUnitSetting : IMachineTypeUnitSetting
	{
	}
}
