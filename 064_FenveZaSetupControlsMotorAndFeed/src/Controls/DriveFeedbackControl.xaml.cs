/*
 * Presents the device's feedback interfaces as a selectable list and keeps the selection in step
 * with a FeedbackInterfaceManager held in a dependency property. A change of device, a change of
 * drive mode or a settings reset each assigns a new manager. The property's change callback then
 * unhooks and disposes the old manager, rebuilds the wrapper list, and subscribes to the new
 * manager's property and collection events. Selections made in the UI are written through to the
 * manager. Changes that come from the manager are mirrored back with the _building flag set, so
 * they are not written back to it.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Controls.MotorAndFeedback.Converters;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using FenveZa.Setup.Settings;
using NLog;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    /// <summary>
    /// Interaction logic for DriveFeedbackControl.xaml.
    /// </summary>
    public partial class DriveFeedbackControl : DeviceControlBase
    {
        /// <summary>
        /// Swapping managers is handled by the change callback. Setting the value with
        /// SetCurrentValue keeps any binding on the property in place.
        /// </summary>
        public static DependencyProperty InterfaceManagerProperty = DependencyProperty.Register(
            nameof(InterfaceManager),
            typeof(FeedbackInterfaceManager),
            typeof(DriveFeedbackControl),
            new PropertyMetadata(null, OnInterfaceManagerChanged));
        
        /// <summary>
        /// Pairs a model with the text shown for it. A null model stands for the sensorless choice,
        /// and its title comes from the resources.
        /// </summary>
        public class InterfaceWrapper
        {
            public InterfaceWrapper(PositionInterfaceModel interfaceModel)
            {
                Interface = interfaceModel;
                Title = Interface != null ? EnumToDisplayStringConverter.Convert( Interface.SourceEnum ) : Properties.Resources.Sensorless;
            }

            public string Title { get; }
            public PositionInterfaceModel Interface { get; }
        }

        /// <summary>
        /// Only BuildInterfaces fills this list. It clears the list and re-adds everything, so the
        /// sensorless wrapper is always at index 0.
        /// </summary>
        public ObservableCollection<InterfaceWrapper> AvailableInterfaces { get; } = new ObservableCollection<InterfaceWrapper>( );
        

        /// <summary>
        /// Constructor.
        /// </summary>
        public DriveFeedbackControl()
        {
            InitializeComponent();
        }

        public FeedbackInterfaceManager InterfaceManager
        {
            get => (FeedbackInterfaceManager) GetValue( InterfaceManagerProperty );
            set => SetCurrentValue( InterfaceManagerProperty, value );
        }

        /// <summary>
        /// True while the selection is being set from the manager's side. While it is set, the
        /// SelectedInterface setter does not push the value back into the manager, so the two
        /// cannot loop.
        /// </summary>
        private bool _building;

        private InterfaceWrapper _selectedInterface;

        public InterfaceWrapper SelectedInterface
        {
            get => _selectedInterface;
            set
            {
                // InterfaceWrapper does not override Equals, so this compares references. After a
                // rebuild, the new wrappers never equal the old selection.
                if (Equals(value, _selectedInterface))
                    return;

                _selectedInterface = value;

                if (!_building && InterfaceManager != null)
                {
                    // Choosing the sensorless wrapper sets SpeedFeedbackInterface to null and
                    // leaves the manager's SelectedInterface as it was.
                    InterfaceManager.SpeedFeedbackInterface = value?.Interface;
                    if (value?.Interface != null)
                    {
                        InterfaceManager.SelectedInterface = value.Interface;
                    }
                }

                OnPropertyChanged(nameof(SelectedInterface));
            }
        }

        private void HookEvents(FeedbackInterfaceManager manager)
        {
            if (manager == null)
                return;
            
            manager.PropertyChanged += OnInterfaceManagerPropertyChanged;
            manager.AvailableInterfaces.CollectionChanged += OnInterfacesChanged;
        }

        private void OnInterfaceManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Have the selected interface in the UI track what is in the manager
            if (e.PropertyName == nameof(InterfaceManager.SpeedFeedbackInterface))
            {
                // Set so that mirroring the manager's value does not write it back. If no wrapper
                // matches, the selection becomes null.
                _building = true;
                try
                {
                    SelectedInterface = AvailableInterfaces.FirstOrDefault(ai => ai.Interface == InterfaceManager.SpeedFeedbackInterface);
                }
                finally
                {
                    _building = false;
                }
            }
        }

        private void OnInterfacesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any kind of change to the manager's list rebuilds every wrapper and re-matches the
            // selection.
            BuildInterfaces(InterfaceManager);
        }

        private void UnhookEvents(FeedbackInterfaceManager manager)
        {
            if (manager == null)
                return;
            
            manager.PropertyChanged -= OnInterfaceManagerPropertyChanged;
            manager.AvailableInterfaces.CollectionChanged -= OnInterfacesChanged;
        }

        protected override async Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // Each device gets its own manager. A null device clears the property, and the change
            // callback then disposes the old manager.
            SetCurrentValue(InterfaceManagerProperty, newDevice != null ? new FeedbackInterfaceManager(newDevice) : null);
            
            await base.OnDeviceChanged(oldDevice, newDevice);
        }

        public override Task OnDriveModeChanged()
        {
            SetCurrentValue(InterfaceManagerProperty, new FeedbackInterfaceManager(Device));
            return base.OnDriveModeChanged();
        }

        protected override Task OnSettingsProviderChanged(ISettingsProvider oldProvider, ISettingsProvider newProvider)
        {
            if (oldProvider != null)
            {
                oldProvider.Reset -= OnSettingsProviderReset;
            }
            if (newProvider != null)
            {
                newProvider.Reset += OnSettingsProviderReset;
            }
            return base.OnSettingsProviderChanged(oldProvider, newProvider);
        }

        /// <summary>
        /// This is an async void event handler, so failures are logged here rather than left
        /// unhandled. Passing the same device as both old and new builds a fresh manager for it.
        /// </summary>
        private async void OnSettingsProviderReset(object sender, SettingsProviderResetEventArgs e)
        {
            try
            {
                await OnDeviceChanged(Device, Device);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// The old manager is unhooked before it is disposed. The new manager's list is built
        /// before its events are subscribed.
        /// </summary>
        private void OnInterfaceManagerChanged(FeedbackInterfaceManager oldManager, FeedbackInterfaceManager newManager)
        {
            if (oldManager != null)
            {
                UnhookEvents(oldManager);
                oldManager.Dispose();
            }
            if (newManager != null)
            {
                BuildInterfaces(newManager);
                HookEvents(newManager);
            }
        }

        private void BuildInterfaces(FeedbackInterfaceManager manager)
        {
            _building = true;
            try
            {
                AvailableInterfaces.Clear();
                AvailableInterfaces.Add(new InterfaceWrapper(null));
                foreach (PositionInterfaceModel wrapper in manager.AvailableInterfaces)
                {
                    AvailableInterfaces.Add(new InterfaceWrapper(wrapper));
                }
                // For example, if the manager's SpeedFeedbackInterface is null, this matches the
                // sensorless wrapper at index 0. _building keeps this assignment from writing to
                // the manager.
                SelectedInterface = AvailableInterfaces.FirstOrDefault(ai => ai.Interface == manager.SpeedFeedbackInterface);
            }
            finally
            {
                _building = false;
            }
        }

        /// <summary>
        /// The static dependency-property callback forwards the old and new values to the instance
        /// method above.
        /// </summary>
        private static void OnInterfaceManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DriveFeedbackControl control)
            {
                control.OnInterfaceManagerChanged((FeedbackInterfaceManager) e.OldValue, (FeedbackInterfaceManager) e.NewValue);
            }
        }
    }
}
