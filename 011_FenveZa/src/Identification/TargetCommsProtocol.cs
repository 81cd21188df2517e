namespace FenveZa.Identification
{
    /// <summary>
    /// The protocol used to talk to an identified device.
    /// </summary>
    public enum TargetCommsProtocol
    {
        Unknown,
        Undefined,
        NotChecked,
        CMP,
        eCMP,
        ASCII,
        Option
    }
}
