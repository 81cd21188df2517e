using System;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.Extensions
{
    /// <summary>
    /// Provides extension methods to the String class.
    /// </summary>
    internal static class StringExtensions
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Formats the specified format string and any arguments into a string. If the format string is invalid
        /// (for example, it's not translated, it may still contain tokens of replacement), we will use the fallback 
        /// format string instead.
        /// </summary>
        public static string FormatSafely(this string translatedFormat, string logDescription, string fallbackFormat, params object[] args)
        {
            try
            {
                // The translated format is tried first. Any exception falls through to the
                // fallback.
                return string.Format(translatedFormat, args);
            }
            catch (FormatException)
            {
                Logger.Warn("Failed to define " + logDescription + " because of invalid format string: " + translatedFormat + ".");
            }
            catch (ArgumentNullException)
            {
                Logger.Warn("Failed to define " + logDescription + " because of null format string.");
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to define " + logDescription + " using format string: " + translatedFormat + ". Exception: " + ex.Message + ".");
            }

            // The fallback is formatted outside the try, so a bad fallback format throws to the
            // caller.
            return string.Format(fallbackFormat, args);
        }
    }
}
