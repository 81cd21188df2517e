/*
 * Transfer warning bit flags, each change on its own bit, so several warnings combine into one
 * value with bitwise OR.
 */
using System;
namespace FenveZa.Services.Parameters.Gt8ParameterFile {
	[Flags]
	public enum TransferWarnings {
		RatingChange           = 0x0001,
		CurrentScalingChange   = 0x0002,

		Option1Change          = 0x0004,
		Option2Change          = 0x0008,
		Option3Change          = 0x0010,
		Option4Change          = 0x0020,
		DerivativeChange       = 0x0040,
	}
}
