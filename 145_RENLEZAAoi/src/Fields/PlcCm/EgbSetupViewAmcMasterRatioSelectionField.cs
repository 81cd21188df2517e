/*
 * Names the numerator and denominator of the AMC master user-units ratio for the EGB setup view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum EgbSetupViewAmcMasterRatioSelectionField
    {
        AmcMasterUserUnitsRatioNumerator,
        AmcMasterUserUnitsRatioDenominator,
    }
}
