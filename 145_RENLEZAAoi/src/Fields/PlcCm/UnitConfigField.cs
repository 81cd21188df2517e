/*
 * Names the numerator and denominator fields of the AMC slave and output user-units ratios.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum UnitConfigField
    {
        AmcSlaveUserUnitsRatioNumerator,
        AmcSlaveUserUnitsRatioDenominator,
        AmcOutputUserUnitsRatioNumerator,
        AmcOutputUserUnitsRatioDenominator
    }
}
