/*
 * Holds the single AMC home mode field for the homing setup view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum HomingSetupViewHomingMode
    {
        AmcHomeMode
    }
}
