/*
 * Bridges the host's tool-view lifecycle to a ToolViewsViewModel. Initialisation builds the view
 * model through the derived class, and each later host call is forwarded to it whenever one
 * exists. The view model's Modified flag is mirrored onto the view.
 */
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using FenveZa.Data;
using FenveZa.MotorAndFeedbackSetup.ViewModels;

namespace FenveZa.MotorAndFeedbackSetup.Views
{
    /// <summary>
    /// A tool view made of several sub-views: once the host has given it the drive and view arguments it makes its
    /// view model (<see cref="SetViewModel"/>), shows it, and passes the host's lifecycle and commit calls on to it.
    /// </summary>
    public abstract class ToolViewsView : ConnectToolView
    {
        private ToolViewsViewModel _viewModel;

        /// <summary>
        /// The setter moves the PropertyChanged subscription from the old view model to the new
        /// one, so a replaced view model no longer drives Modified; it also makes the new one the
        /// data context.
        /// </summary>
        protected ToolViewsViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                if (_viewModel != null) _viewModel.PropertyChanged -= ViewModelPropertyChanged;
                _viewModel = value;
                if (_viewModel != null) _viewModel.PropertyChanged += ViewModelPropertyChanged;
                DataContext = value;
            }
        }

        /// <summary>Makes the view model from <see cref="ConnectViewUserControlBase.Device"/> and the view arguments.</summary>
        protected abstract void SetViewModel();

        public override void OnViewInitialised()
        {
            base.OnViewInitialised();
            // The view model is made only after base initialisation, because derived classes build
            // it from the device and the view arguments.
            SetViewModel();
        }

        public override void OnViewActivated()
        {
            base.OnViewActivated();
            ViewModel?.OnViewActivated();
        }

        public override void OnViewDeactivated()
        {
            // Teardown calls reach the view model before the base class, the reverse of
            // activation, where the base runs first.
            ViewModel?.OnViewDeactivated();
            base.OnViewDeactivated();
        }

        public override bool OnViewClosing(ViewClosingReason reason)
        {
            ViewModel?.OnViewClosing(reason);
            // The view model is told but cannot veto the close: the result is always the base
            // class's.
            return base.OnViewClosing(reason);
        }

        public override void OnViewClosed()
        {
            ViewModel?.OnViewClosed();
            base.OnViewClosed();
        }

        public override bool OnDataCommitting()
        {
            ViewModel?.OnDataCommitting();
            return base.OnDataCommitting();
        }

        public override void OnDataCommitted(CommitDataResult result)
        {
            ViewModel?.OnDataCommitted(result);
            base.OnDataCommitted(result);
        }

        public override void OnSlotChanged(int slotNumber, IConnectDevice oldOption, IConnectDevice newOption)
        {
            base.OnSlotChanged(slotNumber, oldOption, newOption);
            ViewModel?.OnSlotChanged(slotNumber, oldOption, newOption);
        }

        public override void OnDriveModeChanged()
        {
            base.OnDriveModeChanged();
            ViewModel?.OnDriveModeChanged();
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ToolViewsViewModel.Modified))
            {
                Modified = ViewModel.Modified;
            }
        }
    }
}
