/*
 * Defines the parameter model for hybrid process motors. It reports that device type and its
 * titles. On construction it takes six parameter names from the supplied macro set as the summary
 * list, then raises a change for SummaryParameters so bindings re-read it.
 */
using FenveZa.Devices;
using FenveZa.MotorSetup.MotorParameterMacros;
using FenveZa.MotorSetup.Strings;
using FenveZa.Parameters;
using FenveZa.Mechanical;

namespace FenveZa.MotorSetup.MotorParametersModels
{
	public sealed class HybridMotorParameters : MotorParametersModel
	{
		public override MechanicalDeviceType MotorType => MechanicalDeviceType.HybridProcessMotors;

		public override string Title => MotorTypes.HybridTitle;

		public override string MotorsTitle => MotorTypes.HybridMotorsTitle;

		public HybridMotorParameters(IDevice device, IDeviceParameterAccessor parameterSource, MotorParameterMacrosBase macros)
			: base(device, parameterSource)
		{
			base.SummaryParameterNames = new string[6] { macros.RatedCurrentParameterName, macros.RatedVoltageParameterName, macros.NumberOfMotorPolesParameterName, macros.RatedSpeedParameterName, macros.KeParameterName, macros.KtParameterName };
			RaisePropertyChanged("SummaryParameters");
		}
	}
}
