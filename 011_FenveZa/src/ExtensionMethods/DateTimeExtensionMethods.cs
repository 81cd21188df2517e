using System;

namespace FenveZa.ExtensionMethods
{
	/// <summary>
	/// DateTime extension methods.
	/// </summary>
	public static class DateTimeExtensionMethods
	{
		/// <summary>
		/// Returns this <see cref="DateTime"/> instance converted to the equivalent <see cref="String"/> representation
		/// using the ISO 8601 standard.
		/// </summary>
		/// <param name="dateTime">Input value.</param>
		/// <returns>This instance converted to an ISO 8601 standard <see cref="String"/>.</returns>
		public static string ToUtcString(this DateTime dateTime)
		{
			// ToUniversalTime treats an Unspecified Kind as local time. "O" gives the round-trip
			// form, ending in Z for UTC.
			return dateTime.ToUniversalTime().ToString("O");
		}
	}
}
