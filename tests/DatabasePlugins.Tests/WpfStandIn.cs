using System.Runtime.CompilerServices;
using ConnectExtensions.Tests;

// Mono has no WPF: the shell's catalog of 130's assembly loads all its types (its selector controls' base is a
// UserControl, its parameter view models hold a Visibility). Installed when the test assembly loads.
internal static class WpfStandIn
{
    [ModuleInitializer]
    internal static void Register() => Wpf.StandIn("PresentationFramework:System.Windows.Controls.UserControl", "PresentationCore:enum System.Windows.Visibility");
}
