/*
 * Progress task that imports an array of discovered drives into a project. DoMain asks the
 * subclass to turn each source into a device and keeps only the non-null results. DoAfter then
 * adds each kept device to the project, saving after each one, and DoCancel discards the pending
 * list. The drive factory is filled in by composition and exposed to subclasses for building
 * devices.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Drives.Services;
using FenveZa.Virgo.ProjectActivity.Tasks;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Tasks
{
    public abstract class ImportDrivesTask<T> : ProgressTask where T : class, IDiscoveredDrive
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #region "Constructors"

        protected ImportDrivesTask(IProject project, T[] importSources)
        {
            Requires.NotNull(project, "project");
            Requires.NotNull(importSources, "importSources");
            _project = project;
            _importSources = importSources;
        }

        #endregion

        #region "Fields"

        [Import]
        private IDriveFactory _driveFactory;

        private readonly IProject _project;
        private readonly T[] _importSources;
        private List<IDevice> _newDrives;

        #endregion

        #region "Methods"

        protected abstract IDevice ImportDrive(T importSource);

        #endregion

        #region "Properties"

        protected IProject Project
        {
            get
            {
                return _project;
            }
        }

        protected T[] ImportSources
        {
            get
            {
                return _importSources;
            }
        }

        public override CompletedClosureType CompletedClosure
        {
            get
            {
                return CompletedClosureType.Stay;
            }
        }

        protected IDriveFactory DriveFactory
        {
            get { return _driveFactory; }
        }

        #endregion
        #region IProgressTask Members

        public override void DoBefore()
        {

        }
        
        public override void DoMain()
        {
            // The list is created here, so DoAfter and DoCancel depend on DoMain having run first.
            _newDrives = new List<IDevice>();
            foreach (T item in ImportSources)
            {
                // A null result leaves that source out; for example, three sources with one null
                // result give two devices to add.
                IDevice newDrive = ImportDrive(item);
                if (newDrive != null)
                {
                    _newDrives.Add(newDrive);
                }
            }
        }

        public override void DoAfter()
        {
            if (_newDrives.Count > 0)
            {
                foreach (IDevice drive in _newDrives)
                {
                    _project.AddDrive(drive);
                    // The save sits inside the loop, so each drive is saved before the next is
                    // added; two new drives mean two saves.
                    _project.Save();
                }
            }
        }

        public override void DoCancel()
        {
            _newDrives.Clear();
        }

        #endregion
    }
}
