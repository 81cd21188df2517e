/*
 * Holds the single fire mode activate I/O setting name.
 */
namespace RENLEZA.Aoi.Fields.H300.FireMode
{
    public enum FireModeIoField
    {
        FireModeActivate
    }
}
