namespace FenveZa.Virgo.Common.DriveControls.Enums
{
    /// <summary>
    /// How an output parameter display shows its value.
    /// </summary>
    public enum Format
    {
        Numeric,
    }
}
