/*
 * Base view model for a tool page that is split into child views. It holds the device, settings,
 * parameter accessor and view arguments, and hands the first three to each child view added to
 * Views. Derived classes fill Views through AddViews. Lifecycle calls such as activation, closing,
 * slot or drive-mode changes and commits are passed to every child view in order, skipping null
 * entries. After a commit, the parameters the user changed are gathered into the commit
 * notification.
 */
using FenveZa.DeviceSelectionControls;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.UICommon;
using MotorAndFeedbackSetupView.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Devices;
using FenveZa.Data;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.MotorAndFeedbackSetup.UserNotifications;

namespace FenveZa.MotorAndFeedbackSetup.ViewModels
{
    public abstract class ToolViewsViewModel : BindableBase
    {
        protected ToolViewsViewModel(IConnectDevice device, ISettingsProvider settings, IDeviceParameterAccessor parameterSource, IDictionary<string, object> arguments)
        {
            Device = device;
            Settings = settings;
            ParameterSource = parameterSource;
            ViewArguments = arguments;

            // Derived classes react to device property changes by overriding
            // Device_PropertyChanged.
            Device.PropertyChanged += Device_PropertyChanged;
            // Wiring happens on collection change, so each view gets its dependencies as soon as
            // it is added.
            Views.CollectionChanged += ViewsChanged;
        }

        public IDeviceParameterAccessor ParameterSource { get; }

        public IDictionary<string, object> ViewArguments { get; }

        protected IConnectDevice Device { get; }

        private ISettingsProvider Settings { get; }

        protected ObservableCollection<ConnectEventfulToolView> Views { get; } = new ObservableCollection<ConnectEventfulToolView>();

        protected abstract void AddViews();

        public ParameterCommitNotificationViewModel ParameterCommitNotification { get; } = new ParameterCommitNotificationViewModel();

        /// <summary>
        /// True only if at least one view reports Modified; null views count as unmodified, and an
        /// empty collection gives false.
        /// </summary>
        public bool Modified => Views?.Any(view => view?.Modified ?? false) == true;

        protected virtual void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only added items are handled. OfType drops nulls and items of other types, so only real
        /// ConnectEventfulToolView instances are initialised.
        /// </summary>
        private void ViewsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ConnectEventfulToolView newView in e.NewItems.OfType<ConnectEventfulToolView>())
                {
                    InitialiseNewConnectView(newView);
                }
            }
        }

        /// <summary>
        /// The device, parameter source and settings are assigned before OnViewInitialised, so the
        /// view can use them during initialisation. The busy cursor is shown for the whole setup.
        /// </summary>
        private void InitialiseNewConnectView(ConnectEventfulToolView view)
        {
            using (new WaitCursor())
            {
                view.Device = Device;
                view.ParameterSource = ParameterSource;
                view.Settings = Settings;

                // The handler is attached before initialisation, so a Modified change raised while
                // the view initialises is still passed on.
                view.PropertyChanged += View_PropertyChanged;

                view.OnViewInitialised();
            }
        }

        /// <summary>
        /// Forwards a child's Modified change as this model's own Modified change, so bindings read
        /// the aggregate value again.
        /// </summary>
        private void View_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(Modified))
            {
                RaisePropertyChanged(nameof(Modified));
            }
        }
        
        public void OnDataCommitting()
        {
            foreach (var view in Views)
            {
                view?.OnDataCommitting();
            }
        }

        /// <summary>
        /// Views are told first, and the notification is rebuilt afterwards from whichever
        /// parameters still have ModifiedByUser set.
        /// </summary>
        public virtual void OnDataCommitted(CommitDataResult commitResult)
        {
            foreach (var view in Views)
            {
                view?.OnDataCommitted(commitResult);
            }

            // Update committed parameters table.
            var parameters = ParameterSource.Parameters.Where(parameter => parameter.ModifiedByUser).ToList();
            ParameterCommitNotification.Update(parameters);
        }

        public void OnViewActivated()
        {
            foreach (var view in Views)
            {
                view?.OnViewActivated();
            }
        }

        public void OnViewDeactivated()
        {
            foreach (var view in Views)
            {
                view?.OnViewDeactivated();
            }
        }

        public void OnViewClosing(ViewClosingReason args)
        {
            foreach (var view in Views)
            {
                view?.OnViewClosing(args);
            }
        }

        public void OnViewClosed()
        {
            foreach (var view in Views)
            {
                view?.OnViewClosed();
            }
        }

        /// <summary>
        /// Each view receives the slot number together with the devices before and after the
        /// change.
        /// </summary>
        public void OnSlotChanged(int slotNumber, IConnectDevice oldOption, IConnectDevice newOption)
        {
            foreach(var view in Views)
            {
                view?.OnSlotChanged(slotNumber, oldOption, newOption);
            }
        }

        public void OnDriveModeChanged()
        {
            foreach(var view in Views)
            {
                view?.OnDriveModeChanged();
            }
        }

    }
}
