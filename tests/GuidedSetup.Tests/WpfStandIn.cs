using System.Runtime.CompilerServices;
using ConnectExtensions.Tests;

// Mono has no WPF: the connect device's Image is an ImageSource, and the PLC setup's kernel scans its assembly, whose
// option module view models colour by Brush. Installed when the test assembly loads, before any test loads such a type.
internal static class WpfStandIn
{
    [ModuleInitializer]
    internal static void Register() => Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource", "PresentationCore:System.Windows.Media.Brush",
        "PresentationCore:System.Windows.Media.Imaging.BitmapImage", "PresentationFramework:System.Windows.Thickness");
}
