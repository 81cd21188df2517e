/*
 * Holds the single spin-start boost field for the frequency setup view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum FrequencySetupViewSpinStartBoostField
    {
        SpinStartBoost,
    }
}
