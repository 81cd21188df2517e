using System;
namespace FenveZa.Services.Parameters.Gt8ParameterFile {
	[Flags]
	public enum ParameterFilter {
		/// <summary>
		/// None sets no bits, so it overlaps no other flag.
		/// </summary>
		None = 0x00,
		Cloneable = 0x01,
		NonDefault = 0x02,
		IncludeMenuZero = 0x40,
		IncludeNoDownload = 0x80,
	}
}
