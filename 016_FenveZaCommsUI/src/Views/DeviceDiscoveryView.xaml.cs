/*
 * Code-behind for the drive discovery view, which connects a ListBox of discovered drives and a
 * ListBox of unconfigured drives to a DeviceDiscoveryViewModel. The constructor creates that view
 * model when none was supplied and subscribes to its SelectedItemChanged event. That event, when
 * raised with a null sender, clears the visual selection in the discovered list. Left clicks on a
 * discovered drive set the view model's SelectedDrive, unless the click hit the favourites star or
 * the drive is in BootLoader or AutoConfig status. Clicks on an unconfigured drive call
 * ModifyDriveIpAddress on its item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.Comms.UI.DriveModels;
using FenveZa.Comms.UI.ViewModels;

namespace FenveZa.Comms.UI.Views
{
    /// <summary>
    /// Interaction logic for DeviceDiscoveryView.xaml
    /// </summary>
    public partial class DeviceDiscoveryView
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceDiscoveryView" /> class.
        /// </summary>
        public DeviceDiscoveryView()
        {
            InitializeComponent();

            try
            {
                // An existing DataContext is kept, so a view model supplied from outside is used
                // instead of a new one.
                if (DataContext == null)
                {
                    DataContext = new DeviceDiscoveryViewModel();
                }

                // A DataContext of any other type makes this cast throw, and the exception is
                // logged below rather than stopping construction.
                var viewModel = (DeviceDiscoveryViewModel) DataContext;
                viewModel.SelectedItemChanged += DeviceDiscoveryViewSelectedItemChanged;
            }

            catch (Exception e)
            {
                Logger.WarnException(e.Message, e);
            }
        }

        private void DeviceDiscoveryViewSelectedItemChanged(object sender, EventArgs e)
        {
            // Only a null sender clears the selection; a non-null sender leaves it unchanged.
            if (sender == null)
            {
                var selectedItem = DiscoveredDriveItems.SelectedItem;
                // The "as" cast yields null when no ListBoxItem container is found for the item,
                // and the null check skips that case.
                var lbitem = DiscoveredDriveItems.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;
                if (lbitem != null)
                {
                    lbitem.IsSelected = false;
                }
            }
        }

        private void DiscoveredDriveItemsPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var discoveredDrives = (ListBox) sender;
            var dependencyObject = e.OriginalSource as DependencyObject;

            if (dependencyObject != null)
            {
                //Check to see if the ListBox item is being clicked to show the right hand side window
                var item = ItemsControl.ContainerFromElement(discoveredDrives, dependencyObject) as ListBoxItem;

                // Is the Control the box and not the favourites star?
                if (item != null)
                {
                    // This is an exact type match, so a control derived from Image with that name
                    // does not trigger the early return.
                    if (e.OriginalSource.GetType() == typeof (Image) &&
                        ((Image) e.OriginalSource).Name == "favouritesImage")
                    {
                        // The event is not marked handled, so the ListBox still processes the
                        // click after this return.
                        return;
                    }

                    var driveItem = item.DataContext as DriveItem;

                    if (driveItem != null)
                    {
                        // Do not procceed with showing the right hand side of the screen
                        // if the drive is STND in Bootload mode or in AutoConfig mode
                        if (driveItem.DiscoveredAndMonitoredDrive.DeviceStatus ==
                            FenveZa.Services.Discovery.DeviceStatus.BootLoader ||
                            driveItem.DiscoveredAndMonitoredDrive.DeviceStatus ==
                            FenveZa.Services.Discovery.DeviceStatus.AutoConfig)
                        {
                            return;
                        }

                        // The view model set up in the constructor is expected to still be the
                        // DataContext, because this cast has no try block.
                        var viewModel = (DeviceDiscoveryViewModel) DataContext;
                        viewModel.SelectedDrive = driveItem;
                    }
                }
            }
        }

        private void UnconfiguredDriveItemsPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var discoveredDrives = (ListBox)sender;
            var dependencyObject = e.OriginalSource as DependencyObject;

            if (dependencyObject != null)
            {
                var item = ItemsControl.ContainerFromElement(discoveredDrives, dependencyObject) as ListBoxItem;

                if (item != null)
                {
                    var driveItem = item.DataContext as DriveItem;

                    if (driveItem != null)
                    {
                        // Unlike the discovered list, this handler applies no status check before
                        // acting on the item.
                        driveItem.ModifyDriveIpAddress();
                    }
                }
            }
        }
    }
}
