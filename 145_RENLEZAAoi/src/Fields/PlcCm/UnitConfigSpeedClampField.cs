/*
 * Holds the single AMC output speed clamp field for unit setup.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum UnitConfigSpeedClampField
    {
        AmcOutputSpeedClamp,
    }
}
