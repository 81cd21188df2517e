/*
 * A content control that defaults to enabled and whose IsEnabled coercion returns the value as
 * set, so a disabled parent does not force it disabled.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls.Devices.DriveDiagnosticsView.Controls
{
    public class OverrideIsEnabled : ContentControl
    {
        static OverrideIsEnabled() =>
            IsEnabledProperty.OverrideMetadata(
                typeof(OverrideIsEnabled),
                new UIPropertyMetadata(true, (_, __) => { }, (_, x) => x));
    }
}
