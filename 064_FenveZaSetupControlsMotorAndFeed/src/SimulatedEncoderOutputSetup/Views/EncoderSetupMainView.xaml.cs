using System;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Views
{
    /// <summary>
    /// The encoder simulation output setup of one source menu: once the view is loaded with a device it makes its
    /// <see cref="EncoderMainViewModel"/>, initialises it and tells its host (<see cref="NotifyInitialised"/>).
    /// </summary>
    public partial class EncoderSetupMainView : UserControl
    {
        public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register(
            nameof(Device), typeof(IDevice), typeof(EncoderSetupMainView), new PropertyMetadata(null, (d, e) => ((EncoderSetupMainView)d).Initialise()));

        public static readonly DependencyProperty SourceMenuProperty = DependencyProperty.Register(
            nameof(SourceMenu), typeof(int), typeof(EncoderSetupMainView), new PropertyMetadata(3, (d, e) => ((EncoderSetupMainView)d).Initialise()));

        public EncoderSetupMainView()
        {
            InitializeComponent();
            Unloaded += (sender, args) => (DataContext as EncoderMainViewModel)?.ClearMonitoring();
        }

        /// <summary>Raised each time a view model has been made and initialised for the device.</summary>
        public event EventHandler NotifyInitialised;

        public IDevice Device
        {
            get => (IDevice)GetValue(DeviceProperty);
            set => SetValue(DeviceProperty, value);
        }

        public int SourceMenu
        {
            get => (int)GetValue(SourceMenuProperty);
            set => SetValue(SourceMenuProperty, value);
        }

        private void Initialise()
        {
            (DataContext as EncoderMainViewModel)?.ClearMonitoring();
            if (Device == null)
            {
                DataContext = null;
                return;
            }

            var viewModel = new EncoderMainViewModel(Device, SourceMenu);
            viewModel.Initialise();
            DataContext = viewModel;
            NotifyInitialised?.Invoke(this, EventArgs.Empty);
        }
    }
}
