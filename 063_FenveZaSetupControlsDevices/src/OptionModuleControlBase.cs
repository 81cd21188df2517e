/*
 * Keeps an option-module control subscribed to property changes of the drive that holds its
 * device, and turns a change of that drive's Mode into a call to the overridable
 * OnParentDeviceModeChanged hook. When the device changes, the handler is detached from the
 * current parent drive, the new parent is looked up through DeviceControlsHelper and subscribed,
 * and only then does the base handling run.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using FenveZa.Common.Utils.PropertyInfo;
using FenveZa.Devices;

namespace FenveZa.Setup.Controls.Devices
{
    public class OptionModuleControlBase : DeviceControlBase
    {
        private IDevice _parentDrive;

        public IDevice ParentDrive
        {
            get { return _parentDrive; }
            set
            {
                // Skips the change notification when the same drive is assigned again.
                if (object.Equals(value, _parentDrive)) return;

                _parentDrive = value;

                OnPropertyChanged("ParentDrive");
            }
        }

        /// <summary>
        /// Being async void, any exception escaping here would not reach a caller, so everything is
        /// caught and logged. Only a Mode change on a sender whose Type is Drive reaches the hook.
        /// </summary>
        protected async void OnParentDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var parentDevice = sender as IDevice;
                if (parentDevice != null)
                {
                    if (parentDevice.Type == DeviceType.Drive)
                    {
                        if (e.PropertyName == PropertyInfoUtils.GetMemberName((IDevice p) => p.Mode))
                        {
                            await OnParentDeviceModeChanged();
                        }
                    }
                }

                await Task.CompletedTask;
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// The default does nothing; subclasses override it to react to the parent drive's mode.
        /// </summary>
        protected virtual async Task OnParentDeviceModeChanged()
        {
            await Task.CompletedTask;
        }

        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // Unsubscribing first keeps the old drive from calling into this control. When
            // newDevice is null, ParentDrive keeps its old value but is no longer subscribed.
            if (ParentDrive != null)
            {
                ParentDrive.PropertyChanged -= OnParentDevicePropertyChanged;
            }

            if (newDevice != null)
            {
                ParentDrive = DeviceControlsHelper.GetOptionParentDrive(newDevice);

                if (ParentDrive != null)
                {
                    ParentDrive.PropertyChanged += OnParentDevicePropertyChanged;
                }
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }
    }
}
