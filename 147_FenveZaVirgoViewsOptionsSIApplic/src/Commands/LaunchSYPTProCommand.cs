using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Options.SIApplicationsViews.Strings;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace FenveZa.Virgo.Views.Options.SIApplicationsViews.Commands
{
    [ExportCommand("Project")]
    public class LaunchSYPTProCommand : DeviceControlCommand
    {
        //The key path text copied from registry (Computer->Hkey_Local_Machine>Software>Microsoft>Windows>CurrentVersion>AppPaths> S2.exe
        const string SyptExeRegKey = @"Software\Microsoft\Windows\CurrentVersion\App Paths\S2.exe";
        static string _syptExePath;
        static bool? _isSyptProInstalled; 

        //Command Constructor
        public LaunchSYPTProCommand()
            : base(SR.LaunchSYPTProCommandTitle, "LaunchSYPTProCommand", typeof(DeviceControlCommand), SR.LaunchSYPTProCommandTooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/SyptIcon.ico");
        }

        /// <summary>
        /// A fixed value of 1000 sets where this command sorts among the other commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 1000; }
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // Any exception from starting the process is reported in a dialog along with its
            // message, rather than being thrown to the caller.
            try
            {
                //Launch Sypt
                Process.Start(_syptExePath);
            }
            catch (Exception ex)
            {
                //If the Sypt is not installed or due to some error not located at the specified path, it throws the exception
                MessageDialog.Show(
                    SR.ErrorLaunchingSYPT
                    + Environment.NewLine
                    + SR.ErrorLaunchingSYPTReason
                    + ex.Message,
                    SR.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxFlags.None);
            }
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // A cached "not installed" result disables the command without inspecting the
            // parameter.
            if (_isSyptProInstalled.HasValue && _isSyptProInstalled.Value == false)
                return false;// return false if sypt is not installed

            return IsSiAppsModule(commandContext);
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            if (_isSyptProInstalled.HasValue && _isSyptProInstalled.Value == false)
                return false;// return false if sypt is not installed

            // The order matters: the registry lookup runs only when the selection is a matching
            // module.
            return IsSiAppsModule(commandContext) && IsSyptProInstalled;
        }

        /// <summary>
        /// Get the value telling if SYPT is installed or not
        /// </summary>
        static bool IsSyptProInstalled
        {
            get
            {
                // The first result is kept in a static field and shared by every instance for the
                // life of the process.
                if (_isSyptProInstalled != null)
                    return _isSyptProInstalled.Value;

                // Caches false before the lookup, so a missing key, a non-string value or a
                // missing file leaves false and the registry is never read again.
                _isSyptProInstalled = false;// asume false initially

                //We try to find the path of the executable file in the registry
                RegistryKey syptRegKey = Registry.LocalMachine.OpenSubKey(SyptExeRegKey);

                //If the key is present, we take the assumption of SYPT to be installed
                if (syptRegKey != null)
                {
                    //Get the default value which may be written to the key
                    object keyValue = syptRegKey.GetValue("");

                    //If there exists the value in the default key, we have got the value for the current version installed
                    if (keyValue is string)
                        if (File.Exists(keyValue.ToString()))
                        {
                            // The path is stored only once the file exists, which makes it the
                            // value that OnExecute starts.
                            _syptExePath = keyValue.ToString();
                            _isSyptProInstalled = true;
                        }
                }

                return _isSyptProInstalled.Value;
            }
        }

        /// <summary>
        /// Accepts either an option or a slot; for a slot, its device counts only if it is an
        /// option. Any other parameter, including null, gives false.
        /// </summary>
        private bool IsSiAppsModule(CommandContext commandContext)
        {
            IOption device = null;
            if (commandContext.Parameter is IOption)
            {
                device = ((IOption)commandContext.Parameter);
            }
            else if (commandContext.Parameter is ISlot)
            {
                device = ((ISlot)commandContext.Parameter).Device as IOption;
            }
            
            // Only these two classifier values qualify.
            return device != null && Products.IsOneOf(device.Classifier, 65840, 65844);
        }
    }
}
