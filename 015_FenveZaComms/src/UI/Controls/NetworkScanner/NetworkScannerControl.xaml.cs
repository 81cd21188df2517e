/*
 * Hosts a network scanner by building a NetworkScannerViewModel from a NetworkScannerConfiguration
 * and a window. The scanner can run modally in a separate dialog, or be embedded, in which case
 * the Configuration and MainWindow properties set this control's DataContext. The event handlers
 * forward mouse, key, tree-view and window-closing events to that view model and do nothing when
 * DataContext is not one. Selection works differently by SelectionMode: single mode keeps one item
 * selected and confirms on double-click, while multi mode toggles items and supports Ctrl+A.
 * Closing during a scan cancels the scan or keeps the window open.
 */
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI.Views;
using FenveZa.Comms.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using FenveZa.Connection;

namespace FenveZa.Comms.UI.Controls.NetworkScanner
{
    /// <summary>
    /// Interaction logic for NetworkScannerControl.xaml
    /// </summary>
    public partial class NetworkScannerControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Setting either property rebuilds the view model using the other property's current value
        /// and replaces DataContext. Only the build that runs after both are set sees both.
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty = DependencyProperty.Register(nameof(Configuration), typeof(NetworkScannerConfiguration), typeof(NetworkScannerControl), new PropertyMetadata(null, Configuration_PropertyChangedCallback));
        public static readonly DependencyProperty MainWindowProperty = DependencyProperty.Register(nameof(MainWindow), typeof(Window), typeof(NetworkScannerControl), new PropertyMetadata(null, MainWindow_PropertyChangedCallback));

        /// <summary>
        /// Raised after the expander opens, once auto-close has been switched off.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Expanded;

        public NetworkScannerControl()
        {
            this.InitializeComponent();
            Loaded += OnLoaded;
            MouseDown += OnMouseDown;
        }

        /// <summary>
        /// Shows a modal NetworkScannerDialogImpl owned by a WPF window. Returns false when the
        /// dialog result is false or null.
        /// </summary>
        public bool ShowDialog(Window owner, NetworkScannerConfiguration configuration)
        {
            var dialog = new NetworkScannerDialogImpl() { Owner = owner };
            return ShowDialogInternal(dialog, configuration);
        }

        /// <summary>
        /// Same as ShowDialog, except the owner is a native window handle set through
        /// WindowInteropHelper before the dialog is shown.
        /// </summary>
        public bool ShowDialogFromPtr(IntPtr owner, NetworkScannerConfiguration configuration)
        {
            var dialog = new NetworkScannerDialogImpl();
            var windowInteropHelper = new WindowInteropHelper(dialog);
            windowInteropHelper.Owner = owner;
            return ShowDialogInternal(dialog, configuration);
        }

        public NetworkScannerConfiguration Configuration
        {
            get => (NetworkScannerConfiguration)GetValue(ConfigurationProperty);
            set => SetValue(ConfigurationProperty, value);
        }

        public Window MainWindow
        {
            get => (Window)GetValue(MainWindowProperty);
            set => SetValue(MainWindowProperty, value);
        }

        /// <summary>
        /// Set only by ShowDialogInternal. The embedded path keeps its view model in DataContext
        /// instead.
        /// </summary>
        public NetworkScannerViewModel ViewModel { get; private set; }

        /// <summary>
        /// Read only inside Initialise, so it must be set before the view model is built to have
        /// any effect.
        /// </summary>
        public INetworkScannerExtendedConfig ExtendedConfig { get; set; }

        private bool ShowDialogInternal(NetworkScannerDialogImpl nwScannerDiagImp, NetworkScannerConfiguration configuration)
        {
            this.ViewModel = Initialise(nwScannerDiagImp, configuration);
            this.ViewModel.IsDialog = true;

            // The dialog, not this control, gets the view model as its DataContext.
            nwScannerDiagImp.DataContext = this.ViewModel;

            return nwScannerDiagImp.ShowDialog() ?? false;
        }
        /// <summary>
        /// Returns null when configuration is null, after ExtendedConfig has already been read.
        /// Each entry in IgnoreAddresses2 is converted through its string form with
        /// CommsAddress.Parse and appended to IgnoreAddresses, which is created first if null.
        /// </summary>
        private NetworkScannerViewModel Initialise(Window window, NetworkScannerConfiguration configuration)
        {
            EventHandler<EditDiscoverySettingsEventArg> externalHandler = null;
            var showDetailsOnFirstDiscovered = false;

            if(ExtendedConfig != null)
            {
                externalHandler = ExtendedConfig.GetExternalEditSettingsHandler; 
                showDetailsOnFirstDiscovered = ExtendedConfig.ShowDetailsOnFirstDiscovered;
            }

            if (configuration == null)
            {
                return null;
            }

            if (configuration.IgnoreAddresses2 != null)
            {
                if (configuration.IgnoreAddresses == null)
                {
                    configuration.IgnoreAddresses = new List<CommsAddress>();
                }
                foreach (var address in configuration.IgnoreAddresses2)
                {
                    configuration.IgnoreAddresses.Add(CommsAddress.Parse(address.ToString()));
                }
            }

            var viewModel = new NetworkScannerViewModel(configuration);
            // Routes each discovered device to the configuration's handler.
            viewModel.DeviceDiscovered += configuration.OnScannerDeviceDiscovered;
            if(externalHandler != null)
            {
                viewModel.OnEditSettings += externalHandler;
            }
            viewModel.ShowDetailsOnFirstDiscovery = showDetailsOnFirstDiscovered;

            // Runs last, after the handlers and flags are attached.
            viewModel.Initialise(window);
            return viewModel;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so that a later Loaded event cannot attach OnClosing to the window a
            // second time.
            Loaded -= OnLoaded;
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Closing += OnClosing;
            }

            if (!(DataContext is NetworkScannerViewModel viewModel))
            {
                return;
            }

            viewModel.OnLoadedCommand.Execute(e);
        }

        /// <summary>
        /// While the state is scanning or waiting to start, closing runs the cancel command if it
        /// can execute, or otherwise sets Cancel to keep the window open. In any other state the
        /// window closes normally.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            if(!(DataContext is NetworkScannerViewModel viewModel))
            {
                return;
            }

            var state = viewModel.ScanningState;
            if(state != ScanningStates.Scanning && state != ScanningStates.WaitingToStart)
            {
                return;
            }

            var cmd = viewModel.CancelCommand;
            if(cmd.CanExecute(null))
            {
                cmd.Execute(null);
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(DataContext is NetworkScannerViewModel viewModel)
            {
                viewModel.WindowMouseDownCommand.Execute(e);
            }
        }

        private void Expander_OnExpanded(object sender, RoutedEventArgs e)
        {
            if (DataContext is NetworkScannerViewModel viewModel)
            {
                // Opening the expander disables auto-close.
                viewModel.AutoClose = NetworkScannerAutoCloseMode.NoClose;
            }
            Expanded?.Invoke(this, e);
        }

        /// <summary>
        /// Acts only on a selected item, so double-clicks bubbling through unselected parent items
        /// are ignored. In Single mode the event is marked handled and the choice is confirmed
        /// through OkCommand. In Multi mode the device's selection is toggled, and items that are
        /// not NetworkScanDevice are left alone.
        /// </summary>
        private void OnDetailedTreeViewItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TreeViewItem item) || !item.IsSelected)
            {
                return;
            }

            if (!(DataContext is NetworkScannerViewModel viewModel))
            {
                return;
            }

            switch (viewModel.SelectionMode)
            {
                case NetworkScannerSelectionMode.Single:
                    e.Handled = true;
                    viewModel.OkCommand.Execute(null);
                    break;

                case NetworkScannerSelectionMode.Multi:
                    if (!(item.DataContext is NetworkScanDevice device))
                    {
                        break;
                    }

                    device.IsSelected = !device.IsSelected;
                    break;
                
                default:
                    return;
            }
        }

        private void OnDetailedTreeViewSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is NetworkScannerViewModel viewModel))
            {
                return;
            }

            if (viewModel.SelectionMode != NetworkScannerSelectionMode.Single)
            {
                return;
            }

            // Single mode: clears every device and every option module of each drive before the
            // clicked item is applied.
            foreach (var item in viewModel.Devices)
            {
                item.IsSelected = false;
                if(item is NetworkScanDrive drive)
                {
                    foreach(var module in drive.OptionModules)
                    {
                        module.IsSelected = false;
                    }
                }
            }

            var tvi = sender as TreeViewItem;
            if(tvi == null)
            {
                return;
            }
            
            // Pushes the tree item's state into its view-model item, then reads the value back so
            // the tree shows what the view model kept.
            var selState = tvi.IsSelected;
            if (tvi.DataContext is SelectableItemViewModel vmItem)
            {
                vmItem.IsSelected = selState;
                tvi.IsSelected = vmItem.IsSelected;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A newly loaded tree item takes its selection from its view-model item.
        /// </summary>
        private void OnDetailedTreeViewLoaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is TreeViewItem item))
            {
                return;
            }

            if (!(item.DataContext is SelectableItemViewModel vmItem))
            {
                return;
            }

            item.IsSelected = vmItem.IsSelected;
            e.Handled = true;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if(!(DataContext is NetworkScannerViewModel viewModel))
            {
                return;
            }

            switch (viewModel.SelectionMode)
            {
                case NetworkScannerSelectionMode.Multi:
                    // Multi mode only. Ctrl+A selects every selectable device and Ctrl+Shift+A
                    // deselects them; devices that are not selectable are skipped.
                    if(Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.A)
                    {
                        var selValue = !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
                        foreach(var device in viewModel.Devices)
                        {
                            if (!device.IsSelectable)
                            {
                                continue;
                            }
                            device.IsSelected = selValue;
                        }
                        e.Handled = true;
                    }
                    break;
                default:
                    return;
            }
        }

        private void SelectAllCheckboxChanged(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as NetworkScannerViewModel;
            if (vm == null)
                return;
            // Asks the view model to refresh after the select-all checkbox changes.
            vm.RefreshAllSelected();
        }

        private static void Configuration_PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is NetworkScannerControl control))
            {
                return;
            }

            if(!(e.NewValue is NetworkScannerConfiguration configuration))
            {
                return;
            }

            // A null Configuration is ignored, so the previous DataContext stays.
            control.DataContext = control.Initialise(control.MainWindow, configuration);
        }

        private static void MainWindow_PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is NetworkScannerControl control))
            {
                return;
            }

            if (!(e.NewValue is Window newWindow))
            {
                return;
            }

            // If Configuration is still null, Initialise returns null and DataContext becomes
            // null.
            control.DataContext = control.Initialise(newWindow, control.Configuration);
        }
    }
}
