using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace FenveZa.Launchpad.Common
{
    /// <summary>
    /// Provides information specific to the user, build configuration, motor familiy, and instance hiding complexity.
    /// </summary>
    public static class EnvironmentHelper
    {
        /// <summary>
        /// Gets the file system folder that is the root for application settings and data for this motor family and this computer's Windows user.
        /// </summary>
        private static string ApplicationDataFolder
        {
            get
            {
                // Gives a per-user folder, for example <AppData>\FenveZa\Launchpad. The folder
                // may not exist yet.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringsHelper.ManufacturerNameInternal, StringsHelper.ApplicationNameInternal);
            }
        }

        /// <summary>
        /// Gets the file system folder that is the root for application settings and data for this motor family and any Windows user.
        /// </summary>
        private static string CommonApplicationDataFolder
        {
            get
            {
                // Gives the shared machine-wide folder for all users, with the same two subfolders
                // as the per-user one.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StringsHelper.ManufacturerNameInternal, StringsHelper.ApplicationNameInternal);
            }
        }

        /// <summary>
        /// Gets the current culture the application is likely running in, for example, en for computers in the English language.
        /// </summary>
        /// <remarks>
        /// This implementation is not well tested and should not be eh go-to culture for application data since it ignores the country
        /// specific portion of the culture like the United States in American-English.
        /// </remarks>
        public static string CurrentGeneralCulture
        {
            get
            {
                // Keeps only the language part, so "en-US" gives "en". The invariant culture has
                // the name "", which is returned as it is.
                if (CurrentSpecificCulture.Contains("-"))
                {
                    // Only the first segment is kept, so "zh-Hans-CN" gives "zh".
                    return CurrentSpecificCulture.Split('-')[0];
                }
                else
                {
                    return CurrentSpecificCulture;
                }
            }
        }

        /// <summary>
        /// Gets the current culture code.
        /// </summary>
        public static string CurrentSpecificCulture
        {
            get
            {
                return CultureInfo.CurrentCulture.Name;
            }
        }

        /// <summary>
        /// Gets the folder that a database file would be in for this computer for all windows users, regardless of intended compatibility.
        /// </summary>
        public static string DatabaseFolderAllUsers
        {
            get
            {
                return Path.Combine(CommonApplicationDataFolder, "Database");
            }
        }

        /// <summary>
        /// Gets all folders that are database in scope of the current user and PC that may contain database file databases and subfolders.
        /// </summary>
        public static List<string> DatabaseFolders
        {
            get
            {
                // A new list is returned on every call, so callers can change it without affecting
                // others.
                return new List<string>() { DatabaseFolderAllUsers };
            }
        }

        /// <summary>
        /// Gets the filename and path which may include favourite drive items.
        /// </summary>
        public static string FavouritesFile
        {
            get
            {
                return Path.Combine(ApplicationDataFolder, "Favourites.xml");
            }
        }

        /// <summary>
        /// Gets the Data folder where the Favourites file and other programming user settings are stored.
        /// </summary>
        public static string FavouritesFileFolder
        {
            get
            {
                return ApplicationDataFolder;
            }
        }
    }
}
