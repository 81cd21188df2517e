/*
 * Holds the single AMC master invert field for the PLC CM EGB setup view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum EgbSetupViewAmcMasterInvert
    {
        AmcMasterInvert,
    }
}
