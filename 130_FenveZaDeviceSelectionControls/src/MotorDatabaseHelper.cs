/*
 * Builds the two folder paths of the extended motor database, a system folder under the program's
 * data files path and a user folder under the global company data files path, and passes them to
 * the database's Initialize call. DependencyBag runs the default initialisation once its imports
 * are filled.
 */
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Connect.Extensions;
using FenveZa.ExtendedMotorDatabase.Repositories;
using System.IO;

namespace FenveZa.DeviceSelectionControls
{
    public class MotorDatabaseHelper
    {
        private const string DatabaseRootDirectory = "ExtendedMotorDatabase";
        private const string UserDatabaseSubDirectory = "User";

        internal static string UserDatabasePath => Path.Combine(SystemInfo.GlobalCompanyDataFilesPath, DatabaseRootDirectory, UserDatabaseSubDirectory);

        internal static string SystemDatabasePath => Path.Combine(SystemInfo.DataFilesPath, DatabaseRootDirectory);

        public static void InitialiseDefaultDatabase()
        {
            // The database comes from DependencyBag.Instance, so the bag must be composed, or
            // obtainable from the container, before this runs.
            InitialiseDatabase(DependencyBag.Instance.MotorDatabase, SystemDatabasePath, UserDatabasePath);
        }

        public static void InitialiseDatabase(IExtendedMotorDatabase motorDatabase, string systemFiles, string userFiles = "")
        {
            motorDatabase.Initialize(systemFiles, userFiles);
        }
    }
}
