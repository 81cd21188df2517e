/*
 * Installs and removes app definition files (.appdef) in a shared database folder from the command
 * line. Main matches the first argument as a case-insensitive switch, checks the argument count
 * and values, and passes control to InstallApplication, UninstallApplication or UninstallPackage.
 * Results are reported through ExitWithError, which prints a message and ends the process with a
 * ReturnCode value; ExitWithSuccess reuses it with SUCCESS. Environment.Exit does not return, so
 * each failed check stops the run at once, and later steps can rely on the earlier checks having
 * passed.
 */
using System;
using System.IO;
using FenveZa.Launchpad.Common;

namespace FenveZa.Launchpad.RegDef
{
    /// <summary>
    /// Process exit codes, grouped by range: 1 to 4 for bad arguments, 1000s for problems with the
    /// definition, 2000s for file system failures.
    /// </summary>
    enum ReturnCode
    {
        SUCCESS = 0,
        ARGUMENT_INVALID = 1,
        ARGUMENT_INVALID_COUNT = 2,
        ARGUMENT_INVALID_ID = 3,
        ARGUMENT_INVALID_VER = 4,
        DEF_DOES_NOT_EXIST = 1000,
        DEF_COULD_NOT_OPEN = 1001,
        DEF_NOT_VALID = 1002,
        DEF_DIR_NOT_FOUND = 1003,
        DEF_EXE_NOT_FOUND = 1004,
        IO_COULD_NOT_DELETE_FILE = 2000,
        IO_COULD_NOT_CREATE_DIR = 2001,
        IO_COULD_NOT_CREATE_FILE = 2002,
        UNKNOWN_ERROR = -1
    }

    public class Program
    {
        /// <summary>
        /// Writes the message and a blank line to standard output, then ends the process. Callers
        /// depend on it not returning: in Main, a failed count check would otherwise go on to read
        /// args[1] or args[2].
        /// </summary>
        private static void ExitWithError(string message, ReturnCode exitCode)
        {
            Console.WriteLine(message);
            Console.WriteLine();

            Environment.Exit((int)exitCode);
        }

        /// <summary>
        /// Success also ends the process, so nothing after a call to this runs.
        /// </summary>
        private static void ExitWithSuccess(string message)
        {
            ExitWithError(message, ReturnCode.SUCCESS);
        }

        /// <summary>
        /// Location and, if given, the version are replaced before Validate, Exists and the file
        /// name are used, so all of them see the overridden values. The definition is written as
        /// "{Id}_{Version}.appdef" in the all-users database folder; for version 1.2 the name is
        /// "&lt;guid&gt;_1.2.appdef".
        /// </summary>
        private static void InstallApplication(RegisteredApplication app, string installLocation, Version versionOverride)
        {
            // Override the installation directory
            app.Command.Location = installLocation;

            // Use the specified version instead of that in the definition file if specified
            if (versionOverride != null)
                app.Version = (SerializableVersion)versionOverride;

            // Validate the definition
            if (!app.Validate())
                ExitWithError("The app definition specified is incomplete or not valid.", ReturnCode.DEF_NOT_VALID);

            // Make sure the app exe exists
            if (!app.Exists())
                ExitWithError("The app definition specified does not point to a valid executable.", ReturnCode.DEF_EXE_NOT_FOUND);

            // Create the installation location if required
            string newAppDbLocation = EnvironmentHelper.DatabaseFolderAllUsers;
            // Any exception while checking or creating the folder is reported as
            // IO_COULD_NOT_CREATE_DIR.
            try
            {
                if (!Directory.Exists(newAppDbLocation))
                    Directory.CreateDirectory(newAppDbLocation);
            }
            catch (Exception) { ExitWithError("Could not create installation directory", ReturnCode.IO_COULD_NOT_CREATE_DIR); }

            // Create file name for app
            string newAppFile = Path.Combine(newAppDbLocation, string.Format("{0}_{1}.appdef", app.Id, app.Version));

            // First delete the app if it already exists in the database folder
            try
            {
                // Deleting first lets a reinstall of the same Id and version replace the earlier
                // file. Definitions of other versions have other names and are kept.
                if (File.Exists(newAppFile))
                    File.Delete(newAppFile);
            }
            catch (Exception) { ExitWithError("Could not delete existing app definition", ReturnCode.IO_COULD_NOT_DELETE_FILE); }

            // Create the file
            try
            {
                // By this point any earlier file with this name has already been deleted.
                app.Save(newAppFile);
            }
            catch (Exception) { ExitWithError("Could not install app", ReturnCode.IO_COULD_NOT_CREATE_FILE); }

            // Inform the user of success
            ExitWithSuccess(string.Format("{0} v{1} has been installed for all users.", app.Name, app.Version));
        }

        /// <summary>
        /// Passes the definition's own Id and Version, so only that version is matched.
        /// </summary>
        private static void UninstallApplication(RegisteredApplication app)
        {
            UninstallApplication(app.Id, app.Version);
        }

        /// <summary>
        /// Loads every *.appdef in every database folder and deletes those whose Id matches. A null
        /// version matches all versions of the Id; otherwise the version must also be equal. Files
        /// that TryLoad cannot read are skipped.
        /// </summary>
        private static void UninstallApplication(Guid applicationId, SerializableVersion version)
        {
            RegisteredApplication currentApp = null;

            // Search for all app definitions with this GUID
            try
            {
                // An exception at any point stops the scan and reports IO_COULD_NOT_DELETE_FILE.
                // Files deleted before it stay deleted.
                foreach (string folder in EnvironmentHelper.DatabaseFolders)
                    foreach (string file in Directory.GetFiles(folder, "*.appdef"))
                        if (RegisteredApplication.TryLoad(file, out currentApp))
                            if ((version == null && currentApp.Id.Equals(applicationId)) || (version != null && currentApp.Id.Equals(applicationId) && currentApp.Version == version))
                                File.Delete(file);

                // The success message is shown even when no file matched.
                if (version == null)
                    ExitWithSuccess("All versions of the app have been uninstalled for all users.");
                else
                    ExitWithSuccess(string.Format("v{0} of the app has been uninstalled for all users.", version));
            }
            catch (Exception) { ExitWithError("App could not be uninstalled - pleasec contact technical support", ReturnCode.IO_COULD_NOT_DELETE_FILE); }
        }

        /// <summary>
        /// Uses the same scan as UninstallApplication but matches on PackageId, so every app
        /// sharing the package is removed whatever its Id or version.
        /// </summary>
        private static void UninstallPackage(Guid packageId)
        {
            RegisteredApplication currentApp = null;
            
            // Search for all app definitions that match this package Id
            try
            {
                foreach (string folder in EnvironmentHelper.DatabaseFolders)
                    foreach (string file in Directory.GetFiles(folder, "*.appdef"))
                        if (RegisteredApplication.TryLoad(file, out currentApp))                    
                            if (currentApp.PackageId.Equals(packageId))
                                File.Delete(file);

                ExitWithSuccess("All apps in the package specified have been uninstalled for all users");
            }
            catch (Exception) { ExitWithError("App could not be uninstalled - pleasec contact technical support", ReturnCode.IO_COULD_NOT_DELETE_FILE); }
        }

        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                // Lower-casing the switch makes "/I" and "--INSTALL" behave like "/i".
                switch (args[0].ToLowerInvariant())
                {
                    // Install App
                    case "/i":
                    case "-i":
                    case "--install":
                        // Install expects the switch, the definition path, the installation
                        // directory and an optional version, for example "--install app.appdef
                        // C:\Apps\Foo 2.0.1", which is 4 arguments.
                        if (args.Length < 3 || args.Length > 4)
                            ExitWithError("An incorrect number of parameters were provided", ReturnCode.ARGUMENT_INVALID_COUNT);
                        
                        // Load the specified definition
                        RegisteredApplication app = null;
                        // Checking for the file first keeps a missing file (DEF_DOES_NOT_EXIST)
                        // apart from one that exists but cannot be loaded (DEF_COULD_NOT_OPEN).
                        if (!File.Exists(args[1]))
                            ExitWithError("The app definition specified does not exist", ReturnCode.DEF_DOES_NOT_EXIST);
                        if (!RegisteredApplication.TryLoad(args[1], out app))
                            ExitWithError("The app definition specified is not valid or could not be opened", ReturnCode.DEF_COULD_NOT_OPEN);

                        // Strip trailing slash and quote character if present
                        args[2] = args[2].TrimEnd('\\', '"');
                        // TrimEnd strips every trailing backslash and quote, so an argument that
                        // arrives as C:\Apps\" becomes C:\Apps before the existence check.
                        if (!Directory.Exists(args[2]))
                            ExitWithError("The installation directory specified does not exist", ReturnCode.DEF_DIR_NOT_FOUND);

                        // Get version if specified
                        Version versionOverride = null;
                        // Version.Parse throws on bad input, and the bare catch maps that to
                        // ARGUMENT_INVALID_VER. It needs two to four parts: "2.0" parses but "2"
                        // does not.
                        if (args.Length == 4)
                            try { versionOverride = Version.Parse(args[3]); }
                            catch { ExitWithError("The app version override specified is not a valid version number", ReturnCode.ARGUMENT_INVALID_VER); }

                        // Install the app
                        InstallApplication(app, args[2], versionOverride);
                        break;

                    // Uninstall using Id
                    case "/u":
                    case "-u":
                    case "--uninstall":
                        // Uninstall takes either the Id alone (2 arguments) or the Id, a version
                        // switch and a version (4 arguments). Three arguments are rejected.
                        if (args.Length != 2 && args.Length != 4)
                            ExitWithError("An incorrect number of parameters were provided", ReturnCode.ARGUMENT_INVALID_COUNT);

                        // Load the specified ID
                        Guid appId;
                        if (!Guid.TryParse(args[1], out appId))
                            ExitWithError("The app Id specified is not a valid GUID", ReturnCode.ARGUMENT_INVALID_ID);

                        // Get version if specified
                        SerializableVersion uninstallVersion = null;
                        if (args.Length == 4)
                        {
                            // The version switch is accepted as /v, -v or --version in any case.
                            // Any other text in that position is reported as ARGUMENT_INVALID.
                            string versionSwitch = args[2].ToLowerInvariant();
                            if (versionSwitch != "/v" && versionSwitch != "-v" && versionSwitch != "--version")
                                ExitWithError("The uninstall argument specified is not recognized", ReturnCode.ARGUMENT_INVALID);
                            if (!SerializableVersion.TryParse(args[3], out uninstallVersion))
                                ExitWithError("The app version specified is not a valid version number", ReturnCode.ARGUMENT_INVALID_VER);
                        }

                        // Uninstall the app
                        UninstallApplication(appId, uninstallVersion);
                        break;

                    // Uninstall using definition file
                    case "/uf":
                    case "-uf":
                    case "--uninstallfile":
                        // Only the definition path is allowed, because the Id and Version read
                        // from that file decide what is removed.
                        if (args.Length != 2)
                            ExitWithError("An incorrect number of parameters were provided", ReturnCode.ARGUMENT_INVALID_COUNT);

                        // Load the specified definition
                        RegisteredApplication uninstallFileApp = null;
                        if (!File.Exists(args[1]))
                            ExitWithError("The app definition specified does not exist", ReturnCode.DEF_DOES_NOT_EXIST);
                        if (!RegisteredApplication.TryLoad(args[1], out uninstallFileApp))
                            ExitWithError("The app definition specified is not valid or could not be opened", ReturnCode.DEF_COULD_NOT_OPEN);

                        UninstallApplication(uninstallFileApp);
                        break;

                    // Uninstall package using Id
                    case "/up":
                    case "-up":
                    // Unlike the other long forms, a single-slash long switch is also accepted
                    // here.
                    case "/uninstallpackage":
                    case "--uninstallpackage":
                        if (args.Length != 2)
                            ExitWithError("An incorrect number of parameters were provided", ReturnCode.ARGUMENT_INVALID_COUNT);

                        // Load the specified ID
                        Guid packageId;
                        if (!Guid.TryParse(args[1], out packageId))
                            ExitWithError("The Package Id specified is not a valid GUID", ReturnCode.ARGUMENT_INVALID_ID);

                        // Uninstall the package
                        UninstallPackage(packageId);
                        break;

                    // Any unrecognized first argument ends with ARGUMENT_INVALID.
                    default:
                        ExitWithError("Invalid arguments specified", ReturnCode.ARGUMENT_INVALID);
                        break;
                }
            }
            else
            {
                // Running with no arguments at all gives the same error as an unrecognized switch.
                ExitWithError("Invalid arguments specified", ReturnCode.ARGUMENT_INVALID);
            }
        }
    }
}
