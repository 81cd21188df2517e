/*
 * Launches an installed copy of the SISTEMA application, or offers to open its download page when
 * none is found. OnExecute asks DiscoverSistema, which uses FindRegKey to read the Windows
 * uninstall registry, locates the install folder and checks that the executable exists there. A
 * successful discovery is cached in _isSistemaInstalled and _executablePath, so later runs skip
 * the registry. A failed discovery or a failed launch leaves the flag false, so the next run
 * searches again. The command is always enabled.
 */
using System;
using System.Diagnostics;
using System.IO;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using Microsoft.Win32;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides a command to launch the Sistema PR application for partners who do not purchase the TAS module.
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class SistemaUtilityCommand : SafetyHelpCommand
    {
        #region Private Fields

        private const string SistemaDownloadUrl = @"https://www.dguv.de/webcode/e34183";

        /// <summary>
        /// Both uninstall locations are searched; the second is where 32-bit installers register on
        /// 64-bit Windows.
        /// </summary>
        private const string UninstallKeyName = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string WowUninstallKeyName = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        // These particular product codes are for the English language version of the product
        private const string ProductCodeVersion1 = @"{0AC94550-F52C-47D9-A9B3-71FA71C435B8}_is1";
        private const string ProductCodeVersion2 = @"{20325465-F3CB-49EA-93FB-B7A88FFAD631}_is1";

        /// <summary>
        /// These are value names inside the product's uninstall key. The version is only logged,
        /// and the install folder is used to build the executable path.
        /// </summary>
        private const string DisplayVersionDataName = "DisplayVersion";
        private const string InstallLocationDataName = "InstallLocation";

        private const string ExecutableName = @"Sistema.exe";

        /// <summary>
        /// Set by DiscoverSistema as soon as an uninstall key is found, even if the file then
        /// proves missing. Both the launch and the failure message use it.
        /// </summary>
        private string _executablePath;
        /// <summary>
        /// Null until the first search. Only true short-circuits DiscoverSistema, so null and false
        /// both lead to a fresh registry search.
        /// </summary>
        private bool? _isSistemaInstalled = null;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SistemaUtilityCommand"/> class.
        /// </summary>
        public SistemaUtilityCommand()
            : base(SR.SistemaUtilityCommand_Title, "Options.SafetyViews.SistemaUtilityCommand", SR.SistemaUtilityCommand_Tooltip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/SISTEMA_PR.png");
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating the sort index of the command.
        /// </summary>
        public override int SortIndex
        {
            get
            {
                return 92;
            }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Returns a value indicating whether the command can be executed in a given context.
        /// </summary>
        /// <param name="commandContext">The context in which the command will be executed.</param>
        /// <returns>True when execution is possible; otherwise false.</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        /// <summary>
        /// Called when execution has been requested.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            try
            {
                if (this.DiscoverSistema())
                {
                    Process.Start(_executablePath);
                }
                else
                {
                    // Yes is the default button. Answering Yes opens the download page; any other
                    // answer ends the command with nothing launched.
                    var response = MessageDialog.Show(
                        SR.Sistema_NotInstalledGoToWebsite,
                        this.Text,
                        System.Windows.MessageBoxButton.YesNo,
                        System.Windows.MessageBoxImage.Question,
                        System.Windows.MessageBoxResult.Yes);
                    if (response == System.Windows.MessageBoxResult.Yes)
                    {
                        Process.Start(SistemaDownloadUrl);
                    }
                }
            }
            catch (Exception exc)
            {
                var text = string.Format(SR.SistemaUtilityCommand_FailedToLaunch, _executablePath, exc.Message);
                MessageDialog.Error(text);
                Logger.Error(text);

                // Clearing the cache makes the next run search the registry again, for example
                // when the program was moved or removed after an earlier successful discovery.
                _isSistemaInstalled = false;
            }
        }

        private bool DiscoverSistema()
        {
            if (_isSistemaInstalled == true)
            {
                return true;
            }

            Logger.Info("Querying registry for SISTEMA");

            try
            {
                var regKey = FindRegKey();
                if (regKey == null)
                {
                    Logger.Debug("There is no registry key for SISTEMA");
                }
                else
                {
                    Logger.Debug("Found registry key for SISTEMA at " + regKey.Name);
                    // A missing InstallLocation value gives null, which makes Path.Combine throw.
                    // The catch below turns that into a logged warning and a false result.
                    var installLocation = (string)regKey.GetValue(InstallLocationDataName);
                    _executablePath = Path.Combine(installLocation, ExecutableName);
                    if (File.Exists(_executablePath))
                    {
                        var versionString = (string)regKey.GetValue(DisplayVersionDataName);
                        Logger.Debug("Found SISTEMA V{0} executable at {1}", versionString, _executablePath);
                        _isSistemaInstalled = true;
                        return true;
                    }

                    Logger.Warn("Missing SISTEMA executable at " + _executablePath);
                }
            }
            catch (Exception exc)
            {
                Logger.Warn("Failed to query registry for SISTEMA installation: " + exc.Message);
            }

            _isSistemaInstalled = false;
            return false;
        }

        private RegistryKey FindRegKey()
        {
            // The newer product code is tried first, each under the native path and then the
            // Wow6432Node path. That makes at most four lookups, and the first key that exists
            // wins.
            var productCodes = new string[] { ProductCodeVersion2, ProductCodeVersion1 };
            var uninstallKeys = new string[] { UninstallKeyName, WowUninstallKeyName };
            // Registry64 requests the 64-bit view, so a 32-bit process still sees the native
            // uninstall entries rather than being redirected.
            var rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            foreach (var productCode in productCodes)
            {
                foreach (var uninstallKey in uninstallKeys)
                {
                    var key = rootKey.OpenSubKey(uninstallKey + @"\" + productCode);
                    if (key != null)
                    {
                        return key;
                    }
                }
            }

            // Null tells DiscoverSistema that neither product version is registered under either
            // path.
            return null;
        }

        #endregion Protected Methods
    }
}
