/*
 * Two ways to show the autotune banner: as required or as suggested. Each fills the title and
 * description from localized strings and makes the banner visible; nothing here hides it again.
 */
using FenveZa.DeviceSelectionControls.ViewModels;
using System.Windows;
using FenveZa.MotorSetup.Strings;

namespace FenveZa.MotorSetup.UserNotifications
{
    public class AutotuneNotificationViewModel : NotificationViewModel
    {
        public void DisplayRequired()
        {
            Title = SR.AutotuneRequiredNotificationTitle;
            Description = SR.AutotuneRequiredNotificationDescription;
            Visibility = Visibility.Visible;
        }

        public void DisplaySuggested()
        {
            Title = SR.AutotuneSuggestedNotificationTitle;
            Description = SR.AutotuneSuggestedNotificationDescription;
            Visibility = Visibility.Visible;
        }
    }
}
