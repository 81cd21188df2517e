/*
 * Rack and pinion settings: gearbox ratio data, machine-type unit queries and a turn pitch.
 */
namespace RENLEZA.Aoi.Settings.MachineTypes
{
	public interface IRackAndPinionMachineTypeUnitSetting : IGearboxDataUnitSetting, IMachineTypeUnitSetting
	{
		double TurnPitch { get; set; }
	}
}
