/*
 * Holds the single RFC feedback mode setting name for pumping mode.
 */
namespace RENLEZA.Aoi.Fields.F600.PumpingMode
{
    public enum RfcFeedbackModeField
    {
        RfcFbckMode,
    }
}
