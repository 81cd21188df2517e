/*
 * Banner that asks the user to refresh parameters. The constructor fixes the command, the
 * description and the button text. It starts collapsed, and the owner flips it with Show and Hide
 * as often as it needs.
 */
using System.Windows;
using System.Windows.Input;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.MotorSetup.Strings;

namespace FenveZa.MotorSetup.UserNotifications
{
    public class RefreshParametersNotificationViewModel : NotificationViewModel
    {
        public string ActionText { get; }
        public ICommand Command { get; }
        public RefreshParametersNotificationViewModel(ICommand command)
        {
            Command = command;
            Description = SR.Refresh_Description;
            ActionText = SR.Refresh_Actiontext;
            Visibility = Visibility.Collapsed;
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
