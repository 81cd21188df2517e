/*
 * Keeps the user's feedback devices in step with a shared collection of position interfaces. Items
 * added to either collection get this class's PropertyChanged handler, and removed items lose it.
 * Any change to either collection, or a device changing its Interface, triggers a recompute. Each
 * interface's PermittedTypes is rebuilt from its SupportedTypes filtered by
 * FeedbackIsPermittedOnInterface, then each device updates its interface usage. Add is enabled
 * while there are fewer devices than usable interfaces. Remove is refused for a device on the
 * motor-control feedback interface.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Mechanical.Feedback;
using FenveZa.FeedbackSetup.Strings;
using System.Windows.Input;
using System.ComponentModel;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public partial class FeedbackDeviceCollection: BindableBase
    {
        #region Private Members

        private ICommand _addCommand;

        private ICommand _removeCommand;
        #endregion

        /// <summary>
        /// The same interfaces collection is handed to every device created by AddDevice, so all
        /// devices choose from one shared set.
        /// </summary>
        public FeedbackDeviceCollection(ObservableCollection<PositionInterfaceViewModel> interfaces)
        {
            Interfaces = interfaces;
            Interfaces.CollectionChanged += OnInterfacesCollectionChanged;
            Devices.CollectionChanged += OnDevicesCollectionChanged;
        }


        #region Public Properties

        public ObservableCollection<FeedbackDeviceViewModel> Devices { get; } = new ObservableCollection<FeedbackDeviceViewModel>();

        public FeedbackDeviceViewModel SelectedDevice
        {
            get { return Get<FeedbackDeviceViewModel>(); }
            set { Set(value); }
        }

       

        public ObservableCollection<PositionInterfaceViewModel> Interfaces { get; }

        /// <summary>
        /// Recomputed on each read. An interface counts as usable when its current PermittedTypes
        /// contains any type other than None.
        /// </summary>
        private IEnumerable<PositionInterfaceViewModel> UsableInterfaces => 
            Interfaces.Where(@interface => @interface.EncoderTypeConfigurationVm.PermittedTypes.Any(type => type != EncoderType.None));

        #endregion

        #region Commands Declarations
      
        public ICommand AddCommand
        {
            // Created once, on first access. CanAdd is evaluated by DelegateCommand rather than
            // cached.
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddDevice, CanAdd)); }
        }
       
        public ICommand RemoveCommand
        {
            get { return _removeCommand ?? (_removeCommand = new DelegateCommand(RemoveDevice, CanRemoveDevice)); }
        }
    
        #endregion

        private void OnInterfacesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdatePropertyChangedSubscriptionsForChangingCollection(e);

            UpdateInterfacePermittedTypes();
        }

        private void OnDevicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdatePropertyChangedSubscriptionsForChangingCollection(e);

            // Removed devices give up their selected interface before the recompute below. That
            // recompute therefore runs without them holding any interface.
            if (e.OldItems != null)
            {
                foreach (FeedbackDeviceViewModel feedbackDevice in e.OldItems.OfType<FeedbackDeviceViewModel>())
                {
                    feedbackDevice.DisableSelectedInterface();
                }
            }

            UpdateInterfacePermittedTypes();
        }


        /// <summary>
        /// One handler serves both interfaces and devices. It matches only FeedbackDeviceViewModel
        /// property names, so any other change is ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(FeedbackDeviceViewModel.FeedbackDeviceIsSelected):
                    // Re-raising SelectedDevice makes bindings reread the selection whenever a
                    // device's selected flag changes.
                    RaisePropertyChanged(nameof(SelectedDevice));
                    break;
                case nameof(FeedbackDeviceViewModel.Interface):
                    UpdateInterfacePermittedTypes();
                    break;
            }
        }

        /// <summary>
        /// A Replace event carries both NewItems and OldItems, so the subscription moves from the
        /// old item to the new one in a single call.
        /// </summary>
        private void UpdatePropertyChangedSubscriptionsForChangingCollection(NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var notifyPropertyChanged in e.NewItems.OfType<INotifyPropertyChanged>())
                {
                    notifyPropertyChanged.PropertyChanged += OnPropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (var notifyPropertyChanged in e.OldItems.OfType<INotifyPropertyChanged>())
                {
                    notifyPropertyChanged.PropertyChanged -= OnPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Interfaces are updated before devices, so each device's UpdateInterfaceUsage sees the
        /// freshly assigned PermittedTypes.
        /// </summary>
        private void UpdateInterfacePermittedTypes()
        {
            foreach (PositionInterfaceViewModel @interface in Interfaces)
            {
                // Starting from SupportedTypes, not PermittedTypes, means each pass filters the
                // full list instead of narrowing the previous result. The Where is deferred, so
                // FeedbackIsPermittedOnInterface runs again every time PermittedTypes is
                // enumerated.
                IEnumerable<EncoderType> availableTypes = @interface.EncoderTypeConfigurationVm.SupportedTypes.Where(type => FeedbackIsPermittedOnInterface(type, @interface));
                @interface.EncoderTypeConfigurationVm.PermittedTypes = availableTypes;
            }
            foreach (FeedbackDeviceViewModel feedbackDevice in Devices)
            {
                feedbackDevice.UpdateInterfaceUsage();
            }
        }

        #region Commands Methods

        private bool CanAdd()
        {
            // For example, with three interfaces of which two are usable, adding is allowed at one
            // device and refused at two.
            return Devices.Count < UsableInterfaces.ToArray().Length;
        }

        private void AddDevice()
        {
            var newDevice = new FeedbackDeviceViewModel(Interfaces);
            Devices.Add(newDevice);
            // Selecting the new device right away lets RemoveCommand act on it without another
            // click.
            SelectedDevice = newDevice;
        }

        private bool CanRemoveDevice()
        {
            // A selected device with no interface yet can be removed, because null compares
            // unequal to true.
            return SelectedDevice != null && SelectedDevice.Interface?.IsMotorControlFeedbackInterface != true;
        }

        private void RemoveDevice()
        {
            Devices.Remove(SelectedDevice);
        }
    }

    #endregion
}
