/*
 * Tests the project tree against mocked project, selection and command services composed through
 * MEF. The first test follows the tree view model as a project opens and closes and as a drive is
 * selected in the tree and made current. It checks that the tree items and selected drive items
 * track these changes. The second test resolves the project tree factory through the global
 * service locator and checks folder rename validation, and that a successful rename saves the
 * project.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Virgo.Project.ProjectTree.Factories;
using FenveZa.Virgo.Project.ProjectTree.ViewModels;
using FenveZa.Virgo.Project.ProjectTree.Visual;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Tools;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Tree;
using FenveZa.Virgo.ProjectActivity.UI.Management;
using Moq;
using Xunit;

namespace Project.Tests
{
    public class ProjectTreeTests
    {
        /// <summary>
        /// The static constructor runs the class's one-time setup before the first test here uses
        /// the class.
        /// </summary>
        static ProjectTreeTests() => StandIns.Install();

        // The project tree panel's content follows the current project (the no-project item while none is open) and
        // its current drive; a drive selected in the tree becomes the project's current device and the selection.
        [Fact]
        public void TreeShowsTheCurrentProjectAndDrive_SelectingADriveMakesItCurrent()
        {
            var drive = Mock.Of<IDevice>();
            var driveItem = new VisualStructure { DataObject = drive };
            var project = new Mock<IProject>();
            // SetupProperty makes CurrentDevice store and return what the tree assigns.
            // VisualStructures returns one fixed instance so Assert.Same can compare against it.
            project.SetupProperty(p => p.CurrentDevice);
            project.Setup(p => p.VisualStructures).Returns(new VisualStructure());
            var projects = new Mock<IProjectManager>().SetupAllProperties();
            var selection = new Mock<ISelectionManager>().SetupAllProperties();
            // The catalog exports only ProjectTreeViewModel. Every service it imports is supplied
            // below as a composed value.
            var container = new CompositionContainer(new TypeCatalog(typeof(ProjectTreeViewModel)));
            container.ComposeExportedValue(projects.Object);
            container.ComposeExportedValue(Mock.Of<ICommandManager>());
            container.ComposeExportedValue(selection.Object);
            // The factory maps this drive to driveItem, which is how a current device becomes a
            // selected tree item.
            container.ComposeExportedValue(Mock.Of<IDriveVisualStructureFactory>(f => f.GetDriveVisualStructure(drive) == driveItem));
            // The view model is exported as IProjectTreeSelectionManager and is cast back to reach
            // its tree collections.
            var tree = (ProjectTreeViewModel)container.GetExportedValue<IProjectTreeSelectionManager>();
            Assert.IsType<NoProjectLoadedTreeItem>(Assert.Single(tree.ProjectTreeItems));

            // Moq raises no event when a property is set, so CurrentProject is assigned first and
            // then CurrentProjectChanged is raised by hand.
            projects.Object.CurrentProject = project.Object;
            projects.Raise(m => m.CurrentProjectChanged += null, new ProjectChangedEventArgs(null, project.Object));
            Assert.Same(project.Object.VisualStructures, Assert.Single(tree.ProjectTreeItems));
            Assert.Empty(tree.SelectedDriveTreeItems);
            // Selecting the drive's tree item writes its DataObject to the project's CurrentDevice
            // and to the selection manager's CurrentSelection.
            tree.SelectedItemChanged(driveItem);
            Assert.Same(drive, project.Object.CurrentDevice);
            Assert.Same(drive, selection.Object.CurrentSelection);
            // SelectedDriveTreeItems fills only when CurrentDeviceChanged is raised, not when the
            // selection itself changes.
            project.Raise(p => p.CurrentDeviceChanged += null, new CurrentDeviceChangedEventArgs(null, drive));
            Assert.Same(driveItem, Assert.Single(tree.SelectedDriveTreeItems));

            projects.Object.CurrentProject = null;
            // Closing the project restores the no-project item and clears the selected drive
            // items.
            projects.Raise(m => m.CurrentProjectChanged += null, new ProjectChangedEventArgs(project.Object, null));
            Assert.IsType<NoProjectLoadedTreeItem>(Assert.Single(tree.ProjectTreeItems));
            Assert.Empty(tree.SelectedDriveTreeItems);
        }

        // A project's folders come from the tree factory (as the project file loads them); a folder is renamed only to
        // a non-empty name no sibling folder has and that is a valid file name, and a rename saves the project.
        [Fact]
        public void FolderRenameRefusesEmptySiblingAndInvalidNames_AndSavesTheProject()
        {
            var project = new Mock<IProject>();
            var container = new CompositionContainer(new TypeCatalog(typeof(ProjectTreeFactory)));
            container.ComposeExportedValue(Mock.Of<IProjectManager>(m => m.CurrentProject == project.Object));
            // These assign shared static state so that IoC.GetInstance can resolve the factory
            // from this container.
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            var factory = IoC.GetInstance<IProjectTreeFactory>();
            var root = new VisualStructure();
            var folder = factory.CreateProjectFolder("Line 1");
            root.InsertChild((VisualStructure)folder);
            root.InsertChild((VisualStructure)factory.CreateProjectFolder("Line 2"));

            Assert.True(folder.CanRename(out var name));
            Assert.Equal("Line 1", name);
            // A name made only of whitespace counts as empty.
            Assert.False(folder.IsValidName(" ", out var error));
            Assert.Equal("The folder name cannot be empty.", error);
            Assert.False(folder.IsValidName("Line 2", out error));
            Assert.Equal("A folder with this name already exists here.", error);
            // The '/' character makes this an invalid file name, so Rename returns false and the
            // project is not saved.
            Assert.False(folder.Rename("A/B"));
            project.Verify(p => p.Save(), Times.Never);

            // A folder's own current name does not clash with itself.
            Assert.True(folder.IsValidName("Line 1", out error));
            Assert.True(folder.Rename("Pumps"));
            Assert.Equal("Pumps", ((VisualStructure)folder).Text);
            // A successful rename changes the folder's text and saves the project.
            project.Verify(p => p.Save());
        }
    }
}
