using System.Windows;

namespace FenveZa.DeviceSelectionControls.ViewModels
{
    /// <summary>
    /// A notice shown on a setup screen: its title, its text and whether it shows.
    /// </summary>
    public class NotificationViewModel : BindableBase
    {
        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }

        public Visibility Visibility
        {
            get => Get<Visibility>();
            set => Set(value);
        }
    }
}
