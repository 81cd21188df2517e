/*
 * Moves its subscriptions from the old device to the new one whenever the device changes. It then
 * turns the device's online, slot and Mode-property events into virtual hooks for derived views.
 * It also holds a single current selection, and every assignment raises SelectionChanging before
 * the change and SelectionChanged after it.
 */
using System.ComponentModel;
using FenveZa.ActivityShell.Application.Objects;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Extension view that follows its device: online changes, slot changes and drive mode
    /// changes arrive as <see cref="OnlineChanged"/>, <see cref="OnSlotChanged"/> and
    /// <see cref="OnDriveModeChanged"/>. Keeps one selection for the host.
    /// </summary>
    public class ConnectViewBase : ConnectViewUserControlBase, ISelectionProvider
    {
        private object _currentSelection;

        /// <summary>
        /// Handlers are removed from the old device first, so a replaced device no longer reaches
        /// this view; either side may be null.
        /// </summary>
        protected override void OnDeviceChanged(IConnectDevice oldDevice, IConnectDevice newDevice)
        {
            if (oldDevice != null)
            {
                oldDevice.OnlineStateChanged -= DeviceOnlineStateChanged;
                oldDevice.SlotChanged -= DeviceSlotChanged;
                oldDevice.PropertyChanged -= DevicePropertyChanged;
            }

            if (newDevice != null)
            {
                newDevice.OnlineStateChanged += DeviceOnlineStateChanged;
                newDevice.SlotChanged += DeviceSlotChanged;
                newDevice.PropertyChanged += DevicePropertyChanged;
            }
        }

        /// <summary>
        /// The three hooks are empty, so derived views override only the ones they need.
        /// </summary>
        public virtual void OnlineChanged()
        {
        }

        public virtual void OnSlotChanged(int slotNumber, IConnectDevice oldOption, IConnectDevice newOption)
        {
        }

        public virtual void OnDriveModeChanged()
        {
        }

        private void DeviceOnlineStateChanged(object sender, System.EventArgs e)
        {
            // The IsOnline change is announced before the hook runs, so a hook can read the
            // current state.
            OnPropertyChanged(nameof(IsOnline));
            OnlineChanged();
        }

        private void DeviceSlotChanged(object sender, SlotChangedEventArgs e)
        {
            OnSlotChanged(e.SlotNumber, e.OldDevice, e.NewDevice);
        }

        private void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the Mode property reach OnDriveModeChanged; all other property
            // changes are ignored.
            if (e.PropertyName == nameof(IConnectDevice.Mode))
            {
                OnDriveModeChanged();
            }
        }

        #region ISelectionProvider

        public void Clear()
        {
            // Goes through the setter, so both selection events fire even when nothing was
            // selected.
            CurrentSelection = null;
        }

        public object CurrentSelection
        {
            get => _currentSelection;
            set
            {
                // The events fire on every assignment, even of the same value. The changing event
                // gets the old selection in a one-element array, which may be [null].
                SelectionChanging?.Invoke(this, new SelectionChangingArgs(this, new[] { _currentSelection }));
                _currentSelection = value;
                SelectionChanged?.Invoke(this, new SelectionChangedArgs(this));
            }
        }

        /// <summary>
        /// Kept apart from CurrentSelection and not updated by its setter.
        /// </summary>
        public object[] CurrentSelections { get; set; }

        /// <summary>
        /// Only 0 or 1, based on CurrentSelection alone.
        /// </summary>
        public int SelectionCount => _currentSelection != null ? 1 : 0;

        public event SelectionChangingHandler SelectionChanging;

        public event SelectionChangedHandler SelectionChanged;

        #endregion
    }
}
