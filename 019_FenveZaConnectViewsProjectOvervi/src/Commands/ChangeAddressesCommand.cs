/*
 * Opens the change-addresses dialog for a project overview. It builds a ChangeAddressesViewModel,
 * shows it modally over the main window, and disposes the view model once the dialog closes.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands
{
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
    using FenveZa.Connect.Views.ProjectOverview.Strings;
    using FenveZa.Connect.Views.ProjectOverview.ViewModels;
    using FenveZa.Connect.Views.ProjectOverview.Views;

    internal class ChangeAddressesCommand : OverviewCommand
    {
        public ChangeAddressesCommand()
        {
            this.Text = SR.ChangeCommsAddresses_Title;
            this.ToolTip = SR.ChangeCommsAddresses_ToolTip;
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ChangeAddresses.png");
        }

        public override bool CanExecute(object context)
        {
            // Enabled for any ProjectOverviewViewModel, unlike the base check, which needs a
            // connected DriveOverview.
            return context is ProjectOverviewViewModel;
        }

        public override void Execute(object context)
        {
            var projectOverviewVm = context as ProjectOverviewViewModel;
            if (projectOverviewVm == null)
            {
                return;
            }

            var changeAddressesVm = new ChangeAddressesViewModel(projectOverviewVm);
            var changeAddresses =
                new ChangeAddressesView { Owner = System.Windows.Application.Current.MainWindow, DataContext = changeAddressesVm };
            changeAddresses.ShowDialog();
            // ShowDialog blocks until the window closes, so the view model is disposed only after
            // the user has finished with it.
            changeAddressesVm.Dispose();
        }
    }
}
