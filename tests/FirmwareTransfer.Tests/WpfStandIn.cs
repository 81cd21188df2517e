namespace FirmwareTransfer.Tests
{
    using System;
    using System.Reflection;
    using System.Reflection.Emit;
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
            // The transfer's progress handler sets the mouse cursor: Mono compiles it only when Cursors.Arrow/Wait and
            // Mouse.OverrideCursor exist, so they are added (doing nothing) to the PresentationCore stand-in.
            var module = ConnectExtensions.Tests.Wpf.Module("PresentationCore");
            var cursor = module.DefineType("System.Windows.Input.Cursor", TypeAttributes.Public).CreateType();
            var cursors = module.DefineType("System.Windows.Input.Cursors", TypeAttributes.Public);
            var mouse = module.DefineType("System.Windows.Input.Mouse", TypeAttributes.Public);
            foreach (var (type, method) in new[] { (cursors, "get_Arrow"), (cursors, "get_Wait"), (mouse, "set_OverrideCursor") })
            {
                var il = type.DefineMethod(method, MethodAttributes.Public | MethodAttributes.Static, type == mouse ? null : cursor, type == mouse ? new[] { cursor } : null).GetILGenerator();
                if (type != mouse) il.Emit(OpCodes.Ldnull);
                il.Emit(OpCodes.Ret);
            }
            cursors.CreateType();
            mouse.CreateType();
        }
    }
}
