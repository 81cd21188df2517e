/*
 * Delegate type for handlers of a selection-changing notification.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.Events
{
    public delegate void SelectionChangingEventHandler(object sender, SelectionChangingArgs args);
}
