/*
 * Declares CTStatus, whose first member, None, is the default for an unset value.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls.Devices.DriveDiagnosticsView
{
    public enum CTStatus { None, OK, Warning, Error }
}
