/*
 * Holds the single AMC rollover limit field for rotary unit setup.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum UnitConfigRotaryRolloverField
    {
        AmcRollOverLimit,
    }
}
