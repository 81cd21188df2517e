/*
 * Holds extensions and file dialog filters whose labels come from localized strings.
 */
using FenveZa.Strings;

namespace FenveZa.Files
{
	public static class GeneralFileExtensions
	{
		public static string AllFilesFilter = "*.*";
		/// <summary>
		/// Static initializers run in textual order, so AllFilesFilter must stay above this line or
		/// the text would end in a bare bar.
		/// </summary>
		public static string AllFilesFilterText = SR.AllFiles + "|" + AllFilesFilter;

		public static string CsvFile = ".csv";
		public static string CsvFileFilter = "*.csv";
		public static string CsvFileFilterText = SR.CommaDelimitedFile + "|" + CsvFileFilter;

		public static string TabDelimitedFile = ".txt";
		public static string TabDelimitedFileFilter = "*.txt";
		public static string TabDelimitedFileFilterText = SR.TabDelimitedFile + "|" + TabDelimitedFileFilter;
	}
}
