/*
 * Builds a CommsAddressPropertiesViewModel from the given address and baud rate and passes the
 * protocol flags and edited results straight through to it, so the window binds to one object. The
 * timeouts command only raises OnEditTimeouts, and whatever handler is attached does the editing.
 */
using System;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connection;

namespace FenveZa.Common.WPFUserControls.ViewModels
{
    /// <summary>
    /// The comms address editor window's view model: the address being edited, and a request to edit the
    /// global comms timeouts, which the window's owner handles.
    /// </summary>
    public class CommsAddressEditorViewModel : ViewModelBase
    {
        public CommsAddressEditorViewModel(CommsAddress commsAddress, int baudRate)
        {
            CommsAddressProperties = new CommsAddressPropertiesViewModel(commsAddress, baudRate);
            // No predicate is given, so the command is always enabled; with no subscriber,
            // executing it does nothing.
            EditTimeoutsCommand = new DelegateCommand(() => OnEditTimeouts?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler OnEditTimeouts;

        public CommsAddressPropertiesViewModel CommsAddressProperties { get; }

        public ICommand EditTimeoutsCommand { get; }

        public bool AllowProtocolChange
        {
            get { return CommsAddressProperties.AllowProtocolChange; }
            set { CommsAddressProperties.AllowProtocolChange = value; }
        }

        public bool ShowProtocol
        {
            get { return CommsAddressProperties.ShowProtocol; }
            set { CommsAddressProperties.ShowProtocol = value; }
        }

        /// <summary>
        /// Both results are read from the inner view model on each get, so they reflect the latest
        /// edits.
        /// </summary>
        public CommsAddress NewCommsAddress => CommsAddressProperties.NewCommsAddress;

        public int NewBaudRate => CommsAddressProperties.BaudRate;
    }
}
