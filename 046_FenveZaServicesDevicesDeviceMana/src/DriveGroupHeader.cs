namespace FenveZa.Services.Devices.DeviceManager
{
    /// <summary>
    /// The header of one drive group read from the grouping file (or the "Misc" group for the
    /// drives no group lists).
    /// </summary>
    public class DriveGroupHeader : IDriveGroupHeader
    {
        public string Id { get; }

        public string Name { get; }

        public bool Legacy { get; }

        public DriveGroupHeader(string id, string name, bool legacy)
        {
            Id = id;
            Name = name;
            Legacy = legacy;
        }
    }
}
