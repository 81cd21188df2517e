/*
 * A shell command for device items that starts the CT-Scope executable from Program Files. If
 * processes named CTScope are already running, it instead restores any minimised main window and
 * brings each one to the foreground. Both availability and executability depend on whether the
 * executable exists, which is checked once per command instance and then cached. If starting or
 * activating fails, the exception message is shown in a warning dialog.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Drive.ShellToCTScope.Properties;
using IDevice = FenveZa.Devices.IDevice;

namespace FenveZa.Virgo.Drive.ShellToCTScope.DeviceCommandHandlers
{
    /// <summary>
    /// View Shell - Bring CT-Scope to focus.
    /// </summary>
    [ExportCommand(
        FenveZa.ActivityShell.Composition.ContextualServices.ContextType.Shell,
        "FenveZa",
        true,
        1, FenveZa.Devices.DeviceModelCategory.Variable, typeof(IDevice),
		   typeof(ShellCTScopeModule), 
        Description= "FenveZa CTScope command")]
    public class ShellCTScopeCommand : DeviceControlCommand
    {
        /// <summary>
        /// Relative path that GetCtScopePath joins to the Program Files folder of the current
        /// process.
        /// </summary>
        private const string CtScopeExecutablePath = @"FenveZa\CTScope\CTScope.exe";
        /// <summary>
        /// Process name without the ".exe" extension, which is the form Process.GetProcessesByName
        /// matches on.
        /// </summary>
        private const string CtScopeProcessName = "CTScope";
        private bool _ctscopeInstalled;
        /// <summary>
        /// Set on the first read of IsCtScopeInstalled. After that, installing or removing CT-Scope
        /// goes unnoticed for the life of this instance.
        /// </summary>
        private bool _initialised;


        /// <summary>
        /// Win32 calls used by OnExecute to restore and activate a running CT-Scope window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        public ShellCTScopeCommand()
            : base(Resources.ShellCTScopeCommand_Title, "ShellCTScopeCommand", typeof(DeviceControlCommand), Resources.ShellCTScopeCommand_ToolTip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/CTScopeCommand.png");
            _initialised = false;
        }

        private string GetCtScopePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), CtScopeExecutablePath);
            }
        }

        private bool IsCtScopeInstalled
        {
            get
            {
                // The file system is hit only on the first call; later calls return the cached
                // result.
                if (!_initialised)
                {
                    _ctscopeInstalled = File.Exists(GetCtScopePath);
                    _initialised = true;
                }

                return _ctscopeInstalled;
            }
        }
        
        public override int SortIndex
        {
            get { return 600; }
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // A null or non-device parameter hides the command even when CT-Scope is installed.
            return IsCtScopeInstalled && commandContext.Parameter is IDevice;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Always can show the CT-Scope
            return IsCtScopeInstalled;
        }

        protected override void OnExecute(CommandContext commandContext)
        {


            if (IsCtScopeInstalled)
            {
                // Matching is by name only, so any process called CTScope counts, whatever path it
                // was started from.
                Process[] runningCTScopes = Process.GetProcessesByName(CtScopeProcessName);

                if (runningCTScopes.Length == 0)
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        // If the file has disappeared since the cached check, this throws and the
                        // catch below reports it.
                        Process.Start(GetCtScopePath);
                        Cursor.Current = Cursors.Default; 

                    }
                    catch (Exception ex)
                    {
                        Cursor.Current = Cursors.Default; 
                        // The exception text is appended directly after the NoCTScopeInstalled
                        // resource string.
                        MessageDialog.Warning(Resources.NoCTScopeInstalled + ex.Message, Resources.ShellCTScopeCommand_Title);    
                      
 
                    }
                   
                }
                else if (runningCTScopes.Length > 0)
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor; 
                        //One instance already running - bring it to foreground
                        foreach (Process ctScope in runningCTScopes)
                        {
                            // The return values of the Win32 calls that use this handle are
                            // ignored, so activation failures are not reported.
                            IntPtr hWnd = ctScope.MainWindowHandle;

                            if (IsIconic(hWnd))
                            {
                                // ShowWindowAsync posts the restore request and does not wait for
                                // the target window to handle it.
                                ShowWindowAsync(hWnd, 9); //User restored window if minimised  SW_RESTORE = 9 
                            }

                            SetForegroundWindow(hWnd);
                            // The cursor is reset after each window, so with several matching
                            // processes it stays at the default after the first one.
                            Cursor.Current = Cursors.Default; 


                        }
                    }
                    catch (Exception ex)
                    {
                        Cursor.Current = Cursors.Default; 
                        MessageDialog.Warning(Resources.NoCTScopeInstalled + ex.Message, Resources.ShellCTScopeCommand_Title); 
                    }
                   
                }
                
            }
        }
    }
}
