namespace FenveZa.Virgo.Drive.FirmwareTransfer.Options
{
    /// <summary>
    /// Whether a firmware package is a single image or a zip archive.
    /// </summary>
    public enum PackageType
    {
        Image,
        ZipArchive
    }
}
