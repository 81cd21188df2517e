namespace FenveZa.Diagnostics.Alarms
{
    /// <summary>
    /// An active alarm of a drive or of the device in one of its slots.
    /// </summary>
    public interface IAlarm : IHealthElement
    {
        int Id { get; }

        int SlotNumber { get; }
    }
}
