using System;
using System.IO;
using FenveZa.Setup.Services.Notifications;
using FenveZa.Setup.Services.Help;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Settings;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Commands;
using System.Windows;

namespace FenveZa.Setup
{
    /// <summary>
    /// Static holder for the application folders and service accessors. Initialise must run before
    /// any service accessor or Exit, because SystemInstances stays null until then.
    /// </summary>
    public static class Core
    {

        /// <summary>
        /// Gets a string which represents the application name
        /// </summary>
        public static string ApplicationName { get; private set; }

        /// <summary>
        /// Gets the version of the program being run.
        /// </summary>
        public static Version ApplicationVersion { get; private set; }

        /// <summary>
        /// Gets the program files extra folder.
        /// </summary>
        /// <value>The program files extra folder.</value>
        public static string ProgramFilesExtraFolder { get; private set; }

        /// <summary>
        /// Gets the program files data folder.
        /// </summary>
        /// <value>The program files data folder.</value>
        public static string ProgramFilesDataFolder { get; private set; }

        /// <summary>
        /// Gets the program files device data folder.
        /// </summary>
        /// <value>The program files device data folder.</value>
        public static string ProgramFilesDeviceDataFolder { get; private set; }

        /// <summary>
        /// Gets the program data folder.
        /// </summary>
        /// <value>The program data folder.</value>
        public static string ProgramDataFolder { get; private set; }

        /// <summary>
        /// Gets the user data folder.
        /// </summary>
        /// <value>The user data folder.</value>
        public static string UserDataFolder { get; private set; }

        /// <summary>
        /// Gets the notification manager instance
        /// </summary>
        public static INotificationManager NotificationManager
        {
            // Each access resolves the service again through SystemInstances and nothing is cached
            // here. Before Initialise this throws NullReferenceException.
            get { return SystemInstances.GetRequiredInstance<INotificationManager>(); }
        }

        /// <summary>
        /// Gets the help service instance
        /// </summary>
        public static IHelpService HelpManager
        {
            get { return SystemInstances.GetRequiredInstance<IHelpService>(); }
        }

        /// <summary>
        /// Resolved the same way as the accessors above, on every access.
        /// </summary>
        public static IOverlayManager OverlayManager
        {
            get { return SystemInstances.GetRequiredInstance<IOverlayManager>(); }
        }

        public static IDeviceServices DeviceServices
        {
            get { return SystemInstances.GetRequiredInstance<IDeviceServices>(); }
        }

        public static ISettingsManager SettingsManager
        {
            get { return SystemInstances.GetRequiredInstance<ISettingsManager>(); }
        }

        public static IToolCommandProvider CommandProvider
        {
            get { return SystemInstances.GetRequiredInstance<IToolCommandProvider>(); }
        }

        /// <summary>
        /// Occurs when the system is finished "starting up"
        /// </summary>
        public static event EventHandler Ready;

        /// <summary>
        /// Gets a value indicating whether the core has been started
        /// </summary>
        public static bool IsStarted { get; private set; }

        /// <summary>
        /// Set only by Initialise and disposed by Exit.
        /// </summary>
        public static IInstanceManager SystemInstances { get; private set; }

        /// <summary>
        /// Initialises the core with the instance manager, folders and version information
        /// </summary>
        public static void Initialise(IInstanceManager instanceManager, string applicationName, string installationFolder, string programFilesDataFolder, string programFilesDeviceDataFolder, string programDataFolder, string userDataFolder, Version applicationVersion)
        {
            // No argument is checked here. Calling Initialise again replaces every value,
            // including the instance manager.
            ApplicationName = applicationName;
            // Derived from the installation folder, e.g. "C:\App" gives "C:\App\Extras".
            // Path.Combine throws ArgumentNullException for a null folder.
            ProgramFilesExtraFolder = Path.Combine(installationFolder, "Extras");
            ProgramFilesDataFolder = programFilesDataFolder;
            ProgramDataFolder = programDataFolder;
            ProgramFilesDeviceDataFolder = programFilesDeviceDataFolder;
            UserDataFolder = userDataFolder;
            ApplicationVersion = applicationVersion;
            SystemInstances = instanceManager;
        }

        /// <summary>
        /// Starts the newly instantiated core.
        /// </summary>
        public static void Start()
        {
            // Set before Ready is raised so handlers already see IsStarted as true. Code that
            // subscribes after Start gets no event and should check IsStarted.
            IsStarted = true;
            // The sender is null because the class is static. Each call to Start raises Ready
            // again.
            Ready?.Invoke(null, EventArgs.Empty);
        }

        public static void Exit()
        {
            // Disposes the instance manager passed to Initialise. Throws NullReferenceException if
            // Initialise never ran.
            SystemInstances.Dispose();
        }



    }
}
