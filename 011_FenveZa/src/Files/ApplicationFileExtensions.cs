/*
 * Holds the extensions, patterns and file dialog filter strings for application and user boot
 * application files, each in a first and a V2 form. Filter strings take the form label|patterns,
 * with several patterns joined by semicolons; the fields here carry fixed English labels rather
 * than localized ones. The fields are writable, not constant.
 */
using FenveZa.Strings;

namespace FenveZa.Files
{
	public static class ApplicationFileExtensions
	{
		public static string UserProgram = ".app";
		public static string UserProgramFilter = "*.app";
		public static string UserProgramV2 = ".hwv2app";
		public static string UserProgramV2Filter = "*.hwv2app";
		public static string AllUserProgramFilterEnglish = "Application Files|*.app;*.hwv2app";
		public static string UserProgramFilterEnglish = "Application Files|*.app";
		public static string UserProgramV2FilterEnglish = "Application Files|*.hwv2app";

		public static string UserBootApplication = ".uba";
		public static string UserBootApplicationFilter = "*.uba";
		public static string UserBootApplicationFilterEnglish = "User Boot Application|*.uba";
		public static string UserBootApplicationV2 = ".hwv2uba";
		public static string UserBootApplicationV2Filter = "*.hwv2uba";
		public static string UserBootApplicationV2FilterEnglish = "User Boot Application|*.hwv2uba";
		public static string AllUserBootApplicationFilterEnglish = "User Boot Application|*.uba;*.hwv2uba";
	}
}
