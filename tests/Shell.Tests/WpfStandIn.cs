using System.Runtime.CompilerServices;

namespace Shell.Tests
{
    // Mono has no WPF: the shell's commands are RoutedCommands, and the splash (124) names its window and images.
    // The stand-ins are installed when the test assembly loads, before any test loads such a type (Mono remembers a
    // failed type load).
    internal static class WpfStandIn
    {
        [ModuleInitializer]
        internal static void Register() => ConnectExtensions.Tests.Wpf.StandIn("PresentationCore:System.Windows.Input.RoutedCommand",
            "PresentationCore:System.Windows.Media.ImageSource", "PresentationFramework:System.Windows.Window");
    }
}
