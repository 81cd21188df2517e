/*
 * Gives hybrid process and servo motors one shared phase-to-phase flag.
 */
namespace FenveZa.Mechanical.Motors
{
	public interface IPhasedMotor
	{
		bool IsPhaseToPhase { get; }
	}}
