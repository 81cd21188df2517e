namespace FenveZa.Services.Devices
{
    /// <summary>
    /// One drive (family and product) of a drive group.
    /// </summary>
    public interface IDriveGroupDetail
    {
        int Family { get; }

        int Product { get; }

        bool Exclude { get; }

        bool Legacy { get; }
    }
}
