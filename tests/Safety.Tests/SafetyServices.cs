using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.CommandLine;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using Moq;

namespace Safety.Tests
{
    /// <summary>
    /// The services the safety manager, setup and dialogs import, as the shell gives them: the project manager
    /// given, a command manager, a selection manager, user settings and a project workspace with no views open,
    /// with the program's own parts given (composed from their types).
    /// </summary>
    internal static class SafetyServices
    {
        /// <summary>
        /// The shell's data folder: SystemInfo's paths are set once per process, as the shell does at startup.
        /// </summary>
        internal static readonly Lazy<string> Data = new Lazy<string>(() =>
        {
            string data = Path.Combine(Path.GetTempPath(), "Safety.Tests", Guid.NewGuid().ToString("N"));
            SystemInfo.SetPaths(data, data, data, data, data, data, data, data, new CommandLineArgs(new string[0]));
            return data;
        });

        internal static CompositionContainer Install(IProjectManager projects, params Type[] parts)
        {
            var workspace = new Mock<IWorkspaceManager>();
            workspace.Setup(w => w.Views).Returns(new ObservableCollection<IView>());
            var container = new CompositionContainer(new TypeCatalog(parts));
            container.ComposeExportedValue(projects);
            container.ComposeExportedValue(new Mock<ICommandManager>().Object);
            container.ComposeExportedValue(new Mock<ISelectionManager>().Object);
            container.ComposeExportedValue<IConnectionManager>(null);
            container.ComposeExportedValue("UserSettings", new Mock<ISettings>().Object);
            container.ComposeExportedValue("Virgo.Activity.Project.WorkspaceManager", workspace.Object);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            return container;
        }
    }
}
