/*
 * Kinds of difference between devices: product, mode, model, firmware or parameters.
 */
namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    public enum DeviceDifferenceType
    {
        Product,
        Mode,
        Model,
        Firmware,
        Parameters
    }
}
