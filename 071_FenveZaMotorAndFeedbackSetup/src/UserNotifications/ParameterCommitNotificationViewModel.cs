/*
 * Keeps a commit notification's parameter table in step with a commit. Update replaces the list
 * with the given parameters, sets the description from their count, and shows the notification
 * only when the list is not empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Parameters;

namespace FenveZa.MotorAndFeedbackSetup.UserNotifications
{
    using Strings = FenveZa.MotorAndFeedbackSetup.Properties.Strings;

    /// <summary>The table of the parameters the last commit wrote; shown while it lists any.</summary>
    public class ParameterCommitNotificationViewModel : NotificationViewModel
    {
        public ParameterCommitNotificationViewModel()
        {
            Title = Strings.ParameterCommitNotification_Title;
            Visibility = Visibility.Collapsed;
        }

        public ObservableCollection<IParameter> Parameters { get; } = new ObservableCollection<IParameter>();

        public void Update(IEnumerable<IParameter> parameters)
        {
            Parameters.Clear();
            foreach (var parameter in parameters)
            {
                Parameters.Add(parameter);
            }

            // The count fills the format's placeholder, so it always matches the list just
            // rebuilt, including 0.
            Description = string.Format(Strings.ParameterCommitNotification_Description, Parameters.Count);
            Visibility = Parameters.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
