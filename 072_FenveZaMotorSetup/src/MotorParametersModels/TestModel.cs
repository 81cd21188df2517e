/*
 * Builds the list of parameters for manual motor configuration. It picks five parameter names
 * according to the subclass's MotorType and creates each one through a ParameterFactory over the
 * accessor given at construction. The list is rebuilt on every read of TestManualParameters.
 */
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.MotorSetup.Parameters;
using FenveZa.Parameters;
using System.Collections.Generic;
using FenveZa.Mechanical;

namespace FenveZa.MotorSetup.MotorParametersModels
{
	public abstract class TestModel : BindableBase
	{
		private readonly IDeviceParameterAccessor _source;
		protected TestModel(IDeviceParameterAccessor source)
		{
			_source = source;
		}

		public IEnumerable<IParameter> TestManualParameters => ManualConfigParameters();

		public abstract MechanicalDeviceType MotorType { get; }

		private IEnumerable<IParameter> ManualConfigParameters()
		{
			ParameterFactory parameterFactory = new ParameterFactory(_source);
			List<IParameter> parameters = new List<IParameter>();
			List<string> parameterNames = new List<string>();
			// Asynchronous induction motors get the rated-frequency and power-factor set; every
			// other type, including None, gets the Ke and torque-per-amp set.
			if (MotorType == MechanicalDeviceType.AsynchronousInduction)
			{
				parameterNames.Add("RatedCurrent");
				parameterNames.Add("RatedVoltage");
				parameterNames.Add("NumberOfMotorPoles");
				parameterNames.Add("RatedFrequency");
				parameterNames.Add("RatedPowerFactor");
			}
			else
			{
				parameterNames.Add("RatedCurrent");
				parameterNames.Add("NumberOfMotorPoles");
				parameterNames.Add("RatedVoltage");
				parameterNames.Add("Ke");
				parameterNames.Add("TorquePerAmpRfcs");
			}
			if (parameterNames != null)
			{
				foreach (string item in parameterNames)
				{
					IParameter parameter = parameterFactory.CreateParameter(item, "");
					parameters.Add(parameter);
				}
			}
			return parameters;
		}
	}
}
