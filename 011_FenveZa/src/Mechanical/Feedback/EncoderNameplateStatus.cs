/*
 * Outcomes for an encoder nameplate; Unknown, zero, is the enum's default value.
 */
namespace FenveZa.Mechanical.Feedback
{
	public enum EncoderNameplateStatus
	{
		Unknown = 0,
		Success = 1,
		Timeout = 2,
		FileNotFound = 3,
		NoConnection = 4
	}
}
