using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using FenveZa.Common.CommandLine;

namespace FenveZa.ActivityShell.Application.Systems
{
  /// <summary>
  /// static class containing information about the configuration of the entire running application
  /// </summary>
  public static class SystemInfo
  {
    /// <summary>
    /// Gets the root folder from where the application is running.
    /// For instance, if bin\Debug cotains the application, then InstallationFolder = ..\Debug
    /// </summary>
    public static string InstallationPath { get; private set; }

    /// <summary>
    /// Gets the folder within the root folder where plugins can be installed.
    /// </summary>
    public static string PluginsPath { get; private set; }

    /// <summary>
    /// Gets a list of folders where extensions can be installed.
    /// </summary>
    public static IEnumerable<string> ExtensionPaths { get { return _extensionPaths; } }

    /// <summary>
    /// Gets the general application folder, where application generated data can be stored.
    /// </summary>
    public static string DataFilesPath { get; private set; }

    /// <summary>
    /// Gets the device-wide data folder, where device generated data can be stored.
    /// </summary>
    public static string DeviceDataFilesPath { get; private set; }

    /// <summary>
    /// Gets the global application config folder, where data common to all instances of this application can be stored.
    /// </summary>
    public static string GlobalAppDataFilesPath { get; private set; }

    /// <summary>
    /// Gets the global company config folder, where data common to all instances of this company can be stored.
    /// </summary>
    public static string GlobalCompanyDataFilesPath { get; private set; }
    /// <summary>
    /// Gets the user application data folder, where user data can be stored.
    /// </summary>
    public static string UserAppDataFilesPath { get; private set; }

    /// <summary>
    /// Gets the user company data folder, where user, company common data can be stored.
    /// </summary>
    public static string UserCompanyDataFilesPath { get; private set; }

    /// <summary>
    /// The version of the application as per the AssemblyInformationalVersion element in project properties.
    /// </summary>
    public static Version ApplicationVersion { get; }

    /// <summary>
    /// The version string of the application as per the AssemblyInformationalVersion element in project properties.
    /// </summary>
    public static string ApplicationVersionString { get; }

    /// <summary>
    /// The version of the application as per the AssemblyFileVersion element in project properties.
    /// </summary>
    public static Version ApplicationBuildVersion { get; }

    /// <summary>
    /// The command line arguments passed to the application
    /// </summary>
    public static CommandLineArgs CommandLine { get; private set; }

    /// <summary>
    /// The amount of time this application has been running
    /// </summary>
    public static TimeSpan TimeRunning { get { return DateTime.Now - StartTime; } }

    /// <summary>
    /// Whether this application is autmoated via test automation.
    /// Activities may use this flag to alter their behaviour, such as by removing animations
    /// that would otherwise delay automated tests.
    /// </summary>
    public static bool IsTestAutomationModeActive { get; private set; }

    /// <summary>
    /// Runs on first access to any SystemInfo member, so StartTime and TimeRunning count from that
    /// moment, not from process start.
    /// </summary>
    static SystemInfo()
    {
      StartTime = DateTime.Now;
      _extensionPaths = new List<string>();

      // Extract application current version number
      var app = Assembly.GetEntryAssembly();
      var attr = app.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
      if (attr.Length != 0)
      {
        // Example: "2.5.1-rc1+9f3e" becomes "2.5.1-rc1" after the next step.
        var version = ((AssemblyInformationalVersionAttribute)attr[0]).InformationalVersion;
        var plus = version.IndexOf("+");
        // A "+" at index 0 is left in place; only a suffix after some version text is removed.
        if (plus > 0)
          version = version.Substring(0, plus);   // Remove Source Control commit information

        ApplicationVersionString = version;

        // Takes the first dotted numeric run, e.g. "2.5.1" from "2.5.1-rc1"; with no match the
        // assembly version is used instead.
        var match = Regex.Match(ApplicationVersionString, @"([0-9]{1,4}(\.[0-9a-z]{1,6}){1,5})");
        ApplicationVersion = match.Success ? Version.Parse(match.Value) : app.GetName().Version;
      }
      else
      {
        // Without an informational version, both values come from the assembly version.
        ApplicationVersion = app.GetName().Version;
        ApplicationVersionString = ApplicationVersion.ToString();
      }

      var fileVersionAttributes = app.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
      // The entry assembly must carry AssemblyFileVersion; otherwise this throws inside the static
      // constructor and every SystemInfo member becomes unusable.
      ApplicationBuildVersion = new Version(((AssemblyFileVersionAttribute)fileVersionAttributes[0]).Version);
    }

    /// <summary>
    /// Sets the system paths.
    /// </summary>
    /// <param name="installationPath">The installation path.</param>
    /// <param name="pluginPath">The plugin path.</param>
    /// <param name="dataFilesPath">The data files path.</param>
    /// <param name="deviceDataFilesPath">The device data files path.</param>
    /// <param name="globalAppDataPath">The global application data path.</param>
    /// <param name="userAppDataPath">The user application datapath.</param>
    /// <param name="globalCompanyDataPath">The global company datapath.</param>
    /// <param name="userCompanyDataPath">The user company data path.</param>
    /// <param name="cmdLineArgs">The command line arguments.</param>
    /// <exception cref="System.InvalidOperationException">SystemInfo data has already been initialised.</exception>
    public static void SetPaths(string installationPath,
                            string pluginPath,
                            string dataFilesPath,
                            string deviceDataFilesPath,
                            string globalAppDataPath,
                            string userAppDataPath,
                            string globalCompanyDataPath,
                            string userCompanyDataPath,
                            CommandLineArgs cmdLineArgs)
    {
      // Paths can be set once. The check keys on InstallationPath, so only a non-null
      // installationPath marks SystemInfo as initialised.
      if (InstallationPath != null)
        throw new InvalidOperationException("SystemInfo data has already been initialised.");

      InstallationPath = installationPath;
      PluginsPath = pluginPath;
      DataFilesPath = dataFilesPath;
      DeviceDataFilesPath = deviceDataFilesPath;
      GlobalAppDataFilesPath = globalAppDataPath;
      UserAppDataFilesPath = userAppDataPath;
      GlobalCompanyDataFilesPath = globalCompanyDataPath;
      UserCompanyDataFilesPath = userCompanyDataPath;
      CommandLine = cmdLineArgs;
      // Replaces the list, dropping any extension paths that were added before this call.
      _extensionPaths = new List<string>();

      // cmdLineArgs must not be null; the "testautomation" option switches test automation mode
      // on.
      IsTestAutomationModeActive = cmdLineArgs.HasOption("testautomation");
    }

    /// <summary>
    /// Sets the system paths for a host that has not set them yet, as an extension's start-up task
    /// (FenveZa.Connect.Extensions.Impl) passes them; paths already set are kept. The application names
    /// and version are the host's own and are not stored here.
    /// </summary>
    public static void Initialise(string internalAppName, string applicationName, string installationPath,
                            string dataFilesPath, string deviceDataFilesPath, string globalAppDataPath,
                            string userAppDataPath, string globalCompanyDataPath, string userCompanyDataPath,
                            Version applicationVersion, CommandLineArgs cmdLineArgs)
    {
      if (InstallationPath != null || installationPath == null)
        return;

      SetPaths(installationPath, PluginsPath, dataFilesPath, deviceDataFilesPath, globalAppDataPath,
               userAppDataPath, globalCompanyDataPath, userCompanyDataPath, cmdLineArgs);
    }

    /// <summary>
    /// Add an extension path
    /// </summary>
    /// <param name="path">The extension path to be added</param>
    public static void AddExtensionsPath(string path)
    {
      // No duplicate check is made; the same path can be added more than once.
      _extensionPaths.Add(path);
    }

    private static readonly DateTime StartTime;
    private static List<string> _extensionPaths;
  }
}
