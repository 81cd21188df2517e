/*
 * WPF dialog for editing a drive's Ethernet address. On load it builds a view model from the drive
 * and the in-use addresses, passes in the two settable properties and binds it. When the view
 * model raises JobDone, the dialog closes with a true result.
 */
using System;
using System.Windows;
using FenveZa.Comms.UI.ViewModels;
using FenveZa.Services.Discovery;
using System.Net;
using System.Collections.Generic;

namespace FenveZa.Comms.UI.Views
{
    /// <summary>
    /// Interaction logic for EthAddressEditorDialog.xaml
    /// </summary>
    public partial class EthAddressEditorDialog : Window
    {
        public EthAddressEditorDialog()
        {
            InitializeComponent();
            ContentRendered += (o, e) => SizeToContent = SizeToContent.Height;
        }

        public EthAddressEditorDialog(IDiscoveredAndMonitoredDrive drive, List<IPAddress> inuseAddresses)
        {
            InitializeComponent();
            // The view model is built in Loaded, so ShowApplyAndRescanButton and SuggestedAddress
            // must be set before the window loads.
            Loaded += (o, e) =>
            {
                _vm = new EthAddressEditorViewModel(drive, inuseAddresses);
                _vm.ShowApplyAndRescanButton = ShowApplyAndRescanButton;
                _vm.SuggestedAddress = SuggestedAddress;
                DataContext = _vm;

                // Dispatcher.Invoke runs the assignment on the window's thread. The _closing check
                // skips setting DialogResult once closing has begun.
                _vm.JobDone += (oo, ee) => Dispatcher.Invoke(new Action(() => { if (!_closing) DialogResult = true; })); 
            };
            ContentRendered += (o, e) => SizeToContent = SizeToContent.Height;
        }

        private bool _closing = false;

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            _closing = true;
            base.OnClosing(e);
        }

        private EthAddressEditorViewModel _vm;

        public bool ShowApplyAndRescanButton { get; set; }

        public IPAddress SuggestedAddress { get; set; }

        /// <summary>
        /// Hides Window.ShowDialog and ignores the base result. It returns false when the
        /// parameterless constructor left _vm null, and never returns null.
        /// </summary>
        public new bool? ShowDialog()
        {
            base.ShowDialog();

            if (_vm != null && _vm.CompletedSuccessfully)
                return true;

            return false;
        }
    }

}
