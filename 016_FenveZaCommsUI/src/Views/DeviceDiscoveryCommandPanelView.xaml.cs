/*
 * Hosts the device discovery command panel: the control creates its own view model as DataContext
 * and pushes the ShowAddDriveButton dependency property into it, once at construction and again on
 * every later change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using FenveZa.UICommon;
using FenveZa.Comms.UI.ViewModels;

namespace FenveZa.Comms.UI.Views
{
    /// <summary>
    /// Interaction logic for DeviceDiscoveryCommandPanelView.xaml
    /// </summary>
    public partial class DeviceDiscoveryCommandPanelView : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the DeviceDiscoveryCommandPanelView class.
        /// </summary>
        public DeviceDiscoveryCommandPanelView()
        {
            InitializeComponent();

            
            // Any exception while creating the view model is swallowed, so the panel still loads
            // without one.
            try
            {
                DataContext = new DeviceDiscoveryCommandPanelViewModel();
                
                ((DeviceDiscoveryCommandPanelViewModel)DataContext).ShowAddDriveButton = ShowAddDriveButton;
            }
            catch (Exception)
            {
                
            }
        }

        #endregion //Constructors

        #region Properties

        public bool ShowAddDriveButton
        {
            get
            {
                return (bool)GetValue(ShowAddDriveButtonProperty);
            }
            set
            {
                 SetValue(ShowAddDriveButtonProperty, value);
             }
        }

        /// <summary>
        /// Defaults to true. WPF calls the callback only when the value changes, so the constructor
        /// copies the initial value itself.
        /// </summary>
        public static readonly DependencyProperty ShowAddDriveButtonProperty = DependencyProperty.Register("ShowAddDriveButton", typeof(bool),
         typeof(DeviceDiscoveryCommandPanelView), new UIPropertyMetadata(true, ShowAddButtonPropertyChanged));

        private static void ShowAddButtonPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            DeviceDiscoveryCommandPanelView view = (DeviceDiscoveryCommandPanelView)d;

            if (view.DataContext != null)
            {
                // Assumes DataContext is still the view model set in the constructor. An inherited
                // DataContext of another type would fail this cast.
                DeviceDiscoveryCommandPanelViewModel vm = (DeviceDiscoveryCommandPanelViewModel)view.DataContext;
                vm.ShowAddDriveButton = (bool)e.NewValue;
            }
        }

        #endregion //Properties
    }
}
