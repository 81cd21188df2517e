/*
 * A modal window for renaming a local device. The device passed in fills the editable DeviceName,
 * the window binds to itself, and OK writes the edited name back to the device's DisplayName
 * before closing. Other devices are neither read nor changed.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Virgo.Drive.UniM;

namespace FenveZa.Virgo.Drive.UniM.UI
{
    [Export("Dialogs.RenameDriveDialog")]
    public partial class RenameDriveDialog : Window, INotifyPropertyChanged
    {
        private IDevice _device;
        private string _deviceName;

        public RenameDriveDialog()
        {
            InitializeComponent();
            // Binding to itself lets the view edit DeviceName, and PropertyChanged refreshes the
            // view when the device setter fills it in.
            DataContext = this;
            // Selecting the whole name once the window is drawn lets typing replace it at once.
            ContentRendered += (o, e) => { _newName.SelectAll(); };
        }

        public RenameDriveDialog(IDevice device) : this()
        {
            Device = device;
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                RaisePropertyChangedEvent("DeviceName");
            } 
        }

        private IDevice Device
        {
            get { return _device; }
            set
            {
                _device = value;
                // Only local devices fill the name; for any other device DeviceName stays null.
                if (_device != null && _device.Type == DeviceType.Local)
                {
                    DeviceName = Device.DisplayName;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChangedEvent(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        private void DriveSettingsOkClick(object sender, RoutedEventArgs e)
        {
            (sender as Button).Focus();

            if (_device != null && Device.Type == DeviceType.Local)
            {
                // The current _deviceName is written as is, even if unchanged.
                Device.DisplayName = _deviceName;
            }

            Close();
        }
    }
}
