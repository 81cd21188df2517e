using System.Runtime.CompilerServices;

namespace Setup.Tests
{
    // Mono has no WPF: the monitors' Dock property is the WPF Dock enum; the stand-in is installed as the test assembly
    // loads, before any test class touches a monitor (Mono remembers a failed load).
    internal static class WpfStandIn
    {
        [ModuleInitializer]
        internal static void Register() => ConnectExtensions.Tests.Wpf.StandIn("PresentationFramework:enum System.Windows.Controls.Dock");
    }
}
