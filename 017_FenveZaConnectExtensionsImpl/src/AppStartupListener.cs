/*
 * Runs at application startup as a MEF-exported startup task. It re-initialises SystemInfo with
 * the OEM application names, hooks assembly resolution and sets the message dialog proxy. The
 * resolver loads a missing assembly only when the requesting assembly sits under one of
 * SystemInfo.ExtensionPaths, looking for a same-named .dll beside it. Each name it fails to
 * resolve is remembered, so later requests for it return null at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Reflection;
using FenveZa.ActivityShell.Application;
using FenveZa.ActivityShell.Application.Systems;
namespace FenveZa.Connect.Extensions.Impl
{
    using Core.OEM;
    [Export(typeof(IApplicationStartupTask))]
    public class AppStartupListener : IApplicationStartupTask
    {
        public void ExecuteApplicationStartupTask()
        {
            // Every argument after the two OEM names is read from SystemInfo itself, so those
            // values are passed back as they stand.
            SystemInfo.Initialise(OEMInfo.InternalAppName, 
                OEMInfo.ApplicationName, 
                SystemInfo.InstallationPath, 
                SystemInfo.DataFilesPath, 
                SystemInfo.DeviceDataFilesPath, 
                SystemInfo.GlobalAppDataFilesPath,
                SystemInfo.UserAppDataFilesPath,
                SystemInfo.GlobalCompanyDataFilesPath,
                SystemInfo.UserCompanyDataFilesPath, 
                SystemInfo.ApplicationVersion, 
                SystemInfo.CommandLine);

            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            MessageDialog.Proxy = MessageDialogProxy.Singleton;
        }
        public void ExecuteApplicationReadyTask()
        {
            
        }
        /// <summary>
        /// Shared across instances and keyed by the full display name in args.Name, so different
        /// versions of one assembly are tracked separately.
        /// </summary>
        private static readonly List<string> _unresolvedDlls = new List<string>();
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Requests with no requesting assembly, and satellite resource lookups, skip the
            // search and go straight to the cache-and-fail path below.
            if (args.RequestingAssembly != null && !args.Name.Contains(".resources"))
            {
                // Prevent loads of dlls that don't exist from constantly attempting to load.
                if (_unresolvedDlls.Contains(args.Name)) return null;

                // Standard requests may be coming from other assemblies. We'll see
                // if they are user extensions or not.
                string requestingDir = Path.GetDirectoryName(args.RequestingAssembly.CodeBase);

                if (requestingDir == null) return null;

                // CodeBase is a URI, so after GetDirectoryName it begins with "file:\" (six
                // characters), which is stripped; for example, file:\C:\Ext\A becomes C:\Ext\A.
                if (requestingDir.StartsWith("file:\\")) requestingDir = requestingDir.Substring(6);

                foreach (string dir in SystemInfo.ExtensionPaths)
                {
                    // The prefix match ignores case, so a requester in any subfolder of an
                    // extension path also qualifies.
                    if (requestingDir.StartsWith(dir, true, CultureInfo.InvariantCulture))
                    {
                        // It's from the extension directory, so we'll get the assembly
                        // information (and the assemblyName).
                        string[] assemblyInfo = args.Name.Split(',');
                        if (assemblyInfo.Length < 1) break;

                        string potentialDll = Path.Combine(requestingDir, assemblyInfo[0] + ".dll");
                        // Can we load the .dll and anything else in that directory..
                        if (!File.Exists(potentialDll)) break;

                        return Assembly.LoadFrom(potentialDll);
                    }
                }
            }

            // Every failed path reaches this line, including a break out of the loop, so the same
            // request later returns null without touching the disk.
            _unresolvedDlls.Add(args.Name);
            return null;
        }
    }
}
