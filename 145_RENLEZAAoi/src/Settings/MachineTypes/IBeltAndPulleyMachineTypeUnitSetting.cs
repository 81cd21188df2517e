/*
 * Belt and pulley settings: machine-type unit queries with their own input and output ratio
 * values.
 */
namespace RENLEZA.Aoi.Settings.MachineTypes
{
	public interface IBeltAndPulleyMachineTypeUnitSetting : IMachineTypeUnitSetting
	{
		double RatioInput { get; set; }

		double RatioOutput { get; set; }
	}
}
