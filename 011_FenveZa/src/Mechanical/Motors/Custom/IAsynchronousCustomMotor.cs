/*
 * Redeclares the asynchronous motor's rated values as settable, hiding the read-only inherited
 * ones.
 */
namespace FenveZa.Mechanical.Motors.Custom
{
	public interface IAsynchronousCustomMotor : ICustomMotor, IAsynchronousMotor
	{
		new decimal? Frequency { get; set; }
		new decimal? TorqueNominal { get; set; }
		new decimal? PowerFactor { get; set; }
	}
}
