/*
 * Backs a homing freeze configuration control with five Amc slave freeze parameter groups. The F1,
 * F2 and source configuration groups each have a visibility flag, while the select and common
 * freeze mode groups have none.
 */
namespace RENLEZA.Aoi.ViewModels.PlcCm
{
	using Content;

	public interface IHomingFreezeConfigurationControlViewModel
	{
		IParameterContentViewModel AmcSlaveFreezeSelectParameters { get; }

		IParameterContentViewModel AmcSlaveFreezeSelectConfigF1Parameters { get; }

		IParameterContentViewModel AmcSlaveFreezeSelectConfigF2Parameters { get; }

		IParameterContentViewModel AmcSlaveFreezeSelectConfigSourceParameters { get; }

		IParameterContentViewModel AmcSlaveFreezeCommonFreezeModeParameters { get; }

		bool AmcSlaveFreezeSelectConfigF1ParametersVisible { get; }

		bool AmcSlaveFreezeSelectConfigF2ParametersVisible { get; }

		bool AmcSlaveFreezeSelectConfigSourceParametersVisible { get; }
	}
}
