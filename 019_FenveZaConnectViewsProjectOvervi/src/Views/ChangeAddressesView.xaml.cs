/*
 * Code-behind for the change-addresses window: it sets the localized title, listens for
 * DialogClosing on any ChangeAddressesViewModel set as its data context, and closes itself when
 * that event fires.
 */
using FenveZa.Connect.Views.ProjectOverview.ViewModels;
using System;
using System.Windows;

namespace FenveZa.Connect.Views.ProjectOverview.Views
{
    public partial class ChangeAddressesView
    {
        public ChangeAddressesView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            Title = Strings.SR.ChangeCommsAddresses_Title;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ChangeAddressesViewModel viewModel = e.NewValue as ChangeAddressesViewModel;
            if (viewModel != null)
            {
                // Both Ok and Cancel on the view model raise DialogClosing, so either one closes
                // this window.
                viewModel.DialogClosing += OnDialogClosing;
            }
        }

        private void OnDialogClosing(object sender, EventArgs e)
        {
            ChangeAddressesViewModel viewModel = sender as ChangeAddressesViewModel;
            if (viewModel != null)
            {
                // Unsubscribing before Close stops the view model's event from keeping a reference
                // to this closed window.
                viewModel.DialogClosing -= OnDialogClosing;
            }
            Close();
        }
    }
}
