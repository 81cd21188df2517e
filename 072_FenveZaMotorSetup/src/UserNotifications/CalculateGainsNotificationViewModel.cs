/*
 * Banner that offers to calculate gains. The constructor stores the command the action button
 * runs, sets localized text and starts the banner collapsed. Show and Hide toggle visibility and
 * leave the text and command unchanged.
 */
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.MotorSetup.Strings;
using System.Windows;
using System.Windows.Input;

namespace FenveZa.MotorSetup.UserNotifications
{
    public class CalculateGainsNotificationViewModel : NotificationViewModel
    {
        public string ActionText { get; }
        public ICommand Command { get; }
        public CalculateGainsNotificationViewModel(ICommand command)
        {
            Command = command;
            Description = SR.CalculateGainsNotification_Description;
            ActionText = SR.CalculateGainsNotification_Action;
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
