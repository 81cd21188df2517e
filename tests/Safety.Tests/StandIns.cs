using ConnectExtensions.Tests;

namespace Safety.Tests
{
    /// <summary>
    /// The WPF types that the safety dialogs and setup view models name in their fields and signatures (the shell
    /// command's RoutedCommand base, the dialog window's resize mode, the value converters, image types).
    /// </summary>
    internal static class StandIns
    {
        internal static void Install()
        {
            Wpf.StandIn("PresentationFramework:System.Windows.Controls.TabItem", "PresentationCore:System.Windows.Input.RoutedCommand", "PresentationCore:System.Windows.Input.CommandBindingCollection",
                "PresentationCore:System.Windows.Media.ImageSource", "PresentationFramework:enum System.Windows.ResizeMode", "PresentationFramework:enum System.Windows.WindowState",
                "PresentationFramework:System.Windows.Data.IValueConverter", "PresentationFramework:System.Windows.Data.IMultiValueConverter");
            Wpf.RegisterPackScheme();
        }
    }
}
