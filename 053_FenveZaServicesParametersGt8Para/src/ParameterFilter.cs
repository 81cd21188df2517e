using System;
namespace FenveZa.Services.Parameters.Gt8ParameterFile {
	[Flags]
	public enum ParameterFilter {
		/// <summary>
		/// None sets all eight low bits, so it overlaps every other flag.
		/// </summary>
		None = 0xff,
		Cloneable = 0x01,
		NonDefault = 0x02,
		IncludeMenuZero = 0x40,
		IncludeNoDownload = 0x80,
	}
}
