/*
 * Shows the properties of an option device taken from a slot. IsApplicableForObject accepts a slot
 * that holds a device and stores it. The Device setter then moves the online-state subscription to
 * the new option's parent drive and raises change notifications for every property. Mode caption
 * and firmware version are read from the stored device on each access. The firmware version is
 * re-announced when the drive reports a ready or application state. Reset clears the device, which
 * also drops the drive subscription.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Services.UI.Workspace;
using System.Linq.Expressions;
using FenveZa.Slots;

namespace FenveZa.Virgo.Panels.PropertiesPanel.ViewModels
{
    [ExportPropertiesPanel]
    public class OptionPropertiesPanelViewModel : ViewModelBase, IPropertiesPanel
    {
        private IDevice _device;

        public IDevice Device
        {
            get
            {
                return _device;
            }

            set
            {
                //Отписка от событий старого привода
                if (_device != null && (_device as IOption) != null)
                {
                    var parentDrive = (_device as IOption).ParentDrive;
                    if (parentDrive != null)
                    {
                        parentDrive.OnlineStateChanged -= Drive_OnlineStateChanged;
                    }
                }

                if (_device != value)
                {
                    _device = value;
                    RaiseAllPropertiesChanged();
                }

                //Подписка на новый привод
                if (_device != null && (_device as IOption) != null)
                {
                    var parentDrive = (_device as IOption).ParentDrive;
                    if (parentDrive != null)
                    {
                        parentDrive.OnlineStateChanged += Drive_OnlineStateChanged;
                    }
                }
            }
        }

        private void Drive_OnlineStateChanged(object sender, OnlineState state)
        {
            // Only these two states refresh the firmware version; any other state leaves the
            // displayed value unchanged.
            if (state == OnlineState.Ready || state == OnlineState.Application)
            {
                RaisePropertyChanged(() => FirmwareVersion);
            }
        }

        public string ModeDescription
        {
            get
            {
                // A caption is returned only for a device whose classifier matches this code and
                // that has a mode; otherwise the result is empty.
                if (_device != null && _device.Classifier.IsOneOf(66038) && _device.Mode != null)
                {
                    return _device.Mode.Caption;
                }

                return string.Empty;
            }
        }

        public int FirmwareVersion => _device?.FirmwareVersion ?? 0;

        public string Category { get; }

        private readonly Guid _guid = new Guid("C9B2FAE9-FE91-4F6C-B356-6B2E1AC6ABC0");
        public Guid Guid => _guid;

        public string InternalName => "OptionPropertiesPanel";

        public string Title
        {
            get
            {
                if (_device != null)
                {
                    return Strings.SR.OptionPropertiesPanelTitle;
                }

                return Strings.SR.DevicePropertiesPanelTitleUnknown;
            }
        }

        public object Content => this;

        /// <summary>
        /// A slot holding a device becomes the panel's current device. Objects that are not slots,
        /// and empty slots, return false and keep the previous device.
        /// </summary>
        public bool IsApplicableForObject(object o)
        {
            var slot = o as ISlot;

            if (slot != null)
            {
                if (slot.Device != null)
                {
                    Device = slot.Device;
                    return true;
                }
            }

            return false;
        }

        public bool Validate()
        {
            return true;
        }

        public void Reset()
        {
            Device = null;
        }
    }
}
