/*
 * Holds extensions, patterns and localized dialog filters for parameter, macro, custom list, raw
 * and legacy parameter files; each filter text is built once at type initialization from the
 * patterns declared above it, so later changes to the writable pattern fields do not reach the
 * texts.
 */
using FenveZa.Strings;

namespace FenveZa.Files
{
	public static class ParameterFileExtensions
	{
		public static string ParameterFile = ".parfile";
		public static string ParameterFileFilter = "*.parfile";

		public static string MacroParameterFile = ".macro";
		public static string MacroParameterFileFilter = "*.macro";

		public static string CustomListFile = ".customlist";
		public static string CustomListFileFilter = "*.customlist";

		public static string RawParameterFile = ".bin";
		public static string RawParameterFileFilter = "*.bin";
		public static string RawParameterFileFilterText = SR.RawParameterFile + "|" + RawParameterFileFilter;

		public static string ParameterFileFilterText = SR.ParameterFile + "|" + ParameterFileFilter;
		public static string MacroParameterFileFilterText = SR.MacroParameterFile + "|" + MacroParameterFileFilter;
		public static string CustomListFileFilterText = SR.CustomListFile + "|" + CustomListFileFilter;
		/// <summary>
		/// Gives *.parfile;*.macro, so one filter entry matches both kinds.
		/// </summary>
		public static string AllParameterFilesFilter = ParameterFileFilter + ";" + MacroParameterFileFilter;
		public static string AllParameterFilesFilterText = SR.ParameterFile + "|" + AllParameterFilesFilter;
		/// <summary>
		/// Appends the all-files pair, giving two entries: parameter files, then all files.
		/// </summary>
		public static string AllParameterFilesFilterText2 = SR.ParameterFile + "|" + AllParameterFilesFilter + "|" + GeneralFileExtensions.AllFilesFilterText;

		public static string LegacyParameterFilesFilter = "*.par";
		public static string LegacyParameterFilesFilterText = SR.ParameterFile + "|" + LegacyParameterFilesFilter;
	}
}
