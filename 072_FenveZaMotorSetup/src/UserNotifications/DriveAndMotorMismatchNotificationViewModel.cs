/*
 * Banner for a drive and motor that do not match, with one action button bound to the command
 * passed in. It starts collapsed, so a caller must call Show before it appears; Hide collapses it
 * again with its text and command intact.
 */
using System.Windows;
using System.Windows.Input;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.MotorSetup.Strings;

namespace FenveZa.MotorSetup.UserNotifications
{
    public class DriveAndMotorMismatchNotificationViewModel : NotificationViewModel
    {
        public string ActionText { get; }
        public ICommand Command { get; }

        public DriveAndMotorMismatchNotificationViewModel(ICommand command)
        {
            Command = command;
            Description = SR.DriveAndMotorMismatchNotification_Description;
            ActionText = SR.DriveAndMotorMismatchNotification_ButtonText;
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
