/*
 * Keeps all of CTNotificationPanel's properties and only registers its own type as the default
 * style key, so it gets a separate theme style.
 */
using System.Windows;

namespace FenveZa.Setup.Controls
{
    public class CTNotificationButton : CTNotificationPanel
    {
        static CTNotificationButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTNotificationButton),
                new FrameworkPropertyMetadata(typeof(CTNotificationButton)));
        }
    }
}
