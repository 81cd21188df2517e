/*
 * Holds the single AppsMenu1PowerDownSaveInt1 field for unit precision.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum UnitPrecisionField
    {
        AppsMenu1PowerDownSaveInt1,
    }
}
