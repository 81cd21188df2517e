namespace FenveZa.Services.Devices
{
    /// <summary>
    /// A named group of drives from the drive group configuration.
    /// </summary>
    public interface IDriveGroupHeader
    {
        string Id { get; }

        string Name { get; }

        bool Legacy { get; }
    }
}
