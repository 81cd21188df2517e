/*
 * Only three hybrid process values gain setters; current-loop gains and IsPhaseToPhase remain
 * get-only here.
 */
namespace FenveZa.Mechanical.Motors.Custom
{
	public interface IHybridProcessCustomMotor : ICustomMotor, IHybridProcessMotor, ICurrentGainsMotor, IPhasedMotor
	{
		new decimal? CurrentNominalSensorless { get; set; }
		new decimal? OverCurrentPercentage { get; set; }

		/// <summary>
		/// Back-EMF constant — RMS induced/m/s
		/// </summary>
		new decimal? Ke { get; set; }
	}
}
