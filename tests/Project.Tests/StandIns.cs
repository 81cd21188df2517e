using ConnectExtensions.Tests;

namespace Project.Tests
{
    /// <summary>
    /// The WPF types that the contracts these tests compose and mock name (RoutedCommand as the shell command's base,
    /// WindowState on the workspace, ListBox under the tree's list, the value converters); their images take pack URIs.
    /// </summary>
    internal static class StandIns
    {
        internal static void Install()
        {
            Wpf.StandIn("PresentationCore:System.Windows.Input.RoutedCommand", "PresentationCore:System.Windows.Input.CommandBindingCollection",
                "PresentationCore:System.Windows.Media.ImageSource", "PresentationFramework:enum System.Windows.WindowState",
                "PresentationFramework:System.Windows.Controls.ListBox", "PresentationFramework:System.Windows.Data.IValueConverter",
                "PresentationFramework:System.Windows.Data.IMultiValueConverter");
            Wpf.RegisterPackScheme();
        }
    }
}
