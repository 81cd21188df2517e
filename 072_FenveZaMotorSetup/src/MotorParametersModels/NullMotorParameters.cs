/*
 * Placeholder motor model with no device or parameter source and device type None; it sets no
 * summary names but still raises the SummaryParameters change.
 */
using FenveZa.MotorSetup.Strings;
using FenveZa.Mechanical;

namespace FenveZa.MotorSetup.MotorParametersModels
{
	public class NullMotorParameters : MotorParametersModel
	{
		public override MechanicalDeviceType MotorType => MechanicalDeviceType.None;

		public override string Title => MotorTypes.NullMotorLabel;

		public override string MotorsTitle => MotorTypes.AsynchronousMotorsTitle;

		public NullMotorParameters()
			: base(null, null)
		{
			RaisePropertyChanged("SummaryParameters");
		}
	}
}
