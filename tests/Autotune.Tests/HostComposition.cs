using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI;
using FenveZa.Common.CommandLine;
using FenveZa.Core;
using FenveZa.Core.MEF;
using Moq;

namespace Autotune.Tests
{
    /// <summary>
    /// The program's composition, from the host's output folder as the shell builds it: the boot container over Core\
    /// (005's Bootstrapper), then the system paths and the main container over plugins\ with its subfolders and
    /// Dependencies\FenveZa.*Common*.dll with the boot container as parent, set as the program's container and service
    /// locator (007's ActivityShellApplication). Mono has no WPF: of each assembly the catalog holds the parts Mono can
    /// load, and the main window (010's MainFrame, a WPF window), which switches activities and gives the project
    /// activity its switch command, is a stand-in.
    /// </summary>
    internal static class HostComposition
    {
        private static readonly Lazy<CompositionContainer> Container = new Lazy<CompositionContainer>(Compose);

        private static readonly string[] MadeTogether = { "FenveZa.ActivityShell.Commands.Command", "FenveZa.Connect.Extensions.IConnectViewDescriptor" };

        /// <summary>The host's output folder: tests/Autotune.Tests/bin/&lt;Configuration&gt;/net48 -&gt; 005_FenveZaCoreHost/bin/&lt;Configuration&gt;/net48.</summary>
        internal static string HostFolder
        {
            get
            {
                var output = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(HostComposition).Assembly.CodeBase).LocalPath));
                return Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "005_FenveZaCoreHost", "bin", output.Parent.Name, output.Name);
            }
        }

        internal static CompositionContainer Start()
        {
            SystemInstances.Initialise(Container.Value);
            SystemInstances.ServiceLocator = new MEFServiceLocator(Container.Value);
            return Container.Value;
        }

        private static CompositionContainer Compose()
        {
            string host = HostFolder;
            string[] folders = { Path.Combine(host, "Core"), Path.Combine(host, "plugins"), Path.Combine(host, "Dependencies") };
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => folders.Select(f => Path.Combine(f, new AssemblyName(e.Name).Name + ".dll"))
                .Where(File.Exists).Select(Assembly.LoadFrom).FirstOrDefault();
            ConnectExtensions.Tests.Wpf.RegisterPackScheme();
            // The shell's system paths, set before it composes (InitialiseSystemInfo); the common and user data folders are
            // a fresh temporary folder.
            string data = Path.Combine(Path.GetTempPath(), "HostComposition-" + Guid.NewGuid());
            SystemInfo.SetPaths(host, folders[1], Path.Combine(host, "data"), Path.Combine(host, "DeviceData"), data, data, data, data,
                CommandLineArgs.Parse(new string[0], false));

            var boot = new CompositionContainer(Catalog(Directory.GetFiles(folders[0], "*.dll")));
            var container = new CompositionContainer(Catalog(Directory.GetFiles(folders[1], "*.dll", SearchOption.AllDirectories)
                .Concat(Directory.GetFiles(folders[2], "FenveZa.*Common*.dll"))), boot);
            var mainFrame = new Mock<IActivitySwitchCommandFactory>();
            mainFrame.Setup(f => f.CreateActivitySwitchCommand(It.IsAny<IActivity>()))
                .Returns((IActivity activity) => new Mock<Command>(activity.Title, activity.ActivityId, typeof(IActivity)).Object);
            container.ComposeExportedValue(mainFrame.As<IActivitySwitcher>().Object);
            container.ComposeExportedValue(mainFrame.Object);
            return container;
        }

        private static ComposablePartCatalog Catalog(IEnumerable<string> files)
        {
            var catalog = new AggregateCatalog();
            foreach (string file in files)
            {
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catalog.Catalogs.Add(new TypeCatalog(types.Where(Loads)));
            }
            return catalog;
        }

        /// <summary>
        /// Whether Mono loads the type's part, and makes it when the shell makes all of its kind together, where one
        /// part that fails stops the rest: the commands (009's command manager, which also asks every command at once
        /// whether it is available, as the project tree does) and the extensions' view descriptors, which 017's view
        /// provider reads.
        /// </summary>
        private static bool Loads(Type type)
        {
            try
            {
                var definitions = new TypeCatalog(type).Parts.SelectMany(p => p.ImportDefinitions.Concat<object>(p.ExportDefinitions)).ToArray();
                if (definitions.Length == 0) return true;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (string contract in definitions.OfType<ExportDefinition>().Select(e => e.ContractName).Intersect(MadeTogether))
                {
                    object part = Activator.CreateInstance(type, true);
                    foreach (var property in type.GetInterface(contract)?.GetProperties() ?? new PropertyInfo[0]) property.GetValue(part);
                    (part as Command)?.IsAvailable(new CommandContext(null, null));
                }
                return true;
            }
            catch (Exception e) when (WpfMissing(e is TargetInvocationException ? e.InnerException : e)) { return false; }
            catch (Exception) { return true; }
        }

        private static bool WpfMissing(Exception e) => e is TypeLoadException || e is FileNotFoundException || e is TypeInitializationException || e is MissingMemberException;
    }
}
