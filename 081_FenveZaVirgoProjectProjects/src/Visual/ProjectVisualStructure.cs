/*
 * Builds the tree node for a project. The node shows the project name and working directory,
 * carries the project as its DataObject and gets one child per device. The constructor fills the
 * initial children and then subscribes to the project's property and device events through four
 * WeakEventListener objects, each created for the project and forwarding to a handler here. The
 * handlers keep the children in step: added devices are appended, deleted ones removed and
 * reloaded ones swapped in place, and a Name change updates the node text.
 */
namespace FenveZa.Virgo.Project.Projects.Visual
{
    using NLog;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.UI.VisualStructure;
    using FenveZa.Common.Utils.Weak;
    using FenveZa.Core;
    using FenveZa.Core.Data;
    using FenveZa.Devices;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Drives.Events;
    using FenveZa.Virgo.ProjectActivity.Drives.Tools;
    using FenveZa.Virgo.ProjectActivity.Projects.Visual;

    public sealed class ProjectVisualStructure : VisualStructure, IProjectVisualStructure
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly WeakEventListener<IProject, object, PropertyChangedEventArgs> _projectPropertyChangedListener;
        private readonly WeakEventListener<IProject, object, DeviceAddedEventArgs> _driveAddedListener;
        private readonly WeakEventListener<IProject, object, DeviceDeletedEventArgs> _driveDeletedListener;
        private readonly WeakEventListener<IProject, object, DeviceReloadedEventArgs> _driveReloadedListener;

        #endregion

        #region Imports

        [Import]
        private Lazy<IDriveVisualStructureFactory> _driveVisualStructureFactory;

        [Import]
        private ICommandManager _commandManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Imports are satisfied before anything else because AddChildren uses the lazy drive
        /// factory and the command lookup uses _commandManager. Initial children are added before
        /// any event subscription.
        /// </summary>
        public ProjectVisualStructure(IProject project)
        {
            // SatisfyImports
            IoC.SatisfyImports(this);

            _projectPropertyChangedListener = new WeakEventListener<IProject, object, PropertyChangedEventArgs>(project);
            _driveAddedListener = new WeakEventListener<IProject, object, DeviceAddedEventArgs>(project);
            _driveDeletedListener = new WeakEventListener<IProject, object, DeviceDeletedEventArgs>(project);
            _driveReloadedListener = new WeakEventListener<IProject, object, DeviceReloadedEventArgs>(project);

            Text = project.Name;
            ToolTip = project.WorkingDirectory;
            DataObject = project;
            ImageUri = project.ImageUri;

            AddChildren(project);

            var openProjectCommand = _commandManager.Commands["OpenProjectOverviewCommand"];
            // Double-click execution is forced only when the manager returns a non-null
            // OpenProjectOverviewCommand.
            ForceCommandExecuteOnDoubleClick = openProjectCommand != null;

            _projectPropertyChangedListener.OnEventAction += OnProjectPropertyChanged;
            project.PropertyChanged += _projectPropertyChangedListener.OnEvent;

            // Subscribe to project events
            _driveAddedListener.OnEventAction += OnProjectDriveAdded;
            project.DeviceAdded += _driveAddedListener.OnEvent;

            _driveDeletedListener.OnEventAction += OnProjectDriveDeleted;
            project.DeviceDeleted += _driveDeletedListener.OnEvent;

            _driveReloadedListener.OnEventAction += OnProjectDriveReloaded;
            project.DeviceReloaded += _driveReloadedListener.OnEvent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Always reports expanded, and the setter discards assigned values, so this property
        /// cannot collapse the node.
        /// </summary>
        public bool IsExpanded
        {
            get { return true; }
            set { }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Projects that are not a CTItem get no initial children; children that are not an IDevice
        /// become null, and AddDrive skips them.
        /// </summary>
        private void AddChildren(IProject project)
        {
            // If the project is a CTItem then we can iterate over all children.
            if (project is CTItem projectCTItem)
            {
                foreach (var child in projectCTItem.Children)
                {
                    AddDrive(child as IDevice);
                }
            }
        }

        private void OnProjectDriveAdded(IProject project, object sender, DeviceAddedEventArgs e)
        {
            AddDrive(e.NewDevice);
        }

        private void AddDrive(IDevice drive)
        {
            if (drive != null)
            {
                // The first call here creates the factory through Lazy.Value; the new child is
                // appended at the end.
                Add(_driveVisualStructureFactory.Value.GetDriveVisualStructure(drive));
            }

            // A device that also implements IVisualStructureEditor gets Edit(this) called after
            // its own child has been added.
            if (drive is IVisualStructureEditor driveVisualStructureEditor)
            {
                driveVisualStructureEditor.Edit(this);
            }
        }

        /// <summary>
        /// Works like AddDrive(IDevice) but inserts at insertionIndex, which lets a reload keep the
        /// drive's position.
        /// </summary>
        private void AddDrive(IDevice drive, int insertionIndex)
        {
            if (drive != null)
            {
                Add(_driveVisualStructureFactory.Value.GetDriveVisualStructure(drive), insertionIndex);
            }

            if (drive is IVisualStructureEditor driveVisualStructureEditor)
            {
                driveVisualStructureEditor.Edit(this);
            }
        }

        /// <summary>
        /// Scans the children in order and removes only the first one whose DataObject is the same
        /// IDevice reference as OldDevice; with no match nothing changes.
        /// </summary>
        private void OnProjectDriveDeleted(IProject project, object sender, DeviceDeletedEventArgs e)
        {
            for (var i = 0; i < Children.Count; i++)
            {
                var driveVS = Children[i];

                if (driveVS != null && driveVS.DataObject is IDevice && (IDevice)driveVS.DataObject == e.OldDevice)
                {
                    Remove(driveVS);
                    return;
                }
            }
        }

        private void OnProjectDriveReloaded(IProject project, object sender, DeviceReloadedEventArgs e)
        {
            // Reloads are handled only when the new device is an IDrive; other device types leave
            // the tree unchanged.
            if (e.NewDevice is IDrive drive)
            {
                try
                {
                    var index = default(int?);

                    for (var i = 0; i < Children.Count; i++)
                    {
                        // Compares DataObject with OldDevice by reference and stops at the first
                        // match.
                        if (Children[i]?.DataObject == e.OldDevice)
                        {
                            index = i;
                            break;
                        }
                    }

                    if (index.HasValue)
                    {
                        Logger.Debug($"Reloading drive {drive.DisplayNameWithAddress} at index {index.Value}.");
                        var drivev = Children[index.Value];
                        Remove(drivev);
                        // Example: an old drive at index 2 of 4 children is removed, leaving 3,
                        // and the new drive's node is inserted back at index 2.
                        AddDrive(e.NewDevice, index.Value);
                    }
                    else
                    {
                        Logger.Warn($"Failed to reload drive {drive.DisplayNameWithAddress} because there is no matching visual structure.");
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the lookup, removal or insertion are logged here and not
                    // rethrown.
                    Logger.Error(ex, $"Failed to reload drive {drive.DisplayNameWithAddress}.");
                }
            }
        }

        private void OnProjectPropertyChanged(IProject project, object sender, PropertyChangedEventArgs e)
        {
            // Only Name changes are mirrored; ToolTip keeps the working directory read in the
            // constructor.
            if (e.PropertyName == nameof(project.Name))
            {
                Text = project.Name;
            }
        }

        #endregion
    }
}
