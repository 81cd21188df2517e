/*
 * Keeps the panel's WorkspaceDrive in step with the project manager's current project and that
 * project's current device. Each project change moves the device subscription from the old project
 * to the new one and resets the device. SetDevice moves onto the UI thread before updating
 * WorkspaceDrive, whose setter raises PropertyChanged for bindings.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Setup.Tools;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Panels
{
    public partial class MonitoringPanelControl : INotifyPropertyChanged
    {
        private IWorkspaceDrive _workspaceDrive;

        public MonitoringPanelControl()
        {
            var projectManager = FenveZa.Core.IoC.GetInstance<IProjectManager>();
            projectManager.CurrentProjectChanged += OnProjectManagerCurrentProjectChanged;
            InitializeComponent();
            // A project already open is taken up as if it had just become current.
            OnProjectManagerCurrentProjectChanged(projectManager, new ProjectChangedEventArgs(null, projectManager.CurrentProject));
        }

        public IWorkspaceDrive WorkspaceDrive
        {
            get => _workspaceDrive;
            private set
            {
                // Setting the same drive again, such as null after null, raises no
                // PropertyChanged.
                if (Equals(value, _workspaceDrive)) return;
                _workspaceDrive = value;
                OnPropertyChanged();
            }
        }

        private void OnProjectManagerCurrentProjectChanged(object sender, ProjectChangedEventArgs e)
        {
            if (e.OldProject != null)
            {
                e.OldProject.CurrentDeviceChanged -= OnProjectCurrentDeviceChanged;
                // Clearing here means that if there is no new project, WorkspaceDrive stays null.
                SetDevice(null);
            }

            if (e.NewProject != null)
            {
                e.NewProject.CurrentDeviceChanged += OnProjectCurrentDeviceChanged;
                SetDevice(e.NewProject.CurrentDevice);
            }
        }

        private void OnProjectCurrentDeviceChanged(object sender, CurrentDeviceChangedEventArgs e)
        {
            SetDevice(e.Device);
        }

        private void SetDevice(IDevice device)
        {
            // Device events may come from other threads; Invoke blocks the caller until the UI
            // thread runs the repeated call, which then passes this check.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    SetDevice(device);
                });
                return;
            }
            // A null device gives a null drive without calling GetWorkspaceDrive.
            WorkspaceDrive = device?.GetWorkspaceDrive();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // With the default comparer, an equal value returns false and raises no notification;
            // true means the field changed and listeners were told.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
