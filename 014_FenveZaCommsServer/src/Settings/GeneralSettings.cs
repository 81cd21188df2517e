using Microsoft.Win32;

namespace FenveZa.CommsServer.Settings
{
    /// <summary>
    /// Allows access to options in HKEY_CURRENT_USER\Software\FenveZa\Comms in the windows registry.
    /// These can be viewed as administrator using regedit.
    /// 
    /// Currently, options should have values of 0 unless the option is enabled, and should be a 32-bit DWORD value.
    /// </summary>
    public static class GeneralSettings
    {

        /// <summary>
        /// The full hive path goes to Registry.GetValue, which returns null when the key itself
        /// does not exist.
        /// </summary>
        private const string regOptionsPath = @"HKEY_CURRENT_USER\Software\FenveZa\Comms";

        /// <summary>
        /// Check whether setting exists and is greater than 0
        /// </summary>
        /// <param name="optionName"></param>
        /// <returns></returns>
        public static bool IsSet(string optionName)
        {
            // Only a DWORD (boxed int) counts. A string or QWORD value reads as not set.
            object val = Registry.GetValue(regOptionsPath, optionName, 0);
            return val is int && (int)val > 0;
        }

        /// <summary>
        /// Get value of setting if it is an int or default 0 otherwise.
        /// </summary>
        /// <param name="optionName"></param>
        /// <param name="fallback">Value to return if setting does not exist or is incorrect type.</param>
        /// <returns></returns>
        public static int GetValue(string optionName, int fallback = 0)
        {
            // Null default so a missing value can be told apart from a stored value, and the
            // fallback is returned instead.
            object val = Registry.GetValue(regOptionsPath, optionName, null);
            if (val is int)
                return (int)val;
            else
                return fallback;
        }

        /// <summary>
        /// Get value of setting if it is an int, or the specified fallback otherwise.
        /// </summary>
        /// <param name="sectionName">Section, under HKEY_CURRENT_USER\Software\FenveZa\Comms</param>
        /// <param name="optionName"></param>
        /// <param name="fallback">Default value</param>
        /// <returns></returns>
        public static int GetValue(string sectionName, string optionName, int fallback = 0)
        {
            // Path.Combine joins with a backslash, which matches the registry separator, so a
            // section becomes a subkey.
            object val = Registry.GetValue(System.IO.Path.Combine(regOptionsPath, sectionName), optionName, null);
            if (val is int)
                return (int)val;
            else
                return fallback;
        }

        /// <summary>
        /// Get value of setting if it is a string, or the specified fallback otherwise.
        /// </summary>
        /// <param name="optionName"></param>
        /// <param name="fallback"></param>
        /// <returns></returns>
        public static string GetString(string optionName, string fallback = null)
        {
            // The fallback is passed as the default too, so a missing value returns the fallback
            // directly.
            object val = Registry.GetValue(regOptionsPath, optionName, fallback);
            if (val is string)
                return (string)val;
            else
                return fallback;
        }

        /// <summary>
        /// Get value of setting if it is a string, or the specified fallback otherwise.
        /// </summary>
        /// <param name="sectionName">Section, under HKEY_CURRENT_USER\Software\FenveZa\Comms</param>
        /// <param name="optionName"></param>
        /// <param name="fallback">Default value</param>
        /// <returns></returns>
        public static string GetString(string sectionName, string optionName, string fallback = null)
        {
            object val = Registry.GetValue(System.IO.Path.Combine(regOptionsPath, sectionName), optionName, fallback);
            if (val is string)
                return (string)val;
            else
                return fallback;
        }
    }
}
