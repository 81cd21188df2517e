using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Base of the view models of views opened on a device: holds what the view manager and the
    /// host give the view (view info, associated object, arguments, device) and passes the host's
    /// view and device events to overridable methods.
    /// </summary>
    public abstract class DriveViewModelBase : ViewModelBase, IDeviceView, IViewEvents, IDeviceViewEvents
    {
        private string _title;
        private IDevice _viewDevice;

        /// <summary>
        /// The log the device views (the drive setup view, the dashboards) write to.
        /// </summary>
        protected readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        protected DriveViewModelBase()
        {
            ViewParameters = new ObservableCollection<IParameter>();
        }

        public event EventHandler TitleChanged;

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(nameof(Title));
                    TitleChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public Guid UniqueId { get; set; }

        public object AssociatedObject { get; set; }

        public bool IsInitialised { get; protected set; }

        public IViewInfo ViewInfo { get; set; }

        public IDictionary<string, object> Arguments { get; set; }

        /// <summary>
        /// The device the view works on; OnViewData_RequestValuesComplete follows its value requests.
        /// </summary>
        public virtual IDevice ViewDevice
        {
            get { return _viewDevice; }
            set
            {
                if (_viewDevice != value)
                {
                    if (_viewDevice != null)
                    {
                        _viewDevice.RequestValuesComplete -= OnViewData_RequestValuesComplete;
                    }

                    _viewDevice = value;

                    if (_viewDevice != null)
                    {
                        _viewDevice.RequestValuesComplete += OnViewData_RequestValuesComplete;
                    }

                    RaisePropertyChanged(nameof(ViewDevice));
                }
            }
        }

        public ObservableCollection<IParameter> ViewParameters { get; private set; }

        /// <summary>
        /// Takes the device from the associated object when no host has set one, and the title
        /// from the view info when none is set.
        /// </summary>
        public virtual void Initialise()
        {
            if (ViewDevice == null)
            {
                ViewDevice = AssociatedObject as IDevice;
            }

            if (Title == null && ViewInfo != null)
            {
                Title = ViewInfo.Text;
            }
        }

        public virtual bool IsOpenFor(object associatedObject, IDictionary<string, object> arguments)
        {
            return AssociatedObject == associatedObject;
        }

        /// <summary>
        /// True when the view device is one of the elevator drives.
        /// </summary>
        public bool IsElevator()
        {
            return ViewDevice != null && ViewDevice.Classifier.IsOneOf(Products.ElevatorDrives);
        }

        public virtual void OnViewActivated()
        {
        }

        public virtual void OnViewDeactivated()
        {
        }

        public virtual void OnViewClosing(ViewClosingEventArgs args)
        {
        }

        public virtual void OnViewClosed()
        {
        }

        public virtual void OnModeChange(IEnum newMode)
        {
        }

        public virtual void OnRegionChange(IEnum newRegion)
        {
        }

        public virtual void OnSlotModuleChange(int slotNumber)
        {
        }

        public virtual void OnOnlineStateChanged(bool isOnline)
        {
        }

        public override void Dispose()
        {
            ViewDevice = null;
            base.Dispose();
        }

        /// <summary>
        /// Called when a value request on the view device has completed.
        /// </summary>
        protected virtual void OnViewData_RequestValuesComplete()
        {
        }

        /// <summary>
        /// The view argument of the given key, or the default when the view has no such argument
        /// or it is not a T.
        /// </summary>
        protected T GetArgument<T>(string key)
        {
            return GetArgument(key, Arguments, default(T));
        }

        protected T GetArgument<T>(string key, IDictionary<string, object> arguments, T defaultValue = default(T))
        {
            object value;
            if (arguments != null && key != null && arguments.TryGetValue(key, out value) && value is T)
            {
                return (T)value;
            }

            return defaultValue;
        }
    }
}
