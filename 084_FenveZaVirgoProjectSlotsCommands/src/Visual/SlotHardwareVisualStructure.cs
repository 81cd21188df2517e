using System;
using System.ComponentModel;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.Project.Slots.Strings;
using FenveZa.Virgo.ProjectActivity.Slots.Visual;
using NLog;

namespace FenveZa.Virgo.Project.Slots.Visual
{
    /// <summary>
    /// The hardware node of one drive slot. Its data object is the slot, which the slot commands take as their
    /// parameter; it shows the module fitted in the slot, or the slot itself when it is empty.
    /// </summary>
    public sealed class SlotHardwareVisualStructure : VisualStructure, ISlotHardwareVisualStructure
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private ISlot _slot;
        private IDevice _parentDevice;

        public SlotHardwareVisualStructure(ISlot slot)
        {
            _slot = slot;
            _parentDevice = slot.ParentDevice;

            this.DataObject = slot;

            UpdateContent();
            UpdateVisibility(_parentDevice?.OnlineState ?? OnlineState.Offline);

            _slot.PropertyChanged += OnSlotPropertyChanged;
            if (_parentDevice != null)
            {
                _parentDevice.OnlineStateChanged += OnParentDeviceOnlineStateChanged;
            }
        }

        /// <summary>
        /// Offline device, need this bit to determine if any editing can be performed.
        /// </summary>
        public IDevice OfflineDevice { get; set; }

        /// <summary>
        /// Online, only a slot holding a module is shown (the hardware as it is); offline an empty slot is shown as
        /// well, so that a module can be assigned to it.
        /// </summary>
        public void UpdateVisibility(OnlineState onlineState)
        {
            this.IsVisible = onlineState != OnlineState.Online || _slot?.Device != null;
        }

        public override void Dispose()
        {
            if (_slot != null)
            {
                _slot.PropertyChanged -= OnSlotPropertyChanged;
                if (_parentDevice != null)
                {
                    _parentDevice.OnlineStateChanged -= OnParentDeviceOnlineStateChanged;
                }

                _slot = null;
                _parentDevice = null;
            }

            base.Dispose();
        }

        private string SlotName
        {
            get
            {
                return string.IsNullOrEmpty(_slot.Caption) ? string.Format(SR.SlotNumberFormat, _slot.Number) : _slot.Caption;
            }
        }

        /// <summary>
        /// The module's device name and image, as the drive's own hardware node shows the drive.
        /// </summary>
        private void UpdateContent()
        {
            var module = _slot.Device;

            this.Text = module?.Classifier?.DeviceName ?? SlotName;
            this.ToolTip = SlotName;
            this.ImageUri = CreateUri(module);
        }

        private static Uri CreateUri(IDevice module)
        {
            if (string.IsNullOrEmpty(module?.Image))
            {
                return null;
            }

            try
            {
                return new Uri(module.Image);
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Classifier '{0}' has invalid image path: {1}", module.Classifier, module.Image);
                return null;
            }
        }

        private void OnSlotPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A module fitted or removed changes what the node shows.
            if (_slot == null)
            {
                return;
            }

            UpdateContent();
            UpdateVisibility(_parentDevice?.OnlineState ?? OnlineState.Offline);
        }

        private void OnParentDeviceOnlineStateChanged(object sender, OnlineState state)
        {
            UpdateVisibility(state);
        }
    }
}
