/*
 * Servo values and IsPhaseToPhase get setters; current-loop gains and both compatible-type lists
 * remain get-only.
 */
namespace FenveZa.Mechanical.Motors.Custom
{
	public interface IPermanentMagnetServoCustomMotor : ICustomMotor, IPermanentMagnetServoMotor, ICurrentGainsMotor, IPhasedMotor
	{
		new decimal? CurrentStall { get; set; }
		new decimal? Kt { get; set; }
		new decimal? Ke { get; set; }
		new decimal? MotorThermalTimeConstant1 { get; set; }
		new decimal? TorqueNominal { get; set; }
		/// <summary>
		/// A plain bool, so it always holds true or false.
		/// </summary>
		new bool IsPhaseToPhase { get; set; }

	}
}
