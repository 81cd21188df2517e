using ConnectExtensions.Tests;

// Mono has no WPF: the connect device's image and command types, the pages' notification visibilities and message
// boxes, and the S100 setup's kernel, which scans its assembly (brushes, images, margins). 071's page shows a wait
// cursor while it initialises its views: Cursors.Wait and Mouse.OverrideCursor are added, doing nothing. Installed
// when the test assembly loads, before any test loads such a type.
internal static class WpfStandIn
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource", "PresentationCore:System.Windows.Input.RoutedCommand",
            "PresentationCore:enum System.Windows.Visibility", "PresentationFramework:enum System.Windows.MessageBoxResult",
            "PresentationFramework:enum System.Windows.MessageBoxButton", "PresentationFramework:enum System.Windows.MessageBoxImage",
            "PresentationCore:System.Windows.Media.Brush", "PresentationCore:System.Windows.Media.Imaging.BitmapImage",
            "PresentationFramework:System.Windows.Thickness");
        Wpf.StandInWaitCursor();
    }
}
