/*
 * Resolves a relative help path against a base directory. It tries a subfolder named after the
 * current UI language, then the fallback language, then the base directory itself. Rooted paths
 * are returned unchanged. For example, "a.md" under base "/h" with a German UI tries /h/de/a.md,
 * then /h/en/a.md, and finally returns /h/a.md without checking that it exists. FallbackLanguage
 * is a mutable static, so changing it affects every later call.
 */
using System.Globalization;
using System.IO;
using NLog;

namespace FenveZa.Services.Help.ContextHelp {

    internal static class LocalisedPathHelper {

        public static string FallbackLanguage = "en";

        public static string GetLocalisedAbsolutePath(this string filename, string basePath, CultureInfo fallbackCulture = null) {

            if (Path.IsPathRooted(filename))
                return filename;

            string culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            string file = Path.Combine(basePath, culture, filename);

            if (File.Exists(file))
                return file;

            string fallback = (fallbackCulture != null) ? fallbackCulture.TwoLetterISOLanguageName : FallbackLanguage;

            if (culture != fallback) {
                file = Path.Combine(basePath, fallback, filename);
                if (File.Exists(file)) {
                    return file;
                }
            }

            return Path.Combine(basePath, filename);
        }
    }
}
