namespace FenveZa.Mechanical
{
    /// <summary>
    /// One named item (parameter, numeric, string or string list) of a mechanical device entry,
    /// with its value as stored in the database file.
    /// </summary>
    public interface IMechanicalDeviceItem
    {
        string Name { get; set; }

        string RawValue { get; set; }

        string GroupName { get; set; }
    }
}
