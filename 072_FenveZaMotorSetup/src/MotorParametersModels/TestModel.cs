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
			// A new factory is built on each read, so every access to TestManualParameters creates
			// new parameter objects.
			ParameterFactory parameterFactory = new ParameterFactory(_source);
			List<IParameter> list = new List<IParameter>();
			List<string> list2 = new List<string>();
			// Induction motors list rated frequency and power factor. All other types list Ke and
			// torque per amp, with poles ahead of voltage.
			if (MotorType == MechanicalDeviceType.AsynchronousInduction)
			{
				list2.Add("RatedCurrent");
				list2.Add("RatedVoltage");
				list2.Add("NumberOfMotorPoles");
				list2.Add("RatedFrequency");
				list2.Add("RatedPowerFactor");
			}
			else
			{
				list2.Add("RatedCurrent");
				list2.Add("NumberOfMotorPoles");
				list2.Add("RatedVoltage");
				list2.Add("Ke");
				list2.Add("TorquePerAmpRfcs");
			}
			if (list2 != null)
			{
				foreach (string item in list2)
				{
					IParameter parameter = parameterFactory.CreateParameter(item, "");
					list.Add(parameter);
				}
			}
			return list;
		}
	}
}
