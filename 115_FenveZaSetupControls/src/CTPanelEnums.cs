namespace FenveZa.Setup.Controls
{
    // Values read by the controls' theme styles; only the defaults the code names are known.

    /// <summary>
    /// Border drawn round a CTPanel; None draws none.
    /// </summary>
    public enum CTBorder
    {
        None
    }

    /// <summary>
    /// Kind of notification a CTNotificationPanel shows; None is a plain panel.
    /// </summary>
    public enum CTNotificationType
    {
        None
    }

    /// <summary>
    /// How a CTNotificationPanel shows its header; Title shows NotificationTitle.
    /// </summary>
    public enum CTHeaderType
    {
        Title
    }
}
