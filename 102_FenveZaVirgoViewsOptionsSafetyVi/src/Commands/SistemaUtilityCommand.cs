namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.Win32;
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.ActivityShell.Utilities.Coding;
    using FenveZa.Common.Utils;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

    /// <summary>
    /// Class that represents the command that launches the safety Sistema utility
    /// </summary>
    [ExportCommand(ProjectTypeIds.Project)]
    public class SistemaUtilityCommand : SafetyHelpCommand
    {
        /// <summary>
        /// Download page for Sistema
        /// </summary>
        private const string SistemaDownloadUrl = "https://www.dguv.de/webcode/e34183";
        /// <summary>
        /// Both the native and the Wow6432Node uninstall paths are searched so that 32-bit and
        /// 64-bit installs are found.
        /// </summary>
        private const string UninstallKeyName = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string WowUninstallKeyName = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Two product codes are kept because the installer uses different ones before and after a
        /// version change, as FindRegKey notes.
        /// </summary>
        private const string ProductCodeVersion1 = "{0AC94550-F52C-47D9-A9B3-71FA71C435B8}_is1";
        private const string ProductCodeVersion2 = "{20325465-F3CB-49EA-93FB-B7A88FFAD631}_is1";
        private const string DisplayVersionDataName = "DisplayVersion";
        private const string InstallLocationDataName = "InstallLocation";
        private const string ExecutableName = "Sistema.exe";

        /// <summary>
        /// The fully qualified executable for Sistema if it is installed
        /// </summary>
        private string _executablePath;

        /// <summary>
        /// Set to true after first time we launch without any issues.
        /// This means we've already found the EXE and we don't need to find it again.
        /// </summary>
        private bool? _isSistemaInstalled = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public SistemaUtilityCommand()
            : base(SR.SistemaUtilityCommand_Title, "Options.SafetyViews.SistemaUtilityCommand", SR.SistemaUtilityCommand_Tooltip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/SISTEMA_PR.png");
        }

        /// <summary>
        /// Gets the sort index for this command within a menu group.
        /// </summary>
        public override int SortIndex { get { return 92; } }

        /// <summary>
        /// Determines whether the command can execute
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        /// <returns>Whether the command can execute</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Always enabled
            return true;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            try
            {
                // Discovery runs again on each click until one succeeds, so an install done after
                // startup is picked up.
                if (this.DiscoverSistema())
                {
                    Process.Start(_executablePath);
                }
                else
                {
                    // Present dialog for navigating to the download page
                    if (MessageDialog.Show(SR.Sistema_NotInstalledGoToWebsite, this.Text, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        // This opens the download page only when the user agrees.
                        Process.Start(SistemaDownloadUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                // _executablePath may still be null here if no path was found. Resetting the
                // cached flag makes the next click search the registry again.
                string msg = string.Format(SR.SistemaUtilityCommand_FailedToLaunch, _executablePath, ex.Message);
                MessageDialog.Error(msg);
                Logger.Error(msg);
                _isSistemaInstalled = false;
            }
        }

        private bool DiscoverSistema()
        {
            // Only a positive result is cached; a false or unset flag always leads to a new
            // registry lookup.
            if (_isSistemaInstalled.HasValue && _isSistemaInstalled.Value)
            {
                return true;
            }

            Logger.Info("Querying registry for SISTEMA");

            // Try to find one of the registration keys for Sistema
            try
            {
                var regKey = this.FindRegKey();

                if (regKey == null)
                {
                    Logger.Debug("There is no registry key for SISTEMA");
                }
                else
                {
                    Logger.Debug("Found registry key for SISTEMA at " + regKey.Name);
                    // A missing InstallLocation value leads Path.Combine to throw, which the catch
                    // below turns into "not installed".
                    var path = (string)regKey.GetValue(InstallLocationDataName);
                    _executablePath = Path.Combine(path, ExecutableName);
                    // A registry entry alone is not enough; the executable must also exist at that
                    // location.
                    if (File.Exists(_executablePath))
                    {
                        var ver = (string)regKey.GetValue(DisplayVersionDataName);
                        Logger.Debug($"Found SISTEMA V{{0}} executable at {{1}}", ver, _executablePath);
                        _isSistemaInstalled = true;
                        return true;
                    }
                    else
                    {
                        Logger.Warn("Missing SISTEMA executable at " + _executablePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to query registry for SISTEMA installation: " + ex.Message);
            }

            // Any failure leaves _isSistemaInstalled false, so the caller offers the download
            // page.
            _isSistemaInstalled = false;
            return false;
        }

        private RegistryKey FindRegKey()
        {
            // Newer product codes are tried first, each under the native and the Wow6432Node path,
            // and the first key found is used.
            foreach (var keyName in new[]
            {
                                            UninstallKeyName + "\\" + ProductCodeVersion2, // 1.9.0.0 and above
                                            WowUninstallKeyName + "\\" + ProductCodeVersion2,
                                            UninstallKeyName + "\\" + ProductCodeVersion1, // 1.8.2.18 and below
                                            WowUninstallKeyName + "\\" + ProductCodeVersion1
                                        })
            {
                // The 64-bit view is opened explicitly so that a 32-bit process still sees the
                // native uninstall key.
                var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(keyName);
                if (key != null)
                {
                    return key;
                }
            }

            return null;
        }
    }
}
