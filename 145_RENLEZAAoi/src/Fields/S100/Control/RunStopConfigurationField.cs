/*
 * Holds the S100 run enable configuration field, also listed last in ControlSetupUpdateField.
 */
namespace RENLEZA.Aoi.Fields.S100.Control
{
    public enum RunStopConfigurationField
    {
        EnableRunConfiguration
    }
}
