/*
 * Enumerates file property kinds File, Help and Image as 0 to 2.
 */
namespace FenveZa.DeviceSupport.Devices
{
    public enum FilePropertyType
    {
        File = 0,
        Help = 1,
        Image = 2,
    }
}
