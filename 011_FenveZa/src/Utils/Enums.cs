namespace FenveZa.Common.Utils
{
	/// <summary>
	/// Drive enumerations the GT8 ramps controls (104) compare the drive mode parameter with.
	/// </summary>
	public static class Enums
	{
		/// <summary>Drive modes, numbered as the drive mode parameter (and DeviceModes) number them.</summary>
		public enum DRIVEMODES
		{
			open_loop = 1,
			rfc_a = 2,
			rfc_s = 3,
			regen = 4
		}
	}
}
