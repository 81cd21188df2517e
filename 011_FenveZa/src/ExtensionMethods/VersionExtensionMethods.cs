using System;

namespace FenveZa.ExtensionMethods
{
	/// <summary>
	/// Version extension methods.
	/// </summary>
	public static class VersionExtensionMethods
	{
		/// <summary>
		/// Converts the subset of a version to an integer.
		/// </summary>
		/// <remarks>
		/// Each part of the version cannot exceed 99. Used to create the product identifier for the optimizations raised from the version. Calling
		/// code is obviously sensitive to how this conversion results in the integer, as it has meaning (e.g. product IDs). 
		/// </remarks>
		/// <param name="version">Input.</param>
		/// <returns>Integer version.</returns>
		public static int ToPaddedInteger(this Version version)
		{
			// Each part is held to two digits so that it cannot carry into the next part.
			if (version.Revision > 99)
			{
				throw new ArgumentOutOfRangeException(nameof(version), "Revision cannot be greater than 99.");
			}

			if (version.Build > 99)
			{
				throw new ArgumentOutOfRangeException(nameof(version), "Build cannot be greater than 99.");
			}

			if (version.Minor > 99)
			{
				throw new ArgumentOutOfRangeException(nameof(version), "Minor version cannot be greater than 99.");
			}

			if (version.Major > 99)
			{
				throw new ArgumentOutOfRangeException(nameof(version), "Major version cannot be greater than 99.");
			}

			var integer = 0;

			// An undefined Build or Revision is -1 and adds nothing, so Version(1, 2) gives
			// 1020000.
			if (version.Revision > 0)
			{
				integer += version.Revision;
			}

			if (version.Build > 0)
			{
				integer += version.Build * 100;
			}

			if (version.Minor > 0)
			{
				integer += version.Minor * 10000;
			}

			if (version.Major > 0)
			{
				integer += version.Major * 1000000;
			}

			return integer;
		}
	}
}
