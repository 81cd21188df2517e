/*
 * Hosts drive diagnostics for a workspace drive by keeping a DriveDiagnosticsViewModel as the data
 * context and relaying control lifecycle events to it. Setting WorkspaceDrive passes that drive's
 * device to the inherited Device property. On a device change, the previous view model is
 * deactivated and a new one is built from the current WorkspaceDrive. Visibility changes are
 * forwarded from template application until the control is closed, and closing also disposes the
 * view model.
 */
namespace FenveZa.Setup.Controls.Devices.DriveDiagnosticsView.Views
{
    using System.Windows;
    using FenveZa.Devices;
    using FenveZa.Setup.Controls.Devices.DriveDiagnosticsView.ViewModels;
    using FenveZa.Setup.Tools;

    /// <summary>
    /// Interaction logic for DriveDiagnosticsView.xaml
    /// </summary>
    public partial class DriveDiagnosticsView : DeviceControlBase
    {
        public IWorkspaceDrive WorkspaceDrive
        {
            get { return (IWorkspaceDrive)this.GetValue(WorkspaceDriveProperty); }
            set { this.SetValue(WorkspaceDriveProperty, value); }
        }

        /// <summary>
        /// Registered with a null default, so WorkspaceDrive reads null until assigned; each change
        /// runs OnWorkspaceDrivePropChanged.
        /// </summary>
        private static readonly DependencyProperty WorkspaceDriveProperty =
            DependencyProperty.Register("WorkspaceDrive", typeof(IWorkspaceDrive), typeof(DriveDiagnosticsView), new PropertyMetadata(null, OnWorkspaceDrivePropChanged));

        public DriveDiagnosticsView()
        {
            InitializeComponent();
        }

        private void OnControlVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext is DriveDiagnosticsViewModel driveDiagnosticsViewModel)
            {
                // Only a boolean new value is forwarded: true when the control becomes visible,
                // false when it is hidden.
                if (e.NewValue is bool visible)
                {
                    driveDiagnosticsViewModel.ViewVisibilityChanged(visible);
                }
            }
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            this.IsVisibleChanged += OnControlVisibilityChanged;
            base.OnApplyTemplate();
        }

        /// <inheritdoc />
        public override void OnControlClosed()
        {
            // Detaching first stops visibility events from reaching a view model that is about to
            // be disposed.
            this.IsVisibleChanged -= OnControlVisibilityChanged;
            if (this.DataContext is DriveDiagnosticsViewModel driveDiagnosticsViewModel)
            {
                driveDiagnosticsViewModel.Dispose();
            }
            base.OnControlClosed();
        }

        /// <inheritdoc />
        public override System.Threading.Tasks.Task OnDriveModeChanged()
        {
            if (this.DataContext is DriveDiagnosticsViewModel driveDiagnosticsViewModel)
            {
                driveDiagnosticsViewModel.OnDriveModeChanged();
            }
            return base.OnDriveModeChanged();
        }

        /// <inheritdoc />
        protected override System.Threading.Tasks.Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (oldDevice != null)
            {
                if (this.DataContext is DriveDiagnosticsViewModel driveDiagnosticsViewModel)
                {
                    // If no new device follows, this deactivated view model remains the
                    // DataContext with its bindings unloaded.
                    driveDiagnosticsViewModel.Deactivate(unloadBindings: true);
                }
            }

            if (newDevice != null)
            {
                // Built from WorkspaceDrive rather than newDevice, so it reflects whichever drive
                // the property holds now.
                this.DataContext = new DriveDiagnosticsViewModel(this.WorkspaceDrive);
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        private static void OnWorkspaceDrivePropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DriveDiagnosticsView driveDiagnosticsView)
            {
                var device = driveDiagnosticsView.WorkspaceDrive?.Device;
                // A drive with a null Device, or a cleared WorkspaceDrive, leaves the current
                // Device unchanged.
                if (device != null)
                {
                    driveDiagnosticsView.Device = device;
                }
            }
        }
    }
}
