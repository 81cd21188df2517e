using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.ActivityShell.Commands;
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
    /// given, a command manager, a selection manager, user settings and a project workspace with no views open.
    /// </summary>
    internal static class SafetyServices
    {
        internal static void Install(IProjectManager projects)
        {
            var workspace = new Mock<IWorkspaceManager>();
            workspace.Setup(w => w.Views).Returns(new ObservableCollection<IView>());
            var container = new CompositionContainer();
            container.ComposeExportedValue(projects);
            container.ComposeExportedValue(new Mock<ICommandManager>().Object);
            container.ComposeExportedValue(new Mock<ISelectionManager>().Object);
            container.ComposeExportedValue("UserSettings", new Mock<ISettings>().Object);
            container.ComposeExportedValue("Virgo.Activity.Project.WorkspaceManager", workspace.Object);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
        }
    }
}
