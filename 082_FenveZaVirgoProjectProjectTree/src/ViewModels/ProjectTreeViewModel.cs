using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.Project.ProjectTree.Visual;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Tools;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Tree;
using NLog;
using QuaneniaSoftware.Windows.Controls.Grids;

namespace FenveZa.Virgo.Project.ProjectTree.ViewModels
{
    /// <summary>
    /// The project tree panel's content. The upper tree shows the current project's node, or the no-project item
    /// while none is loaded; the lower tree shows the project's current device. The selected item's data object
    /// becomes the current selection, and a selected device becomes the project's current device.
    /// </summary>
    [Export(typeof(IProjectTreeSelectionManager))]
    public class ProjectTreeViewModel : ViewModelBase, IProjectTreeSelectionManager, IPartImportsSatisfiedNotification
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        [Import]
        private IProjectManager _projectManager;

        [Import]
        private ICommandManager _commandManager;

        [Import(AllowDefault = true)]
        private ISelectionManager _selectionManager;

        [Import(AllowDefault = true)]
        private Lazy<IDriveVisualStructureFactory> _driveVisualStructureFactory;

        private readonly NoProjectLoadedTreeItem _noProjectLoadedTreeItem = new NoProjectLoadedTreeItem();

        private IEnumerable<Command> _contextMenuItemCommands = new Command[0];

        public ObservableCollection<VisualStructure> ProjectTreeItems { get; } = new ObservableCollection<VisualStructure>();

        public ObservableCollection<VisualStructure> SelectedDriveTreeItems { get; } = new ObservableCollection<VisualStructure>();

        public object SelectedDataObject { get; private set; }

        public IEnumerable<Command> ContextMenuItemCommands
        {
            get { return _contextMenuItemCommands; }
            private set
            {
                _contextMenuItemCommands = value;
                RaisePropertyChanged(nameof(ContextMenuItemCommands));
            }
        }

        public void OnImportsSatisfied()
        {
            _projectManager.CurrentProjectChanged += OnCurrentProjectChanged;
            ShowProject(null, _projectManager.CurrentProject);
        }

        /// <summary>
        /// Hands the selected tree item's data object on (a plain object is handed on as it is).
        /// </summary>
        public void SelectedItemChanged(object item)
        {
            var dataObject = item is VisualStructure visualStructure ? visualStructure.DataObject : item;
            SelectedDataObject = dataObject;

            var project = _projectManager.CurrentProject;
            if (dataObject is IDevice device && project != null && project.CurrentDevice != device)
            {
                project.CurrentDevice = device;
            }

            if (_selectionManager != null)
            {
                _selectionManager.CurrentSelection = dataObject;
            }
        }

        /// <summary>
        /// Fills the context menu with the project tree commands available for the clicked data object; no data
        /// object empties it.
        /// </summary>
        public void PopulateContextMenuItems(TreeListBox tree, object dataObject)
        {
            ContextMenuItemCommands = dataObject == null
                ? new Command[0]
                : _commandManager.GetAvailableCommands(ProjectIds.ProjectTreeCommandContext, tree, dataObject).ToArray();
        }

        public void RenameObject(IRenamable renamable)
        {
            RunCommand(_commandManager.GetCommandByName("RenameObject"), renamable);
        }

        /// <summary>
        /// An item that forces it, or one without children, runs its own command when it can: the project's overview
        /// (081's project item forces its double-click for that command), a parameter or macro file's editor (092).
        /// Otherwise it runs the first project tree command (by sort order) that can run on its data object, e.g. a
        /// drive's dashboard. Any other item opens or closes.
        /// </summary>
        public void ExecuteDoubleClickedTreeItem(VisualStructure treeItem)
        {
            if (!treeItem.ForceCommandExecuteOnDoubleClick && treeItem.Count > 0)
            {
                treeItem.IsExpanded = !treeItem.IsExpanded;
                return;
            }

            string own = treeItem.DataObject is IProject ? "OpenProjectOverviewCommand" : "Views.ParameterFileEditor.OpenFile";
            if (RunCommand(_commandManager.Commands[own], treeItem.DataObject))
            {
                return;
            }

            foreach (var command in _commandManager.GetAvailableCommands(ProjectIds.ProjectTreeCommandContext, this, treeItem.DataObject))
            {
                if (RunCommand(command, treeItem.DataObject))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Selects the next slot beside the given one (the one before it when it is the last).
        /// </summary>
        public void SelectSiblingSlot(ISlot slot)
        {
            var slotItem = ProjectTreeItems.Concat(SelectedDriveTreeItems).Select(i => Find(i, slot)).FirstOrDefault(i => i != null);
            var siblings = slotItem?.Parent?.Children.Where(c => c.DataObject is ISlot).ToList();
            if (siblings == null || siblings.Count < 2)
            {
                return;
            }

            var index = siblings.IndexOf(slotItem);
            var sibling = siblings[index + 1 < siblings.Count ? index + 1 : index - 1];
            sibling.IsSelected = true;
            SelectedItemChanged(sibling);
        }

        private bool RunCommand(Command command, object parameter)
        {
            if (command == null)
            {
                return false;
            }

            using (var context = new CommandContext(ProjectIds.ProjectTreeCommandContext, this, parameter))
            {
                if (!command.CanExecute(context))
                {
                    return false;
                }

                Logger.Info("Running '{0}' from the project tree", command.Name);
                command.Execute(context);
                return true;
            }
        }

        private static VisualStructure Find(VisualStructure item, object dataObject)
        {
            return item.DataObject == dataObject ? item : item.Children.Select(c => Find(c, dataObject)).FirstOrDefault(c => c != null);
        }

        private void OnCurrentProjectChanged(object sender, ProjectChangedEventArgs e)
        {
            ShowProject(e.OldProject, e.NewProject);
        }

        private void ShowProject(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
            {
                oldProject.CurrentDeviceChanged -= OnCurrentDeviceChanged;
            }

            ProjectTreeItems.Clear();
            ProjectTreeItems.Add(newProject == null ? _noProjectLoadedTreeItem : newProject.VisualStructures);

            if (newProject != null)
            {
                newProject.CurrentDeviceChanged += OnCurrentDeviceChanged;
            }
            ShowDevice(newProject?.CurrentDevice);
        }

        private void OnCurrentDeviceChanged(object sender, CurrentDeviceChangedEventArgs e)
        {
            ShowDevice(e.Device);
        }

        private void ShowDevice(IDevice device)
        {
            SelectedDriveTreeItems.Clear();
            var driveItem = device == null ? null : _driveVisualStructureFactory?.Value.GetDriveVisualStructure(device);
            if (driveItem != null)
            {
                SelectedDriveTreeItems.Add(driveItem);
            }
        }
    }
}
