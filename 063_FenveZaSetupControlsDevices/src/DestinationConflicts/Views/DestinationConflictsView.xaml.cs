/*
 * Binds a fresh conflicts view model to each device assigned to the control and tears down the
 * previous one. Visibility changes of the control are forwarded to whichever view model is
 * current.
 */
using FenveZa.Setup.Controls.Devices.DestinationConflicts.ViewModels;
using System.Threading.Tasks;
using System.Windows.Controls;
using FenveZa.Common.Extensions;
using FenveZa.Devices;
using System.Windows;

namespace FenveZa.Setup.Controls.Devices.DestinationConflicts.Views
{
    public partial class DestinationConflictsView : DeviceControlBase
    {
        public DestinationConflictsView()
        {
            InitializeComponent();
        }

        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (oldDevice != null)
            {
                if (DataContext is DestinationConflictsViewModel oldViewModel)
                {
                    // Unsubscribing before Dispose keeps the disposed view model from receiving
                    // further visibility events.
                    IsVisibleChanged -= oldViewModel.OnVisibleChanged;
                    oldViewModel.Dispose();
                }
                // Clearing DataContext here leaves the view unbound when the new device is null.
                DataContext = null;
            }
            if (newDevice != null)
            {
                DataContext = new DestinationConflictsViewModel(Device);
                if (DataContext is DestinationConflictsViewModel viewModel)
                {
                    IsVisibleChanged += viewModel.OnVisibleChanged;
                }
            }
            // The base handler runs only after the DataContext swap is complete.
            return base.OnDeviceChanged(oldDevice, newDevice);
        }
    }
}
