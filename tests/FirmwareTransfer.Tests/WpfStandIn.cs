namespace FirmwareTransfer.Tests
{
    using System;
    // Mono has no WPF: the firmware command is a RoutedCommand, drive versions go through a WPF value converter and
    // the transfer's response handler names the message box types. Installed before any test loads these types.
    internal static class WpfStandIn
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            // Connection reaches a drive at the address's host on the default eCMP port: the drive stand-in listens there.
            Environment.SetEnvironmentVariable("COMMS_TESTS_DRIVE_PORT", FenveZa.Connection.CommsAddress.DefaultTcpPort.ToString());
            ConnectExtensions.Tests.Wpf.StandIn(
            "PresentationCore:System.Windows.Input.RoutedCommand",
            "PresentationFramework:System.Windows.Data.IValueConverter",
            "PresentationFramework:enum System.Windows.MessageBoxResult",
            "PresentationFramework:enum System.Windows.MessageBoxButton",
            "PresentationFramework:enum System.Windows.MessageBoxImage");
        }
    }
}
